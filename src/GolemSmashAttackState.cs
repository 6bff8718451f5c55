/*
 * Executes the golem's stone smash. On entry it leaves smash-wait, disables the collision detector
 * until exit, stops the wait effects, forces the stone_attack animation and aborts any running
 * stone attack. Two waits then run side by side. Once the SMASH_ATTACK tag is reached, the swing
 * effect and stone attack start 0.15 seconds later. Once that animation passes 80%, SmashEnd is
 * set, the golem returns to WAIT and the turn ends.
 */
using UnityEngine;

public class GolemSmashAttackState : StateWithSession
{
	public Golem Owner
	{
		get
		{
			return (Golem)base.Owner;
		}
	}

	private FanArea _fanArea;

	public override void OnEnter()
	{
		Owner._isSmashWait = false;
		Owner.CollisionDetector.enabled = false;

		//エフェクトを消す
		Owner.Effect.StoneAttackWaitEffect.End();
		Owner.Effect.StoneAttackWaitMojiEffect.End();
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SmashStart"), false);
		Owner.CacheAnimator.Play(AnimatorHashes.GetHash("stone_attack"));
		Owner.AbortStoneAttack();

		YieldInstruction waitForAnimation = UnityUtils.WaitUntil(this, () =>
		{
			return Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash ==
				AnimatorHashes.GetHash("SMASH_ATTACK");
		});

		InvokeAfterCoroutineWithinSession(waitForAnimation, () =>
		{
			UnityUtils.InvokeAfterSeconds(this, 0.15f, () =>
			{
				// The swing effect sits 1.5 units ahead of the golem along its move direction.
				Vector3 pos = Owner.Move.MoveDir * 1.5f + Owner.CacheTrans.position;
				Owner.Effect.ActivateEffect(Owner.Effect.Parameter.Golem_Stone_Swing, pos, false);

				Owner.StartAttack();
				Owner.Sound.StoneAttackSound();
			});
		});

		//攻撃アニメーションが終わっていたら抜ける
		YieldInstruction waitForAnimationEnd = UnityUtils.WaitUntil(this, () =>
		{
			AnimatorStateInfo animatorStateInfo = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
			return animatorStateInfo.tagHash == AnimatorHashes.GetHash("SMASH_ATTACK") &&
				animatorStateInfo.normalizedTime >= 0.8f;
		});

		InvokeAfterCoroutineWithinSession(waitForAnimationEnd, () =>
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SmashEnd"), true);
			Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		});
	}

	public override void OnExit()
	{
		Owner.CollisionDetector.enabled = true;
		base.OnExit();
	}
}
