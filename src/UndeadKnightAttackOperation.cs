/// <summary>
/// Starts the undead knight's hit on the character it ran into.
/// </summary>
public class UndeadKnightAttackOperation : Operation
{
	public CharacterBase AttackTarget;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
		owner.ComponentCache.GetComponent<UndeadKnightAttackState>(true).AttackTarget = AttackTarget;
		owner.State.Change(Logic_Character_State.STATE.UNDEAD_KNIGHT_ATTACK);
	}
}
