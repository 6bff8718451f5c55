/*
 * Puts the bat in Move-off, Idle-on animation and turns its PlayerSeeker on from zero velocity,
 * then switches the seeker off again on exit.
 */
using UnityEngine;

[StationaryState]
public class BatWaitState : State_Character_Wait
{
	public Bat Owner
	{
		get { return (Bat)base.Owner; }
	}

	public override void OnEnter()
	{
		base.OnEnter();
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Move"), false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Idle"), true);
		Owner.PlayerSeeker.ResetVelocity();
		Owner.PlayerSeeker.enabled = true;
	}

	public override void OnExit()
	{
		base.OnExit();
		Owner.PlayerSeeker.enabled = false;
	}
}
