/*
 * Adds nothing to MonsterParameter and serves only as a separate type.
 */
using UnityEngine;

public class IronGiantParameter : MonsterParameter
{
}
