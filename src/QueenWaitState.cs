/*
 * Idle state for the queen. Entering stops and freezes its rigidbody and plays "Wait". Leaving
 * unfreezes it only when the queen can be knocked back, so a queen that cannot stays frozen.
 */
using UnityEngine;

[StationaryState]
public class QueenWaitState : State_Character_Wait
{
	public Queen Owner
	{
		get
		{
			return (Queen)base.Owner;
		}
	}

	public override void OnEnter()
	{
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		Owner.Animation.Play("Wait");
	}

	public override void OnExit()
	{
		if (Owner.CanKnockBack)
		{
			Owner.UnfreezeRigidbody();
		}
	}
}
