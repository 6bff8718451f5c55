/*
 * Runs the dragon's opening descent. OnEnter fixes the battle camera, lifts the dragon to height
 * 12 and starts flying, and holds turn setup through a flag on State_Battle_TurnSetup. Update
 * lowers the dragon every frame, switches to the landing animation below 2.5 and clamps it to the
 * ground. Once IDLE plays there, Finish moves it to WAIT after 0.64 seconds.
 */
using UnityEngine;

public class DragonFirstLandingState : State<CharacterBase>
{
	/// <summary>
	/// Stops Update from scheduling Finish more than once; Finish clears it again.
	/// </summary>
	private bool finish = false;
	public Dragon Owner { get { return (Dragon)base.Owner; } }

	public override void OnEnter()
	{
		// Clearing the chase target keeps the fixed camera pose set below from being overridden.
		Owner.CameraController.BattleCam.GetComponent<ChaseCameraController>().ChasingTarget = null;
		Owner.CameraController.BattleCam.Yaw = 0f;
		Owner.CameraController.BattleCam.Pitch = 20f;
		Owner.CameraController.BattleCam.Distance = 20f;
		Owner.CameraController.BattleCam.TargetPoint = Vector3.up * 4f;
		Owner.CameraController.BattleCam.UpdateTransform();
		
		Owner.FreezeRigidbody();
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Fly"), true);
		// At 2 units per second from 12, the landing animation starts after 4.75 seconds and the
		// ground is reached after 6.
		Owner.CacheTrans.position = Owner.CacheTrans.position.YReplacedBy(12f);

		var operation = UnityUtils.WaitUntil(this, () => (Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("FIRST_LANDING_FLAP")));

		State_Battle_TurnSetup turnSetup = Singleton<BattleManager>.I.gameObject.GetComponent<State_Battle_TurnSetup>();
		// Raised while the landing plays and lowered in the callback two seconds after the
		// shockwave.
		turnSetup.m_DragonFirstLandingState = true;


		UnityUtils.InvokeAfterCoroutine(this, operation, () =>
			{
				// The shockwave is fired when the FIRST_LANDING_FLAP state is reached.
				Owner.Shockwave(true);
				State_Battle_TurnSetup waitTurnSetup = Singleton<BattleManager>.I.gameObject.GetComponent<State_Battle_TurnSetup>();
				waitTurnSetup.SetWaitTime(1.0f);
				UnityUtils.InvokeAfterSeconds(this,  (2.0f), () =>
				{
					Owner.CameraController.BattleCam.Dolly(Owner.CacheTrans, 10f, 0.8f);
					State_Battle_TurnSetup endTurnSetup = Singleton<BattleManager>.I.gameObject.GetComponent<State_Battle_TurnSetup>();
					endTurnSetup.m_DragonFirstLandingState = false;
				});	
			});
	}

	private void Update()
	{
		// Keeps moving down every frame; the ground clamp below pins y to 0 afterwards.
		Owner.CacheTrans.position += -Vector3.up * 2f * Time.deltaTime;

		var pos = Owner.CacheTrans.position;
		if (pos.y <= 2.5f)
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("FirstLanding"), true);
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Fly"), false);
			
			if (Owner.CacheTrans.position.y <= 0)
			{
				Owner.CacheTrans.position = Owner.CacheTrans.position.YReplacedBy(0f);
				Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("FirstLanding"), false);

				// Finish is only scheduled once the animator has returned to IDLE on the ground.
				if (Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("IDLE") && !finish)
				{
					finish = true;
					UnityUtils.InvokeAfterSeconds(this, 0.64f, Finish);
				}
			}
		}
	}

	private void Finish()
	{
		Owner.CacheTrans.position = Owner.CacheTrans.position.YReplacedBy(0f);
		Owner.State.Change(Logic_Character_State.STATE.WAIT);
		finish = false;
	}
}
