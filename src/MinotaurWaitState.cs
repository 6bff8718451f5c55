/// <summary>
/// Minotaur wait state. On entry it clears the move and attack flags. On exit it unfreezes the
/// rigidbody when knockback is allowed and plays the guard or plain idle pose.
/// </summary>
[StationaryState]
public class MinotaurWaitState : State_Character_Wait {
    public Minotaur Owner {
        get {
            return (Minotaur)base.Owner;
        }
    }

    public override void OnEnter() {
        Owner.Animation.StopMove();
        Owner.Animation.StopAttack();
        base.OnEnter();
    }

    public override void OnExit() {
        if (Owner.CanKnockBack) {
            Owner.UnfreezeRigidbody();
        }
        Owner.CacheAnimator.Play(AnimatorHashes.GetHash(Owner.Guard ? "Guard_Idle" : "Idle"));
    }
}
