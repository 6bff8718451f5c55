/*
 * Turns the Dryard into its flower form. It aims the battle camera at the Dryard, turns the Dryard
 * toward the camera, freezes it, sets IsFlower and updates the flower ATB. After 0.2 s it plays
 * the flower animation and dollies the camera. It also heals by CureHP when that is positive, and
 * 1.2 s later switches every slime to flower form with a scaled ATB. The state ends when the
 * FLOWER animation reaches 80%, going to WAIT and ending the turn. Update adds a fallback finish.
 */
using UnityEngine;

public class DryardFlowerState : State<CharacterBase>
{
    public new Dryard Owner
    {
        get { return (Dryard)base.Owner; }
    }

	float timer;
	bool finish;
    public override void OnEnter ()
    {
		timer = 0f;

        NewBattleCamera cam = Owner.CameraController.BattleCam;
        cam.GetComponent<ChaseCameraController>().ChasingTarget = Owner.CacheTrans;
        cam.Yaw = 0f;
        cam.Pitch = 20f;
        cam.Distance = 20f;
        cam.TargetPoint = Vector3.up * 4f;
        cam.UpdateTransform();
        // The look target is flattened to height 0, so the Dryard faces the camera's ground
        // position.
        var pos = Vector3Utils.YReplacedBy(cam.CachedTransform.position, 0f);
        Owner.CacheTrans.LookAt(pos);

        // 花化中は、動かないようにする
        Owner.FreezeRigidbody();

        // 花化攻撃中
        Owner.IsFlower = true;
        Owner.FlowerATBUpdate();

        UnityUtils.InvokeAfterSeconds(this, 0.2f, () => {
            Owner.Animation.PlayFlower();
            Owner.Sound.FlowerSE();
			Owner.CameraController.BattleCam.Dolly(Owner.CacheTrans, 15f, 1.2f);

            UnityUtils.InvokeAfterSeconds(this, 1.2f, () => {
                foreach (var flowerslime in Owner.GetSlime()) {
                    flowerslime.CacheAnimator.SetBool(AnimatorHashes.GetHash("Flower"), true);
                    flowerslime.SubAnimator.SetBool(AnimatorHashes.GetHash("Flower"), true);
                    flowerslime.IsFlower = true;
                    flowerslime.FlowerRate = Owner.SlimeFlowerRate();
                    // Example: SlimeNormalATB 100 and a flower rate of 1.5 gives an ATB of 150
                    // after rounding.
                    flowerslime.Parameter.Atb = Mathf.RoundToInt(Owner.SlimeNormalATB * Owner.SlimeFlowerRate());
                    // The Flower animator bool is pulsed: set true, then reset to false 0.3 s
                    // later.
                    UnityUtils.InvokeAfterSeconds(this, 0.3f, () => {
                        flowerslime.CacheAnimator.SetBool(AnimatorHashes.GetHash("Flower"), false);
                        flowerslime.SubAnimator.SetBool(AnimatorHashes.GetHash("Flower"), false);
                    });
                }
            });

            if(Owner.CureHP() > 0) {
                Owner.Effect.PlayCureEffect(Owner.CacheTrans.position);
                Owner.Operator.ExecuteOperations(Owner.CreateRecoverOperation(Owner.CureHP()));
            }
        });

        var coroutine = UnityUtils.WaitUntil (this, () => {
            var animInfo = Owner.Animation.AnimatorStateInfo;
            return animInfo.tagHash == AnimatorHashes.GetHash("FLOWER") &&
                    animInfo.normalizedTime >= 0.8f;
        });

        AIUtil.InvokeAfterCoroutine(this, () => {
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        }, coroutine);
    }
	
	void Update()
	{
		timer += Time.deltaTime;
		// After 3 s in this state, once the animator is in WAIT, Finish is scheduled after 0.64 s.
		// The finish flag stops repeated scheduling, and Finish resets both the flag and the
		// timer.
		if(timer >= 3f)
		{
			if(Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("WAIT") && finish == false)
			{
				finish = true;
				UnityUtils.InvokeAfterSeconds(this, 0.64f, Finish);
			}	
		}
	}
	
	void Finish()
	{
		Owner.Operator.ExecuteOperations( new CharacterStateOperation(), new FinishTurnOperation());
		finish = false;
		timer = 0f;
	}
}
