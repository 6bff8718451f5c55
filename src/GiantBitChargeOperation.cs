/*
 * Stores the target giant's StaticID on the bit, hands the target to GiantBitChargeState, and
 * switches the owner into that state, which then carries out the charge.
 */
using UnityEngine;

/// <summary>
/// チャージ状態オペレーション
/// </summary>
public class GiantBitChargeOperation : Operation
{
	public IronGiant ChargeTarget;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
        var giantBit = owner as GiantBit;

        giantBit.MasterTargetSID = ChargeTarget.StaticID;
		var state = owner.ComponentCache.GetComponent<GiantBitChargeState>(true);
		state.Target = ChargeTarget;
        owner.State.Change(Logic_Character_State.STATE.GIANT_BIT_CHARGE, true);
    }
}
