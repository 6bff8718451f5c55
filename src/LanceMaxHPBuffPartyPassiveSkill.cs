/*
 * Raises maximum HP with a permanent buff of skill.rate, limited to players carrying a LANCE and
 * shared across the party.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.HP)]
[WeaponTypeLimitation(WeaponParameter.TYPE.LANCE)]
public class LanceMaxHPBuffPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.LANCE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.MAX_HP, skill.rate);
        }
    }
}
