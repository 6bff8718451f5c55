/// <summary>
/// Starts the reaper's countdown-death strike on the character it ran into.
/// </summary>
public class UndeadReaperCountDownDeathOperation : Operation
{
	public CharacterBase AttackTarget;
	public int TurnCount;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
		var state = owner.ComponentCache.GetComponent<UndeadReaperCountDownDeathAttackState>(true);
		state.AttackTarget = AttackTarget;
		state.TurnCount = TurnCount;
		owner.State.Change(Logic_Character_State.STATE.UNDEAD_REAPER_COUNT_DOWN_DEATH);
	}
}
