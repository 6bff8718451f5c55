/*
 * Marks the bomb as exploded, then hits it with int.MaxValue direct damage so its HP drops to zero
 * and BombDamageState moves it to DIE. The flag is set before the damage is queued so that
 * BombDieState sees it and damages the area. Afterwards the explosion effect and sound play.
 */
using UnityEngine;

/// <summary>
/// 爆発オペレーション
/// </summary>
public class BombExplosionOperations : Operation
{
    public override void Execute(Operator opr)
    {
        Bomb opponent = ((CharacterOperator)opr).Owner as Bomb;
        opponent.isExplosion = true;
        DirectDamageOperation directdamageOperation = opponent.CreateDirectDamageOperation(opponent, int.MaxValue, 0f, 0f, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE);
        opponent.Operator.ExecuteOperations(directdamageOperation);
        opponent.Effect.ExplosionEffect();
        opponent.Sound.PlayExplosion();
    }
};
