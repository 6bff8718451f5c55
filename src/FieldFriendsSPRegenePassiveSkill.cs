/// <summary>
/// Adds a new SP regenerator to the player's game object on each call, with its point set from the
/// skill rate.
/// </summary>
public class FieldFriendsSPRegenePassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		FieldFriendsSPRegenerator fieldFriendsSPRegenerator = target.gameObject.AddComponent<FieldFriendsSPRegenerator>();
		fieldFriendsSPRegenerator.point = (float)skill.rate;
	}
}
