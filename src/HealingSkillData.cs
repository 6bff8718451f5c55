/*
 * Healing skill data holding a single healing percentage value.
 */
using UnityEngine;

/// <summary>
/// 治癒型のスキル情報がになる
/// </summary>
[System.Serializable]
public class HealingSkillData : SkillData
{
    public float HealingPercent;
}
