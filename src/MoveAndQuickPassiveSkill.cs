/// <summary>
/// Applies the move buff and then the quick-move skill, and carries no attributes.
/// </summary>
public class MoveAndQuickPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(MoveBuffPassiveSkill),
				typeof(QuickMovePassiveSkill)
			};
		}
	}
}
