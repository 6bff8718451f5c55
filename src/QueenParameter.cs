using UnityEngine;

/// <summary>
/// Adds no fields to MonsterParameter and is a distinct type only.
/// </summary>
public class QueenParameter : MonsterParameter
{
}
