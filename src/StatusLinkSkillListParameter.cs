using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステータスを変化させるリンクスキルのデータリスト
/// </summary>
public class StatusLinkSkillListParameter : LinkSkillListParameter
{
    /// <summary>
    /// ステータス変化スキルのパラメーター一覧
    /// </summary>
    public List<StatusLinkSkillParameter> LinkSkillList;
}
