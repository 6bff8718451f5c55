/*
 * Extends the generic wait state so that leaving it unfreezes the rigidbody when knock-back is
 * allowed and returns to Idle only outside the lightning sequence and exhaustion.
 */
using UnityEngine;

public class DarkLightDemonWaitState : State_Character_Wait
{
    public DarkLightDemon Owner
    {
        get { return (DarkLightDemon)base.Owner; }
    }

    public override void OnExit()
    {
        if (Owner.CanKnockBack)
        {
            Owner.UnfreezeRigidbody();
        }

        if(Owner.LightningState == DarkLightDemon.LightningType.None && !Owner.IsExhausted)
        {
            Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
        }
    }
}
