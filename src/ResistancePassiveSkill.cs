/*
 * Six passive skills, each adding resistance for one attack attribute to the player's
 * AttackResistPatam from skill.rate. The cast to int drops any fraction, so a rate of 12.9 adds
 * 12. Unlike the weapon party skills, none of these checks the weapon type.
 */
using UnityEngine;


/// <summary>
/// 暗属性耐性スキル
/// </summary>
public class DarkResistancePassiveSkill : AttributePassiveSkill
{
    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        // Only rate is read; rate2 plays no part in the Dark value.
        target.AttackResistPatam.AddResist(AttackAttributes.Dark, (int)skill.rate);
    }
}


/// <summary>
/// 炎属性耐性スキル
/// </summary>
public class FireResistancePassiveSkill : AttributePassiveSkill
{
    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        // The Fire entry receives the same truncated rate as every other attribute in this file.
        target.AttackResistPatam.AddResist(AttackAttributes.Fire, (int)skill.rate);
    }
}


/// <summary>
/// 氷属性耐性スキル
/// </summary>
public class IceResistancePassiveSkill : AttributePassiveSkill
{
    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        // Any player this Apply runs on gains Ice resistance, whatever it holds.
        target.AttackResistPatam.AddResist(AttackAttributes.Ice, (int)skill.rate);
    }
}


/// <summary>
/// 光属性耐性スキル
/// </summary>
public class ShineResistancePassiveSkill : AttributePassiveSkill
{
    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        // Shine resistance is added to the player passed in, not to the whole party.
        target.AttackResistPatam.AddResist(AttackAttributes.Shine, (int)skill.rate);
    }
}


/// <summary>
/// 雷属性耐性スキル
/// </summary>
public class ThunderResistancePassiveSkill : AttributePassiveSkill
{
    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        // A fractional rate below 1 truncates to 0 here, adding nothing useful.
        target.AttackResistPatam.AddResist(AttackAttributes.Thunder, (int)skill.rate);
    }
}


/// <summary>
/// 風属性耐性スキル
/// </summary>
public class WindResistancePassiveSkill : AttributePassiveSkill
{
    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        // Wind resistance follows the same single-call pattern as the other five.
        target.AttackResistPatam.AddResist(AttackAttributes.Wind, (int)skill.rate);
    }
}
