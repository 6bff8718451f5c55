/*
 * Operation that stores TargetPoint on the owner's State_Wolf_BiteMove component before changing
 * the owner to WOLF_BITE_MOVE; opr must be a CharacterOperator, or the cast throws.
 */
using UnityEngine;

/// <summary>
/// ’Ç’Ç•à‚«ó‘Ô‚ÉO‚’Ç’Ç•à‹ß‚Ã‚«‚½‚¢‚Ì‚ÅAŽÎß¸Ñ‚ð—U‚¢‚¾Œã‚É’Ç’Ç•à‚«ó‘Ô‚É‚È‚é‚æ‚¤‚É’Ç‰Á
/// </summary>
public class WolfBiteMoveOperation : Operation
{
    //Move‚·‚é‚½‚ßA—U‚¢‚¾’n“_‚ª•K—v
    public Vector3 TargetPoint;

    public override void Execute(Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var state = owner.GetComponent<State_Wolf_BiteMove>();
        state.TargetPoint = TargetPoint;
        owner.State.Change(Logic_Character_State.STATE.WOLF_BITE_MOVE, true);
    }
}
