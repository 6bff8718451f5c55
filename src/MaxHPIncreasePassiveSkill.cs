/// <summary>
/// Raises maximum HP by the skill's rate in percent for the whole battle.
/// </summary>
public class MaxHPIncreasePassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		target.Buff.AddPermanentBuff(BUFF_TYPE.MAX_HP, skill.rate);
	}
}
