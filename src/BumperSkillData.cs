/// <summary>
/// バンパーのスキル情報がになる
/// </summary>
[System.Serializable]
public class BumperSkillData : SkillData
{
    /// <summary>
    /// Set for each list entry, and found by SkillLevel in BumperSkillDatas.GetSkillData.
    /// </summary>
    public int                  BumperCount;
    public BUMPER_EFFECT_LEVEL  EffectLevel;
}
