/*
 * Four operations move the queen into a state. Each one casts the operator's owner to Queen,
 * fetches the matching state component from ComponentCache, copies its one field into that
 * component, then changes to the state key. Setting the field before Change lets the state's
 * OnEnter read it.
 */
using UnityEngine;

#region Move

public class QueenChargeOperation : Operation
{
    public Vector3 TargetPoint;

    public override void Execute(Operator opr)
    {
        // The as cast yields null for a non-queen owner and the next line dereferences it, so
        // these operations belong on the queen's operator only.
        Queen queen = ((CharacterOperator)opr).Owner as Queen;

        QueenChargeState nextState = queen.ComponentCache.GetComponent<QueenChargeState>();
        nextState.TargetPoint = TargetPoint;

        queen.State.Change(Logic_Character_State.STATE.CHARGE);
    }
}

#endregion Move

#region Attack

public class QueenAttackOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute(Operator opr)
    {
        Queen queen = ((CharacterOperator)opr).Owner as Queen;

        var nextState = queen.ComponentCache.GetComponent<QueenAttackState>();
        nextState.AttackTarget = AttackTarget;

        queen.State.Change(Logic_Character_State.STATE.ATTACK);
    }
}

#endregion Attack

#region SpreadPoison

public class QueenSpreadPoisonOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute(Operator opr)
    {
        Queen queen = ((CharacterOperator)opr).Owner as Queen;

        var nextState = queen.ComponentCache.GetComponent<QueenSpreadPoisonState>();
        nextState.AttackTarget = AttackTarget;

        queen.State.Change(Logic_Character_State.STATE.QUEEN_SPREAD_POISON);
    }
}

#endregion SpreadPoison

#region Summon

public class QueenSummonOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute(Operator opr)
    {
        Queen queen = ((CharacterOperator)opr).Owner as Queen;

        var nextState = queen.ComponentCache.GetComponent<QueenSummonState>();
        nextState.AttackTarget = AttackTarget;

        queen.State.Change(Logic_Character_State.STATE.QUEEN_SUMMON);
    }
}

#endregion Summon
