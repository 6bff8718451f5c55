using UnityEngine;

/// <summary>
/// Begins the smash wind-up: it flags the golem as waiting and sets the start animation and wait
/// effects. After the SMASH_WAIT animation passes halfway, or after 15 seconds with a warning and a
/// forced Idle, it moves into GolemSmashWait and ends the turn.
/// </summary>
public class GolemSmashStartState : StateWithSession
{
	public Golem Owner
	{
		get
		{
			return (Golem)base.Owner;
		}
	}

	public override void OnEnter()
	{
		Owner._isSmashWait = true;

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SmashEnd"), false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SmashStart"), true);

		// Idle遷移後にAnimatorのパラメータによってこのアニメートに戻ってしまうことがあるため
		Owner.CacheAnimator.Play(AnimatorHashes.GetHash("stone_attack_start"));
		Owner.Effect.StoneAttackWaitEffect.Begin();
		Owner.Effect.StoneAttackWaitMojiEffect.Begin();

		YieldInstruction waitForAnimation = UnityUtils.WaitUntilOrTimeout(this, () =>
		{
			AnimatorStateInfo animatorStateInfo = Owner.Animation.AnimatorStateInfo;
			return animatorStateInfo.tagHash == AnimatorHashes.GetHash("SMASH_WAIT") &&
				animatorStateInfo.normalizedTime >= 0.5f;
		}, 15f, () =>
		{
			Logging.GetLogger("root.golem-smash-start-state").LogWarning("Waiting for SMASH_WAIT is timeout!");
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
		});


		// Stone positions are read at entry, not when the wait completes, so the ranges shown
		// later match the positions taken at this moment.
		var smashWait = new GolemSmashWaitOperation
		{
			StonePositions = Owner.GetStonePos()
		};

		InvokeAfterCoroutineWithinSession(waitForAnimation, () =>
		{
			Owner.Operator.ExecuteOperations(smashWait);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		});
	}
}
