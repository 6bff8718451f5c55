/// <summary>
/// Applies the sling skill buff and then the move buff, and carries no attributes.
/// </summary>
public class SlingSkillAndMovePassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(MoveBuffPassiveSkill)
			};
		}
	}
}
