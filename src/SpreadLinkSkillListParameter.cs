/*
 * An asset listing spread link skill parameters, searched by id in SpreadLinkSkill.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 前方に展開するリンクスキルのリストデータ
/// </summary>
public class SpreadLinkSkillListParameter : LinkSkillListParameter
{

    public List<SpreadLinkSkillParameter> LinkSkillList;
}
