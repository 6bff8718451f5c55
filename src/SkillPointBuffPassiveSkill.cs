/// <summary>
/// Raises the skill points gained by the skill's rate in percent (read in Logic_Player_Status.AddSkillPoint).
/// </summary>
public class SkillPointBuffPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		target.Buff.AddPermanentBuff(BUFF_TYPE.SKILL_GAUGE_UP, skill.rate);
	}
}
