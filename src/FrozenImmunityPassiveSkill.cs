public class FrozenImmunityPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		// Does nothing when the player has no frozen status component.
		FrozenStatus component = target.ComponentCache.GetComponent<FrozenStatus>(false);
		if (component)
		{
			component.IsImmuneToFrozen = true;
		}
	}
}
