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
        // Uses a non-permanent buff, unlike the permanent stat buffs of the party skills.
        Buff buf = new Buff(skill.rate);
        target.Buff.AddBuff(BUFF_TYPE.RESERVE_RECOVERY_RATE, buf);
    }
}
