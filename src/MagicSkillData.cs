using UnityEngine;

/// <summary>
/// 魔法のスキル情報がになる
/// </summary>
[System.Serializable]
public class MagicSkillData : AttackSkillData
{
    /// <summary>
    /// The only value added to the inherited Attack.
    /// </summary>
    public int EffectLevel;
}
