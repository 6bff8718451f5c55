/// <summary>
/// Adds a new HP regenerator, whose percent comes from the skill's rate, and a new SP regenerator,
/// whose point comes from rate2, to the player's game object on each call.
/// </summary>
public class FieldFriendsHPAndSPRegenePassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		FieldFriendsHPRegenerator fieldFriendsHPRegenerator = target.gameObject.AddComponent<FieldFriendsHPRegenerator>();
		fieldFriendsHPRegenerator.percent = (float)skill.rate;
		FieldFriendsSPRegenerator fieldFriendsSPRegenerator = target.gameObject.AddComponent<FieldFriendsSPRegenerator>();
		fieldFriendsSPRegenerator.point = skill.rate2;
	}
}
