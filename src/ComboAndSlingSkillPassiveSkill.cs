/// <summary>
/// Applies the combo rate buff and then the sling skill buff, and carries no attributes.
/// </summary>
public class ComboAndSlingSkillPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(SlingSkillBuffPassiveSkill)
			};
		}
	}
}
