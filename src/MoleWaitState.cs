/*
 * The mole's idle state stops movement on entry. On exit it unfreezes the rigidbody when the mole
 * can be knocked back and resets the animator to DiveIdle or Idle, following Dive.
 */
using UnityEngine;
[StationaryState]
public class MoleWaitState : State_Character_Wait
{
	public Mole Owner { get { return (Mole)base.Owner; } }

    public override void OnEnter()
    {
        Owner.Animation.StopMove();
        
        base.OnEnter();
    }
    
	public override void OnExit()
	{
		if (Owner.CanKnockBack)
			Owner.UnfreezeRigidbody();
		Owner.CacheAnimator.Play(AnimatorHashes.GetHash(Owner.Dive ? "DiveIdle" : "Idle"));}
}
