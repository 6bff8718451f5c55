/*
 * Party-wide defence skill: a player gets a permanent DEFENSE buff of skill.rate only if it
 * currently wields a HAMMER.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[WeaponTypeLimitation(WeaponParameter.TYPE.HAMMER)]
public class HammerDefensePartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.HAMMER) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.DEFENSE, skill.rate);
        }
    }
}
