/// <summary>
/// Adds a new HP regenerator to the player's game object on each call, with its percent set from
/// the skill rate.
/// </summary>
public class FieldFriendsHPRegenePassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		FieldFriendsHPRegenerator fieldFriendsHPRegenerator = target.gameObject.AddComponent<FieldFriendsHPRegenerator>();
		fieldFriendsHPRegenerator.percent = (float)skill.rate;
	}
}
