/*
 * Gives the tail state its array of targets, then changes the cockatrice into that state so that
 * entry can read them.
 */
using UnityEngine;

public class CockatriceTailOperation : Operation
{
    public CharacterBase[] AttackTargetArray;
    
    public override void Execute(Operator op)
    {
        var cockatrice = ((CharacterOperator)op).Owner as Cockatrice;
        var state = cockatrice.ComponentCache.GetComponent<CockatriceTailState>(true);
        state.AttackTargetArray = AttackTargetArray;
        cockatrice.State.Change(Logic_Character_State.STATE.COCKATRICE_TAIL);
    }
}
