/*
 * Adds a permanent DEFENSE buff of skill.rate to a player only when its weapon is a GLOVE, and is
 * tagged as a party skill.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[WeaponTypeLimitation(WeaponParameter.TYPE.GLOVE)]
public class GloveDefensePartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.GLOVE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.DEFENSE, skill.rate);
        }
    }
}
