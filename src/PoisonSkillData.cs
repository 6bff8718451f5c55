using UnityEngine;

/// <summary>
/// 毒型のスキル情報がになる
/// </summary>
[System.Serializable]
public class PoisonSkillData : SkillData
{
    /// 継続ターン数
    public int Turns;
    /// 毎ターン減らす割合
    public float PercentDamage;
}
