/// <summary>
/// Applies the combo rate buff and then the quick-move skill, and carries no attributes at all.
/// </summary>
public class ComboAndQuickPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(QuickMovePassiveSkill)
			};
		}
	}
}
