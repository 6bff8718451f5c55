/*
 * Copies RecallPos into DryardRecallState.slimePosition and switches to DRYARD_RECALL, using the
 * positions chosen by DryardAI.PlayRecall.
 */
using UnityEngine;

public class DryardRecallOperation : Operation
{
    public Vector3[] RecallPos;
    public override void Execute (Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var Recall = owner.ComponentCache.GetComponent<DryardRecallState>(true);
        Recall.slimePosition = RecallPos;
        owner.State.Change(Logic_Character_State.STATE.DRYARD_RECALL, true);
    }
}
