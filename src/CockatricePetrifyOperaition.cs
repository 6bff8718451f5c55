/*
 * Two operations drive the petrify attack's two phases. The prepare operation hands an aim point
 * to the prepare state, and the execute operation hands the target array to the execute state.
 * Each writes the field before changing state, so the state's entry reads the new value.
 */
using UnityEngine;

public class CockatricePetrifyPrepareOperation : Operation
{
    public Vector3 AttackPoint;
    
    public override void Execute(Operator op)
    {
        var cockatrice = ((CharacterOperator)op).Owner as Cockatrice;
        var state = cockatrice.ComponentCache.GetComponent<CockatricePetrifyPrepareState>(true);
        state.AttackPoint = AttackPoint;
        cockatrice.State.Change(Logic_Character_State.STATE.COCKATRICE_PETRIFY_PREPARE);
    }
}

public class CockatricePetrifyExecuteOperation : Operation
{
    public CharacterBase[] AttackTargetArray;
    
    public override void Execute(Operator op)
    {
        var cockatrice = ((CharacterOperator)op).Owner as Cockatrice;
        var state = cockatrice.ComponentCache.GetComponent<CockatricePetrifyExecuteState>(true);
        state.AttackTargetArray = AttackTargetArray;
        cockatrice.State.Change(Logic_Character_State.STATE.COCKATRICE_PETRIFY_EXECUTE);
    }
}
