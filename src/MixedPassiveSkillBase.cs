/// <summary>
/// Subclasses list component skill types in mixTypes, and Apply passes each one in array order to
/// PassiveSkillUtils.ApplyPassiveSkill with the same target and skill, so one skill model drives
/// every component.
/// </summary>
public abstract class MixedPassiveSkillBase : PassiveSkillBase
{
	public abstract System.Type[] mixTypes { get; }

	public override void Apply(Player target, SkillModel skill)
	{
		foreach (var type in mixTypes)
		{
			PassiveSkillUtils.ApplyPassiveSkill(type, target, skill);
		}
	}
}
