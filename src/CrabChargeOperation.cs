/*
 * Gives the crab charge state its destination, then switches the owner into the CHARGE state.
 */
using UnityEngine;

public class CrabChargeOperation : Operation
{
    public Vector3 TargetPoint;

    public override void Execute(Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var state = owner.GetComponent<CrabChargeState>();
        state.SetTargetPoint(TargetPoint);
        owner.State.Change(Logic_Character_State.STATE.CHARGE);
    }
}
