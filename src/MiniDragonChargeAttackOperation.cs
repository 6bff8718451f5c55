/// <summary>
/// Starts the mini dragon's charge hit on the character it ran into.
/// </summary>
public class MiniDragonChargeAttackOperation : Operation
{
	public CharacterBase AttackTarget;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
		owner.ComponentCache.GetComponent<MiniDragonChargeAttackState>(true).SetAttackTarget(AttackTarget);
		owner.State.Change(Logic_Character_State.STATE.MINI_DRAGON_CHARGE_ATTACK);
	}
}
