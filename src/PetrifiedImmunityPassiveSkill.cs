public class PetrifiedImmunityPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		// Does nothing when the player has no petrified status component.
		PetrifiedStatus component = target.ComponentCache.GetComponent<PetrifiedStatus>(false);
		if (component)
		{
			component.IsImmuneToPetrified = true;
		}
	}
}
