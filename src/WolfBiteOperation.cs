/*
 * Operation that passes Target to State_Wolf_Bite through SetTarget before changing the owner's
 * state to WOLF_BITE.
 */
using UnityEngine;

public class WolfBiteOperation : Operation
{
    public CharacterBase Target;

    public override void Execute(Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var state = owner.GetComponent<State_Wolf_Bite>();
        state.SetTarget(Target);
        owner.State.Change(Logic_Character_State.STATE.WOLF_BITE, true);
    }
}
