/*
 * Adds nothing to MonsterParameter and exists only as a separate type.
 */
using UnityEngine;

public class PlantParameter : MonsterParameter
{
}
