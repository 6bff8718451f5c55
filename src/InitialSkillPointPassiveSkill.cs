/// <summary>
/// Adds the skill's rate to the player's skill points when the skill is applied.
/// </summary>
public class InitialSkillPointPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		target.Status.AddSkillPoint((float)skill.rate);
	}
}
