/*
 * Default starts every multiplier at a neutral 1 rather than 0. It gives AttackPowers an empty
 * array instead of null and points Direction forward; all other fields keep zero or false. Because
 * this is a struct, copies are independent, except that they share the same AttackPowers array.
 */
using UnityEngine;

/// <summary>
/// The stats that the damage calculation reads from the attacker and the defender.
/// </summary>
public struct BattleCharacterStats
{
    public float Defense;
    public float HP;
    public float AttackMultiplier;
    public float DefenseMultiplier;
    public float ComboMultiplier;
    public float CriticalMultiplier;
    public float DamageCutMultiplier;
    public float SkillDmgMultiplier;
    public float[] AttackPowers;
    public Vector3 Direction;
    public ResistAttributesParameter resistance;
    public bool OnlyCritical;
    public bool NoDamage;
    public bool ComboCountConvertDamage;

    public static BattleCharacterStats Default
    {
        get
        {
            // A new array is made on each call, so two Default values never share one.
            return new BattleCharacterStats
            {
                AttackMultiplier = 1f,
                DefenseMultiplier = 1f,
                ComboMultiplier = 1f,
                CriticalMultiplier = 1f,
                DamageCutMultiplier = 1f,
                SkillDmgMultiplier = 1f,
                AttackPowers = new float[0],
                Direction = Vector3.forward,
            };
        }
    }
}
