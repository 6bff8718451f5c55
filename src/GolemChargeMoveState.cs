/*
 * Charge movement for the golem at speed 15. Stone collisions are off from entry until exit, and
 * the Jump animation, effect and move sound start on entry. Attack clears Jump and passes the
 * target on to GolemChargeAttackOperation.
 */
using UnityEngine;

public class GolemChargeMoveState : ChargeStateBase
{
	void Awake()
	{
		MoveSpeed = 15;
	}

	protected override void Attack(CharacterBase target)
	{
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Jump"), false);

		var attackOpe = new GolemChargeAttackOperation
		{
			AttackTarget = target
		};
		Owner.Operator.ExecuteOperations(attackOpe);
	}

	public override void OnEnter()
	{
		Golem owner = Owner as Golem;
		owner.SetActiveStoneCollisions(false);

		base.OnEnter();

		Owner.Effect.ActivateEffect( Owner.Effect.Parameter.Golem_Jump, Owner.CacheTrans.position, false );
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Jump"), true);

		owner.Sound.MoveSound();
	}

	public override void OnExit()
	{
		Golem owner = Owner as Golem;
		owner.SetActiveStoneCollisions(true);

		base.OnExit();

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Jump"), false);
	}
}
