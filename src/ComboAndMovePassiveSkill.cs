/// <summary>
/// Applies the combo rate buff and then the move buff, and carries no attributes at all.
/// </summary>
public class ComboAndMovePassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(MoveBuffPassiveSkill)
			};
		}
	}
}
