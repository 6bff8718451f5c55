/*
 * Party skill that grants a permanent ATTACK buff of skill.rate to each player whose weapon type
 * is LANCE, skipping all others.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[WeaponTypeLimitation(WeaponParameter.TYPE.LANCE)]
public class LanceAtkPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.LANCE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.ATTACK, skill.rate);
        }
    }
}
