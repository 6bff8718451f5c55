/*
 * An asset listing circle link skill parameters, each with an id and a radius.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 円形にダメージを与えるデータ
/// </summary>
public class CircleLinkSkillListParameter : LinkSkillListParameter
{

    public List<CircleLinkSkillParameter> LinkSkillList;
}
