/*
 * Stores the move destination on the mole's MoleMoveState and forces MOLE_MOVE. TargetPoint is
 * written before the state change so that entering the state can use it.
 */
using UnityEngine;

public class MoleMoveOperation : Operation
{
    public Vector3 TargetPoint;

    public override void Execute( Operator opr )
    {
        var owner = ((CharacterOperator)opr).Owner as Mole;
        var state = owner.ComponentCache.GetComponent<MoleMoveState>( true );
        
		state.TargetPoint = TargetPoint;
        owner.State.Change( Logic_Character_State.STATE.MOLE_MOVE, true );
    }
}
