/*
 * LANCE users receive a permanent DEFENSE buff of skill.rate; the PartyPassiveSkill attribute
 * makes it reach every player on the stage.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[WeaponTypeLimitation(WeaponParameter.TYPE.LANCE)]
public class LanceDefensePartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.LANCE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.DEFENSE, skill.rate);
        }
    }
}
