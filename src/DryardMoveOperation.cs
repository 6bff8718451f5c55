/*
 * Gives TargetPoint to the owner's DryardMoveState and switches to DRYARD_MOVE. The owner must be
 * a Dryard, because the cast result is used directly.
 */
using UnityEngine;

///<summary>
/// モンスターの移動オペレーション
///</summary>
public class DryardMoveOperation : Operation {
    public Vector3 TargetPoint;

    public override void Execute (Operator opr)
    {
        Dryard owner = ((CharacterOperator) opr).Owner as Dryard;
        var move = owner.ComponentCache.GetComponent<DryardMoveState> (true);
        move.TargetPoint = TargetPoint;
        owner.State.Change (Logic_Character_State.STATE.DRYARD_MOVE, true);
    }
}
