/*
 * Operation that hands TargetPoints to State_Wolf_Charge through SetTargetPoints, then changes the
 * owner's state to WOLF_CHARGE.
 */
using UnityEngine;

public class WolfChargeOperation : Operation
{
    public Vector3[] TargetPoints;

    public override void Execute(Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var state = owner.GetComponent<State_Wolf_Charge>();
        state.SetTargetPoints(TargetPoints);
        owner.State.Change(Logic_Character_State.STATE.WOLF_CHARGE, true);
    }
}
