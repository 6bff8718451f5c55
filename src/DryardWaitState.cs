/// <summary>
/// Idle state for the Dryard. Entry clears the move and attack flags before the base wait logic
/// runs. Exit unfreezes the rigidbody when knock-back is possible.
/// </summary>
[StationaryState]
public class DryardWaitState : State_Character_Wait
{
    public Dryard Owner { get { return (Dryard)base.Owner; } }

    public override void OnEnter()
    {
        Owner.Animation.StopMove();
        Owner.Animation.StopAttack();

        base.OnEnter();
    }

    public override void OnExit()
    {
        if (Owner.CanKnockBack)
        {
            Owner.UnfreezeRigidbody();
        }

        //アニメーションを花の状態の時に待機状態へ
        Owner.CacheAnimator.Play(AnimatorHashes.GetHash(Owner.IsFlower ? "FlowerIdle" : "Idle"));
    }
}
