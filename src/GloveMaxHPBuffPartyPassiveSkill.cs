/*
 * Permanent MAX_HP buff of skill.rate for GLOVE users, applied to the whole party because of its
 * PartyPassiveSkill attribute.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.HP)]
[WeaponTypeLimitation(WeaponParameter.TYPE.GLOVE)]
public class GloveMaxHPBuffPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.GLOVE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.MAX_HP, skill.rate);
        }
    }
}
