/*
 * Plays the defense-up turn. It turns the camera toward the mole and, after a delay, plays the
 * animation and effect. When the DEFENSE_UP animation nears its end, it multiplies the defense of
 * every monster from GetMonsters. It then returns the mole to WAIT and ends the turn. Update holds
 * a timer that ends the turn from the WAIT tag.
 */
using UnityEngine;

public class MoleDefenseUPState : State<CharacterBase>
{
    private float timer;
    private bool finish;
    public Mole Owner
    {
        get { return (Mole)base.Owner; }
    }

    public override void OnEnter()
    {
        // 巻き込まれないように重いた場所を引いた位置にしておく。
        timer = 0f;
        // The camera chases the mole from yaw 0, pitch 20 and distance 20, aiming 4 units up.
        // UpdateTransform applies this before the mole turns toward the camera.
        var cam = Owner.CameraController.BattleCam;
        cam.GetComponent<ChaseCameraController>().ChasingTarget = Owner.CacheTrans;
        cam.Yaw = 0f;
        cam.Pitch = 20f;
        cam.Distance = 20f;
        cam.TargetPoint = Vector3.up * 4f;
        // 向きを反映させる
        cam.UpdateTransform();

        Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
        // The camera position with Y set to 0 keeps LookAt turning the mole horizontally.
        Vector3 pos = Vector3Utils.YReplacedBy(cam.CachedTransform.position, 0);
        Owner.CacheTrans.LookAt(pos);
        Owner.FreezeRigidbody();
        UnityUtils.InvokeAfterSeconds(this, 0.5f, () =>
        {
            Owner.CameraController.BattleCam.Dolly(Owner.CacheTrans, 10f, 0.8f);
            Owner.Animation.PlayDefenseUP();
            Owner.Effect.PlayMoleDefenseUPEffect();
        });

        // This waits for the DEFENSE_UP tag to pass 90 percent. Then it restores the camera,
        // applies the buff and, 0.5 seconds later, switches to WAIT and finishes the turn.
        var coroutine = UnityUtils.WaitUntil(this, () =>
        {
            var info = Owner.Animation.AnimatorStateInfo;
            return info.tagHash == AnimatorHashes.GetHash("DEFENSE_UP") &&
                info.normalizedTime >= 0.9f;
        });

        AIUtil.InvokeAfterCoroutine(this, () =>
        {
            Owner.CameraController.StartDolly();
            Owner.Animation.StopDefenseUP();
            UpdateMonstersParam();
            UnityUtils.InvokeAfterSeconds(this, 0.5f, () =>
            {
                Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            });
        }, coroutine);
    }

    void Update()
    {
        // 3秒以上だったら～～～
        timer += Time.deltaTime;
        // After 3 seconds on the WAIT tag, Finish is scheduled 0.64 seconds later. The finish flag
        // makes sure it is scheduled only once until Finish clears it.
        if (timer >= 3f)
        {
            // アニメーションのタグがWaitならば、一度だけ下の関数を実行する。
            if (Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("WAIT") && !finish)
            {
                finish = true;
                UnityUtils.InvokeAfterSeconds(this, 0.64f, Finish);
            }
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        Owner.Animation.StopDefenseUP();
    }

    void Finish()
    {
        Owner.Operator.ExecuteOperations(
            new CharacterStateOperation(),
            new FinishTurnOperation()
        );
        finish = false;
        timer = 0f;
    }

    private void UpdateMonstersParam()
    {
        // モンスターのパラメータを更新する。
        CharacterBase[] monsters = Owner.GetMonsters();
        foreach (var monster in monsters)
        {
            // Each Defense is multiplied and rounded. For example, 50 with a rate of 1.5 becomes
            // 75.
            monster.Status.Defense = Mathf.RoundToInt(monster.Status.Defense * Owner.DefenseUPRate());
            monster.Status.DefenseUP = true;
            monster.Effect.PlayDefenseEffect(monster);
        }
    }
}
