/*
 * Performs the reaper's count-down-death attack. It pans the battle camera to the target and
 * starts the attack animation. Once an ATTACK-tagged state is half played, it gives a non-enemy
 * target a count-down status lasting TurnCount turns, then ends the turn one second later.
 */
using UnityEngine;

public class UndeadReaperCountDownDeathAttackState : StateWithSession
{
	private CharacterBase attackTarget;
	private int turnCount;

	public CharacterBase AttackTarget
	{
		get { return attackTarget; }
		set { attackTarget = value; }
	}

	public int TurnCount
	{
		get { return turnCount; }
		set { turnCount = value; }
	}

	public UndeadKnight Owner
	{
		get { return ( UndeadKnight )base.Owner; }
	}

	public override void OnEnter ()
	{
		base.OnEnter ();

		if ( AttackTarget == null ) {
			Debug.Log ( "UndeadKnightAttackState has no attack target!", this );
			Owner.Operator.ExecuteOperations ( new CharacterStateOperation (),new FinishTurnOperation () );
			return;
		}
		Owner.CameraController.BattleCam.Pan ( AttackTarget.transform.position, 0.5f );
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Attack" ), true );
		InvokeAfterCoroutineWithinSession ( UnityUtils.WaitUntil ( this, () =>
		{
			var state = Owner.Animation.AnimatorStateInfo;
			return state.tagHash == AnimatorHashes.GetHash ( "ATTACK" ) && state.normalizedTime >= 0.5f;
		} ),
			() =>
			{
				if ( AttackTarget != null && !AttackTarget.IsEnemy ){
					AttackTarget.Operator.ExecuteOperations ( new ToBeCountDownDeathStatusOperation () { turnCount = TurnCount } );
					UnityUtils.InvokeAfterSeconds ( this, 1f, () =>
					{
						Owner.Operator.ExecuteOperations ( new CharacterStateOperation (),new FinishTurnOperation () );
					} );
				}
			} );
	}

	public override void OnExit ()
	{
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Attack" ), false );
		// The target is cleared on exit, so AttackTarget must be set again before each entry.
		attackTarget = null;
		base.OnExit ();
	}
}
