/*
 * Adds a buff of skill.rate to the player's RESERVE_RECOVERY_RATE each time the skill is applied.
 */
using UnityEngine;

/// <summary>
/// 溜め回復力アップスキル
/// </summary>
public class ReserveRecoverPassiveSkill : PassiveSkillBase
{
    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        Buff buf = new Buff(skill.rate, 1, true, -1);
        target.Buff.AddBuff(BUFF_TYPE.RESERVE_RECOVERY_RATE, buf);
    }
}
