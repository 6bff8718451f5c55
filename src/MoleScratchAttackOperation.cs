/// <summary>
/// Hands AttackTarget to the owner's MoleScratchAttackState, then forces MOLE_SCRATCH_ATTACK. The
/// target is set first so that OnEnter can read it.
/// </summary>
public class MoleScratchAttackOperation : Operation
{
	public CharacterBase AttackTarget;
	
	public override void Execute( Operator opr )
	{
		CharacterBase owner = ((CharacterOperator)opr).Owner;
		var state = owner.ComponentCache.GetComponent<MoleScratchAttackState>( true );
		state.SetAttackTarget( AttackTarget );
		owner.State.Change( Logic_Character_State.STATE.MOLE_SCRATCH_ATTACK, true );
	}
}
