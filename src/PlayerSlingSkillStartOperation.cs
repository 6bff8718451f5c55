/// <summary>
/// Puts the player into a skill mode: the solo sling skill or the all-sling skill.
/// </summary>
public class PlayerSlingSkillStartOperation : Operation
{
public	PLAYER_SKILL_MODE	SkillMode;

	public override void Execute(Operator opr)
	{
		var player = ((CharacterOperator) opr).Owner as Player;
		if (player != null) {
			player.ChangeSkillMode(SkillMode);
		}
	}
}
