/*
 * Adds nothing to MonsterParameter and carries only the shared monster fields.
 */
using UnityEngine;

public class GiantBitParameter : MonsterParameter
{
}
