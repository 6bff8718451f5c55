using UnityEngine;

/// <summary>
/// Starts the mini dragon's charge toward the point.
/// </summary>
public class MiniDragonChargeMoveOperation : Operation
{
	public Vector3 TargetPoint;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
		owner.ComponentCache.GetComponent<MiniDragonChargeMoveState>(true).TargetPoint = TargetPoint;
		owner.State.Change(Logic_Character_State.STATE.MINI_DRAGON_CHARGE_MOVE);
	}
}
