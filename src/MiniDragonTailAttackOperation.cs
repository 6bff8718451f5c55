/// <summary>
/// Starts the mini dragon's tail counter against the targets.
/// </summary>
public class MiniDragonTailAttackOperation : Operation
{
	public CharacterBase[] Targets;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
		// Targets are handed over before Change so the state sees them when it enters.
		owner.ComponentCache.GetComponent<MiniDragonTailAttackState>(true).Targets = Targets;
		owner.State.Change(Logic_Character_State.STATE.MINI_DRAGON_TAIL_ATTACK);
	}
}
