/*
 * An asset listing the parameters for the discrete-point link skill type, looked up by id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 点在するリンクスキル用のデータ
/// </summary>
public class DiscreteLinkSkillListParameter : LinkSkillListParameter
{

    public List<DiscreteLinkSkillParameter> LinkSkillList;
}
