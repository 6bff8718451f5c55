/// <summary>
/// Raises sling skill damage by the skill's rate in percent (read in SlingSkillBase).
/// </summary>
public class SlingSkillBuffPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		target.Buff.AddPermanentBuff(BUFF_TYPE.SLING_SKILL, skill.rate);
	}
}
