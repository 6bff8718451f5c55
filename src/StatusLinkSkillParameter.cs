using UnityEngine;

/// <summary>
/// ステータス変化を行うリンクスキル
/// </summary>
[System.Serializable]
public class StatusLinkSkillParameter : LinkSkillParameter
{
    /// <summary>
    /// 含まれているステータスを変化させる
    /// </summary>
    public bool IsExecOther;
    /// <summary>
    /// ステータスを回復するか
    /// </summary>
    public bool IsCure;
    /// <summary>
    /// ステータスを強化させるか
    /// </summary>
    public bool IsEnhancement;
}
