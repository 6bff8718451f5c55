/*
 * Gives each player holding a BLADE a permanent DEFENSE buff of skill.rate; players with other
 * weapons are left unchanged by this party skill.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[WeaponTypeLimitation(WeaponParameter.TYPE.BLADE)]
public class BladeDefensePartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.BLADE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.DEFENSE, skill.rate);
        }
    }
}
