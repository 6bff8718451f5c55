/*
 * Hands a target point and attack type to the owner's cached CockatriceMoveState. It sets them
 * before switching to COCKATRICE_MOVE, so the state's entry already sees them.
 */
using UnityEngine;

public class CockatriceMoveOperation : Operation
{
	public int AttackType;
	public Vector3 TargetPoint;
	
	public override void Execute (Operator op)
	{
        var owner = ((CharacterOperator)op).Owner as Cockatrice;
        var state = owner.ComponentCache.GetComponent<CockatriceMoveState>();
				
		state.TargetPoint = TargetPoint;
		state.AttackType = AttackType;
		
		owner.State.Change(Logic_Character_State.STATE.COCKATRICE_MOVE, true);
	}
}
