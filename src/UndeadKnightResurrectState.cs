/*
 * Brings a downed knight back. It refills HP to 100 percent, plays the resurrect effect, hides the
 * core and plays the death animation reversed. The turn ends once the animator reaches an
 * IDLE-tagged state.
 */
using UnityEngine;

public class UndeadKnightResurrectState : StateWithSession
{
	public UndeadKnight Owner
	{
		get { return ( UndeadKnight ) base.Owner; }
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		Owner.Status.PercentRecover ( 100f );
		Owner.Effect.RessurectEffect ();
		Owner.Core.Conceal ();
		Owner.CacheAnimator.Play ( AnimatorHashes.GetHash ( "DeadReversed" ), 0 );
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash ( "Dead" ), false);

		InvokeAfterCoroutineWithinSession ( UnityUtils.WaitUntil ( this, () =>
		{
			return Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash ( "IDLE" );
		} ),
			() =>
			{
				Owner.Operator.ExecuteOperations ( new CharacterStateOperation (), new FinishTurnOperation () );
			} );
	}
}
