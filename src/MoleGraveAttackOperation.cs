/// <summary>
/// Hands AttackTarget to the owner's MoleGraveAttackState and then forces MOLE_GRAVE_ATTACK. The
/// target is set before the change so that OnEnter sees it.
/// </summary>
public class MoleGraveAttackOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute( Operator opr )
    {
		CharacterBase owner = ((CharacterOperator)opr).Owner;
		var state = owner.ComponentCache.GetComponent<MoleGraveAttackState>( true );
		state.SetAttackTarget( AttackTarget );
		owner.State.Change( Logic_Character_State.STATE.MOLE_GRAVE_ATTACK, true );
    }
}
