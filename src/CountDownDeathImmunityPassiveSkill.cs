/// <summary>
/// Sets the count-down-death immunity flag on the player's CountDownDeathStatus from its component
/// cache, and does nothing when that component is absent.
/// </summary>
public class CountDownDeathImmunityPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		CountDownDeathStatus countDownDeathStatus = target.ComponentCache.GetComponent<CountDownDeathStatus>(false);
		if (countDownDeathStatus)
		{
			countDownDeathStatus.IsImmuneToCountDownDeath = true;
		}
	}
}
