/// <summary>
/// Raises attack by the skill's rate in percent for the whole battle.
/// </summary>
public class AttackBuffPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		target.Buff.AddPermanentBuff(BUFF_TYPE.ATTACK, skill.rate);
	}
}
