/*
 * Starts the golem charge-move state toward TargetPoint, writing the point into the state before
 * switching so entry sees it.
 */
using UnityEngine;

public class GolemChargeMoveOperation : Operation
{
	public Vector3 TargetPoint;

	public override void Execute(Operator opr)
	{
		CharacterBase target = ((CharacterOperator)opr).Owner;
		var state = target.ComponentCache.GetComponent<GolemChargeMoveState>( true );
		state.TargetPoint = this.TargetPoint;
		target.State.Change( Logic_Character_State.STATE.GOLEM_CHARGE_MOVE, true );
	}
}
