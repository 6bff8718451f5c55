/*
 * Passes the peck target to the cockatrice's peck state component before switching into that
 * state, so the state is entered with the target already set.
 */
using UnityEngine;

public class CockatricePeckOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute(Operator op)
    {
        var cockatrice = ((CharacterOperator)op).Owner as Cockatrice;
        var state = cockatrice.ComponentCache.GetComponent<CockatricePeckState>(true);
        state.AttackTarget = AttackTarget;
        cockatrice.State.Change(Logic_Character_State.STATE.COCKATRICE_PECK);
    }
}
