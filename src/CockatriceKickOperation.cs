/*
 * Hands the kick target to the cockatrice's kick state component, then switches the character into
 * that state so that entering it sees the target.
 */
using UnityEngine;

public class CockatriceKickOperation : Operation
{
    public CharacterBase AttackTarget;
    
    public override void Execute(Operator op)
    {
        var cockatrice = ((CharacterOperator)op).Owner as Cockatrice;
        var state = cockatrice.ComponentCache.GetComponent<CockatriceKickState>(true);
        state.AttackTarget = AttackTarget;
        cockatrice.State.Change(Logic_Character_State.STATE.COCKATRICE_KICK);
    }
}
