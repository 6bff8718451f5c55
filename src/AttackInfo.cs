using UnityEngine;

/// <summary>
/// One attack of a hit: its power, attribute, direction and multipliers.
/// </summary>
public class AttackInfo
{
    public double Attack;
    public AttackAttributes Attributes = AttackAttributes.None;
    public Vector3? Direction;
    public double? FinalDamageMultiplier;
    public AttackParam atkParam;
    /// <summary>Bit 0: skill hit; bit 1: link attack; bits 29-31: gravity rules (see DamageUtils).</summary>
    public int flag;
    public int defMaxHP;
    public int DownResist;
    public float AttackAttributesValue;
    public bool NoCritical;
    public bool NoComboDamage;
}
