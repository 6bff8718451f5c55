/*
 * Starts a bomb's turn. While the count is above zero it enters BOMB_COUNT, where the decrement
 * happens; otherwise it ends the turn and goes back to WAIT without exploding.
 */
using UnityEngine;


/// <summary>
/// カウントダウンオペレーション
/// </summary>
public class BombCountDownOperations : Operation
{
    public override void Execute(Operator opr)
    {

        // The owner must be a Bomb: the as-cast yields null for any other owner, and reading count
        // then throws.
        Bomb opponent = ((CharacterOperator)opr).Owner as Bomb;

        if (opponent.count > 0)
        {
            opponent.State.Change(Logic_Character_State.STATE.BOMB_COUNT);
        }
        else
        {
            opponent.Operator.ExecuteOperations(new FinishTurnOperation());
            opponent.State.Change(Logic_Character_State.STATE.WAIT);
        }
    }
};
