/*
 * Attack skill data with an effect level, an attack count and an attack radius.
 */
using UnityEngine;

/// <summary>
/// 杖のスキル情報がになる
/// </summary>
[System.Serializable]
public class RodSkillData : AttackSkillData
{
    public int      EffectLevel;
    public int      AttackCount;
    public float    AttackRadius;
}
