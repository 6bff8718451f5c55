using UnityEngine;

/// <summary>
/// シールドのスキル情報がになる
/// </summary>
[System.Serializable]
public class ShieldSkillData : SkillData
{
}
