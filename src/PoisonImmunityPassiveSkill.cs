/// <summary>
/// Sets the poison immunity flag on the player's cached PoisonStatus, and does nothing when that
/// component is absent.
/// </summary>
public class PoisonImmunityPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		PoisonStatus poisonStatus = target.ComponentCache.GetComponent<PoisonStatus>(false);
		if (poisonStatus)
		{
			poisonStatus.IsImmuneToPoison = true;
		}
	}
}
