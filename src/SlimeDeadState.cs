/*
 * Death state for slimes. It halts and freezes the body, forces "Dead" on the main animator and on
 * the sub animator when one exists, and hides the game object once the DEAD-tagged state has fully
 * played. Leaving the state hides the object as well.
 */
using UnityEngine;

[StationaryState]
public class SlimeDeadState : StateWithSession
{
	private float timer;

	public Slime Owner => (Slime)base.Owner;

	public override void OnEnter()
	{
		timer = 0f;
		base.OnEnter();
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), true);
		// Setting the bool and calling Play together switches to Dead immediately instead of
		// waiting for a transition.
		Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Dead"));
		if (Owner.SubAnimator != null)
		{
			Owner.SubAnimator.SetBool(AnimatorHashes.GetHash("Dead"), true);
			Owner.SubAnimator.Play(AnimatorHashes.GetHash("Dead"));
		}
		// normalizedTime >= 1 waits for one full play of the death clip before hiding.
		InvokeAfterCoroutineWithinSession(UnityUtils.WaitUntil(this, () => Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("DEAD") && Owner.Animation.AnimatorStateInfo.normalizedTime >= 1f), delegate
		{
			base.gameObject.SetActive(false);
		});
	}

	public override void OnExit()
	{
		// Also hidden on exit, so the object ends up inactive even if the wait never finished.
		base.gameObject.SetActive(false);
		base.OnExit();
	}
}
