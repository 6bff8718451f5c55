/*
 * Raises a BLADE user's attack by a permanent buff of skill.rate; the PartyPassiveSkill tag makes
 * PassiveSkillUtils apply it to every stage player.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[WeaponTypeLimitation(WeaponParameter.TYPE.BLADE)]
public class BladeAtkPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.BLADE) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.ATTACK, skill.rate);
        }
    }
}
