/*
 * Idle state for the cockatrice. It plays Wait before running the base wait logic, and on exit it
 * unfreezes the rigidbody only if knock-back applies.
 */
using UnityEngine;

[StationaryState]
public class CockatriceWaitState : State_Character_Wait
{
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }
    
    public override void OnEnter()
    {
        Owner.Animation.Play("Wait");
        
        base.OnEnter();
    }
    
    public override void OnExit()
    {
        if (Owner.CanKnockBack)
        {
            Owner.UnfreezeRigidbody();
        }
    }
}
