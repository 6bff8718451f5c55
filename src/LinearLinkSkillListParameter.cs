/*
 * An asset listing linear link skill parameters, searched by id in LinearLinkSkill.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 線形にダメージを与えるデータ
/// </summary>
public class LinearLinkSkillListParameter : LinkSkillListParameter
{

    public List<LinearLinkSkillParameter> LinkSkillList;
}
