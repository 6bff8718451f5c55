/// <summary>
/// Raises defence by the skill's rate in percent for the whole battle.
/// </summary>
public class DefenceBuffPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		target.Buff.AddPermanentBuff(BUFF_TYPE.DEFENSE, skill.rate);
	}
}
