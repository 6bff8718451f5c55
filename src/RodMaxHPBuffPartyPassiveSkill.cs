/*
 * ROD users get a permanent MAX_HP buff of skill.rate, and the party tag makes every player check
 * for it.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.HP)]
[WeaponTypeLimitation(WeaponParameter.TYPE.ROD)]
public class RodMaxHPBuffPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.ROD) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.MAX_HP, skill.rate);
        }
    }
}
