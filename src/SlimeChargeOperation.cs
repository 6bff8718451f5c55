/*
 * Writes TargetPoint into the owner's SlimeChargeState and then changes the character into CHARGE,
 * so the point is set before the state change.
 */
using UnityEngine;

public class SlimeChargeOperation : Operation
{
	public Vector3 TargetPoint;

	public override void Execute ( Operator opr )
	{
		var chara = ( ( CharacterOperator )opr ).Owner;
		var chargeState = chara.GetComponent<SlimeChargeState> ();
		chargeState.TargetPoint = TargetPoint;
		chara.State.Change ( Logic_Character_State.STATE.CHARGE, true );
	}
}
