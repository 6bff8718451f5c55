/*
 * Adds the moving animation to the shared charge behaviour. IsMoving stays on during the charge,
 * and reaching a target queues an UndeadKnightAttackOperation for that target.
 */
using UnityEngine;

public class UndeadKnightChargeState : ChargeStateBase
{
	public override void OnEnter ()
	{
		base.OnEnter ();
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "IsMoving" ), true );
	}

	public override void OnExit ()
	{
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "IsMoving" ), false );
		base.OnExit ();
	}

	protected override void Attack ( CharacterBase target )
	{
		Owner.Operator.ExecuteOperations ( new UndeadKnightAttackOperation { AttackTarget = target } );
	}
}
