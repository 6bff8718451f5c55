using UnityEngine;

/// <summary>
/// Starts the undead knight's charge toward the point.
/// </summary>
public class UndeadKnightChargeOperation : Operation
{
	public Vector3 TargetPoint;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
		owner.ComponentCache.GetComponent<UndeadKnightChargeState>(true).TargetPoint = TargetPoint;
		owner.State.Change(Logic_Character_State.STATE.UNDEAD_KNIGHT_CHARGE);
	}
}
