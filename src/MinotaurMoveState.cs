/*
 * Charge-based movement for the Minotaur. It wraps the ChargeStateBase behaviour with the move
 * animation, and when the base calls Attack it queues a MinotaurAttackOperation on that target.
 */
using UnityEngine;

public class MinotaurMoveState : ChargeStateBase {
    public Minotaur Owner {
        get {
            return (Minotaur)base.Owner;
        }
    }

    public override void OnEnter() {
        Owner.Animation.PlayMove();
        base.OnEnter();
    }

    protected override void Attack(CharacterBase target) {
        MinotaurAttackOperation attackOpr = new MinotaurAttackOperation() {
            AttackTarget = target,
        };

        Owner.Operator.ExecuteOperations(attackOpr);
    }

    private void Awake() {
        // The move speed is fixed at 17 when the component wakes.
        MoveSpeed = 17f;
    }

    public override void OnExit() {
        base.OnExit();
        Owner.Animation.StopMove();
    }
}
