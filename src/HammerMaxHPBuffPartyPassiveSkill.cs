/*
 * Permanent MAX_HP buff of skill.rate for HAMMER users; the attributes also let stat previews
 * count it as a weapon-limited HP skill.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.HP)]
[WeaponTypeLimitation(WeaponParameter.TYPE.HAMMER)]
public class HammerMaxHPBuffPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.HAMMER) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.MAX_HP, skill.rate);
        }
    }
}
