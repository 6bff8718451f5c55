/*
 * Plays the Minotaur's rage sequence. When Rage is set, OnEnter drops any guard, calls Owner.Rage,
 * puts the battle camera at a fixed framing, turns the Minotaur toward the camera and freezes its
 * rigidbody. After 0.5 s it dollies the camera in and starts the rage animation and sound. When
 * the RAGE-tagged animation reaches 90 %, the idle effect is swapped for the rage idle effect and
 * the state returns to WAIT and finishes the turn. Separately, Update counts time; after 3 s in a
 * WAIT-tagged animator state, it schedules Finish 0.64 s later.
 */
using UnityEngine;

public class MinotaurRageState : State<CharacterBase> {
    private float timer;
    private bool rage;
    private bool finish;

    public Minotaur Owner {
        get {
            return (Minotaur)base.Owner;
        }
    }

    public bool Rage {
        get {
            return rage;
        }
        set {
            rage = value;
        }
    }

    public override void OnEnter() {
        // Without rage the state only hands the turn back.
        if (!rage) {
            Owner.State.Change(Logic_Character_State.STATE.WAIT, execute_transition: true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            return;
        }

        if (Owner.Guard) {
            Owner.Animation.StopGuard();
            Owner.Guard = false;
        }
        Owner.Rage();
        timer = 0f;

        //  フェイドI、O動作を止めるため、カメラパラメータの直接値代入の方法を変更
        var battleCam = Owner.CameraController.BattleCam;
        var chaseCam = battleCam.GetComponent<ChaseCameraController>();
        chaseCam.ChasingTarget = Owner.CacheTrans;
        battleCam.Yaw = 0f;
        // Fixed framing: yaw 0, pitch 20, distance 20, aimed 4 units above the chased target.
        battleCam.Pitch = 20f;
        battleCam.Distance = 20f;
        battleCam.TargetPoint = Vector3.up * 4f;

        // UpdateTransform runs before the camera position is read below, so the facing uses the
        // new camera placement.
        battleCam.UpdateTransform();
        // ココまで

        Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));

        // The camera position with y set to 0 is the point the Minotaur looks at.
        var forward = Vector3Utils.YReplacedBy(battleCam.CachedTransform.position, 0f);
        Owner.CacheTrans.LookAt(forward);

        // Kept frozen for the whole sequence. MinotaurWaitState unfreezes it on exit only when
        // knockback is allowed.
        Owner.FreezeRigidbody();

        UnityUtils.InvokeAfterSeconds(this, 0.5f, () =>
        {
            Owner.CameraController.BattleCam.Dolly(Owner.CacheTrans, 10, 0.8f);
            Owner.Animation.PlayRage();
            Owner.Sound.RageSE();
        });

        var wait = UnityUtils.WaitUntil(this, () =>
        {
            var info = Owner.Animation.AnimatorStateInfo;
            return info.tagHash == AnimatorHashes.GetHash("RAGE") &&
                   info.normalizedTime >= 0.9f;
        });

        AIUtil.InvokeAfterCoroutine(this, () =>
        {
            Owner.Animation.StopRage();
            // End old idle effect
            Owner.Effect.IdleEffect.End();

            // Activate new RageIdle effect
            Owner.Effect.RageIdleEffect.Begin();
            // The rage idle instance must have a Chaser component, which then follows the
            // Minotaur.
            Owner.Effect.RageIdleEffect.EffectInstance.GetComponent<Chaser>().ChangeTarget(Owner.CacheTrans);

            // Move to Wait state
            Owner.State.Change(Logic_Character_State.STATE.WAIT, execute_transition: true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        }, wait);
    }

    private void Update() {
        timer += Time.deltaTime;
        // The finish flag stops Finish from being scheduled twice while the delay is pending.
        // Finish resets both the flag and the timer.
        if (timer >= 3f) {
            if (Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("WAIT") && !finish) {
                finish = true;
                UnityUtils.InvokeAfterSeconds(this, 0.64f, Finish);
            }
        }
    }

    void Finish() {
        // Runs a CharacterStateOperation and then a FinishTurnOperation in one call.
        Owner.Operator.ExecuteOperations(
            new CharacterStateOperation(),
            new FinishTurnOperation()
        );
        finish = false;
        timer = 0f;
    }
}
