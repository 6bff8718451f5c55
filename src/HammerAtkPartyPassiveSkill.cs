/*
 * Raises ATTACK by a permanent buff of skill.rate for any player with a HAMMER; the party tag
 * spreads it to all players.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[WeaponTypeLimitation(WeaponParameter.TYPE.HAMMER)]
public class HammerAtkPartyPassiveSkill : PassiveSkillBase {

    public override void Apply(Player target, SkillModel skill)
    {
        if (target.WeaponControl.Type == WeaponParameter.TYPE.HAMMER) {
            target.Buff.AddPermanentBuff(BUFF_TYPE.ATTACK, skill.rate);
        }
    }
}
