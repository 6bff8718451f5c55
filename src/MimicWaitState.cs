/*
 * On leaving wait, unfreezes the rigidbody only for Mimics that can be knocked back, then plays
 * Idle or Close to match.
 */
using UnityEngine;

public class MimicWaitState : State_Character_Wait
{	
	public Mimic Owner {
		get { return (Mimic)base.Owner; }
	}

	public override void OnExit()
	{
		if (Owner.CanKnockBack) {
			Owner.UnfreezeRigidbody();
		}

		if (!Owner.IsClosed) {
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
		} else {
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Close"));
		}
	}
}
