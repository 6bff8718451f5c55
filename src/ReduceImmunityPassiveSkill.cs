/// <summary>
/// Sets the reduce immunity flag on the player's cached ReduceStatus, and does nothing when that
/// component is absent.
/// </summary>
public class ReduceImmunityPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		ReduceStatus reduceStatus = target.ComponentCache.GetComponent<ReduceStatus>(false);
		if (reduceStatus)
		{
			reduceStatus.IsImmuneToReduce = true;
		}
	}
}
