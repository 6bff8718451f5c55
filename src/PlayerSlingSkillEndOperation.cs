/// <summary>
/// Ends the player's solo sling skill (see SlingSkillEndState).
/// </summary>
public class PlayerSlingSkillEndOperation : Operation
{
	public override void Execute(Operator opr)
	{
		((CharacterOperator) opr).Owner.State.Change(Logic_Character_State.STATE.SLING_SKILL_END, true);
	}
}
