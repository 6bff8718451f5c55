using SkillAttributes;

/// <summary>
/// Party skill that applies the combo rate buff and then the quick-move skill, with no status-up
/// attribute.
/// </summary>
[PartyPassiveSkill]
public class ComboAndQuickPartyPassiveSkill : MixedPassiveSkillBase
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
