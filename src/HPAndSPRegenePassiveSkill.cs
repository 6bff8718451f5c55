/// <summary>
/// Applies the regeneration skill and then the skill point regenerator skill, and carries no
/// attributes.
/// </summary>
public class HPAndSPRegenePassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(RegenerationPassiveSkill),
				typeof(SkillPointRegeneratorPassiveSkill)
			};
		}
	}
}
