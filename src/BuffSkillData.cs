/*
 * Buff skill data holding a turn count, a buff value and a buff effect level.
 */
using UnityEngine;

/// <summary>
/// バフ型のスキル情報がになる
/// </summary>
[System.Serializable]
public class BuffSkillData : SkillData
{
    public int Turns;
    public float BuffValue;
    public BUFF_EFFECT_LEVEL EffectLevel;
}
