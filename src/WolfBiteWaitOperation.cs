/*
 * Operation that writes Target into State_Wolf_BiteWait before changing the owner's state to
 * WOLF_BITE_WAIT.
 */
using UnityEngine;

public class WolfBiteWaitOperation : Operation
{
    public CharacterBase Target;

    public override void Execute(Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var state = owner.GetComponent<State_Wolf_BiteWait>();
        state.Target = Target;
        owner.State.Change(Logic_Character_State.STATE.WOLF_BITE_WAIT, true);
    }
}
