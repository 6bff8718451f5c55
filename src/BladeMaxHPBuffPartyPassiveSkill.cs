/*
 * Party skill that raises maximum HP by skill.rate as a permanent buff, but only on players whose
 * current weapon type is BLADE.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.HP)]
[WeaponTypeLimitation(WeaponParameter.TYPE.BLADE)]
public class BladeMaxHPBuffPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.BLADE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.MAX_HP, skill.rate);
        }
    }
}
