/*
 * Casts the reaper's barrier. After the attack animation starts, the state waits for an
 * ATTACK-tagged state to be half played or for the 0.35 timeout. One batch then applies a barrier
 * status for BarrierTurn turns, three by default, changes state and ends the turn.
 */
using UnityEngine;

public class UndeadReaperSkillBarrierState:StateWithSession
{
	int barrierTurn = 3;
	public int BarrierTurn
	{
		get{return barrierTurn;}
		set{ barrierTurn= value; }
	}

	public UndeadKnight Owner
	{
		get { return ( UndeadKnight )base.Owner; }
	}

	public override void OnEnter ()
	{
		base.OnEnter ();

		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Attack" ), true );
		InvokeAfterCoroutineWithinSession (
			UnityUtils.WaitUntilOrTimeout ( this, () =>
			{
				// This reads animator layer 0 directly rather than going through Owner.Animation
				// as the other attack states do.
				var state = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
				return state.tagHash == AnimatorHashes.GetHash ( "ATTACK" ) && state.normalizedTime >= 0.5f;
			},0.35f,()=>{}),
			()=>
			{
				Owner.Operator.ExecuteOperations ( new ToBeSkillBarrierStatusOperation () { turnCount = BarrierTurn }, new CharacterStateOperation (), new FinishTurnOperation () );
			} );
	}

	public override void OnExit ()
	{
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Attack" ), false );

		base.OnExit ();
	}
}
