/*
 * Puts the character in its dead pose. Physics is stopped and frozen, and the Dead cross-fade time
 * of 0.5 is divided by the animator speed with a 0.1 floor.
 */
using UnityEngine;

[StationaryState]
public class UndeadKnightDieState : State<CharacterBase>
{
	public override void OnEnter ()
	{
		base.OnEnter ();

		Owner.StopRigidbody ();
		Owner.FreezeRigidbody ();
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Dead" ), true );
		Owner.CacheAnimator.CrossFade ( AnimatorHashes.GetHash ( "Dead" ), 0.5f / Mathf.Max ( Owner.CacheAnimator.speed, 0.1f ), 0 );
	}
}
