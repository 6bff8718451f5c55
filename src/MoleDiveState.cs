/*
 * Sends the Mole underground. A mole that is already diving just ends its turn. Otherwise the dive
 * counter is reset, the dive animation plays and the effect and sound are timed after it. At 90
 * percent of the DIVE animation, Dive is set and the ring is hidden, and the mole returns to WAIT
 * and ends the turn. Update holds a timer that ends the turn from the DIVE_WAIT tag.
 */
using UnityEngine;

public class MoleDiveState : State<CharacterBase>
{
    private float timer;
    private bool finish;
    public Mole Owner
    {
        get { return (Mole)base.Owner; }
    }

    public override void OnEnter()
    {
        // すでに潜行中の場合は終了する。
        if (Owner.Dive)
        {
            Owner.Operator.ExecuteOperations(
                new CharacterStateOperation(),
                new FinishTurnOperation()
            );
            return;
        }

        // Resetting the counter here lets the AI count turns underground from zero.
        Owner.DiveTurnCount = 0;
        Owner.FreezeRigidbody();
        Owner.Animation.PlayDive();
        // The effect starts after 0.8 seconds, at the position the mole has then, and the sound
        // plays after 1.2 seconds.
        UnityUtils.InvokeAfterSeconds(this, 0.8f,
            () => Owner.Effect.PlayDiveEffect(Owner.CacheTrans.position));

        UnityUtils.InvokeAfterSeconds(this, 1.2f,
            () => Owner.Sound.DiveSE());

        var coroutine = UnityUtils.WaitUntil(this, () =>
        {
            var info = Owner.Animation.AnimatorStateInfo;
            return info.tagHash == AnimatorHashes.GetHash("DIVE") &&
                info.normalizedTime >= 0.9f;
        });

        AIUtil.InvokeAfterCoroutine(this, () =>
        {
            // Dive is set before StartOrStopDive, which reads it to hide the HP ring and the idle
            // effect.
            Owner.Dive = true;
            Owner.StartOrStopDive();
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        }, coroutine);
    }

    void Update()
    {
        // 3秒以上だったら～～～
        timer += Time.deltaTime;
        // After 3 seconds on the DIVE_WAIT tag, Finish is scheduled once, 0.64 seconds later.
        // Finish then clears the flag and the timer.
        if (timer >= 3f)
        {
            // アニメーションのタグがWaitならば、一度だけ下の関数を実行する。
            if (Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("DIVE_WAIT") && !finish)
            {
                finish = true;
                UnityUtils.InvokeAfterSeconds(this, 0.64f, Finish);
            }
        }
    }

    private void Finish()
    {
        Owner.Operator.ExecuteOperations(
            new CharacterStateOperation(),
            new FinishTurnOperation()
        );
        finish = false;
        timer = 0f;
    }
}
