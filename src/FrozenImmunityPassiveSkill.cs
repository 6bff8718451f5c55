/// <summary>
/// Sets the frozen immunity flag on the player's cached FrozenStatus, and does nothing when that
/// component is absent.
/// </summary>
public class FrozenImmunityPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		FrozenStatus frozenStatus = target.ComponentCache.GetComponent<FrozenStatus>(false);
		if (frozenStatus)
		{
			frozenStatus.IsImmuneToFrozen = true;
		}
	}
}
