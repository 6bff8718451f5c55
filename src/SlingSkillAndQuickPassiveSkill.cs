/// <summary>
/// Applies the sling skill buff and then the quick-move skill, and carries no attributes.
/// </summary>
public class SlingSkillAndQuickPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(QuickMovePassiveSkill)
			};
		}
	}
}
