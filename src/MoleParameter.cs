/*
 * Adds no fields to MonsterParameter and is a distinct type only.
 */
using UnityEngine;

public class MoleParameter : MonsterParameter
{
}
