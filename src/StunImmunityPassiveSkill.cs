/// <summary>
/// Sets the stun immunity flag on the player's cached StunStatus, and does nothing when that
/// component is absent.
/// </summary>
public class StunImmunityPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		StunStatus stunStatus = target.ComponentCache.GetComponent<StunStatus>(false);
		if (stunStatus)
		{
			stunStatus.IsImmuneToStun = true;
		}
	}
}
