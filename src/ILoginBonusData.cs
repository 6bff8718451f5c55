/*
 * Read-only login bonus fields: id, names, model version and rarity.
 */
using UnityEngine;

public interface ILoginBonusData
{
    int Id { get; }
    string Name { get; }
    string ModelName { get; }
    int ModelVersion { get; }
    int Rarity { get; }
}
