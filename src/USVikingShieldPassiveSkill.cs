/*
 * Adds resistance of skill.rate, truncated to an int, for the Muteki attack attribute on the
 * player.
 */
using UnityEngine;
/// <summary>
/// 無敵スキル
/// </summary>
public class USVikingShieldPassiveSkill : AttributePassiveSkill
{
    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        target.AttackResistPatam.AddResist(AttackAttributes.Muteki, (int)skill.rate);
    }
}
