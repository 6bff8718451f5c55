/// <summary>
/// Ends a slime's charge by issuing a SlimeAttackOperation aimed at the reached target through the
/// owner's operator, instead of changing state directly.
/// </summary>
public class SlimeChargeState : ChargeStateBase
{
	protected override void Attack(CharacterBase target)
	{
		Operator @operator = Owner.Operator;
		Operation[] operations = new Operation[1];
		SlimeAttackOperation slimeAttackOperation = new SlimeAttackOperation();
		slimeAttackOperation.AttackTarget = target;
		operations[0] = slimeAttackOperation;
		@operator.ExecuteOperations(operations);
	}
}
