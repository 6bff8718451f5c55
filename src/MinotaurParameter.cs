using UnityEngine;


/// <summary>
/// Adds nothing to MonsterParameter and carries only the shared monster fields.
/// </summary>
public class MinotaurParameter : MonsterParameter
{
}
