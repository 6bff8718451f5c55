/// <summary>
/// Sets the petrified immunity flag on the player's cached PetrifiedStatus, and does nothing when
/// that component is absent.
/// </summary>
public class PetrifiedImmunityPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		PetrifiedStatus petrifiedStatus = target.ComponentCache.GetComponent<PetrifiedStatus>(false);
		if (petrifiedStatus)
		{
			petrifiedStatus.IsImmuneToPetrified = true;
		}
	}
}
