/*
 * Party skill that grants a permanent DEFENSE buff of skill.rate to each player whose weapon type
 * is ROD.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[WeaponTypeLimitation(WeaponParameter.TYPE.ROD)]
public class RodDefensePartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.ROD) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.DEFENSE, skill.rate);
        }
    }
}
