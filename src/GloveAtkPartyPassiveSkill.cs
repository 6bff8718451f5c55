/*
 * Party skill: every player whose weapon type is GLOVE gets a permanent ATTACK buff of skill.rate,
 * and other players get nothing.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[WeaponTypeLimitation(WeaponParameter.TYPE.GLOVE)]
public class GloveAtkPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.GLOVE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.ATTACK, skill.rate);
        }
    }
}
