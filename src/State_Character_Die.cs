using UnityEngine;

/// <summary>
/// A character's death: it stops, plays its death motion, and leaves the field once the motion has
/// ended (a dead player comes back when revived).
/// </summary>
[StationaryState]
public class State_Character_Die : StateWithSession
{
    public override void OnEnter()
    {
        base.OnEnter();
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), true);

        InvokeAfterCoroutineWithinSession(
            UnityUtils.WaitUntilOrTimeout(this, () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("DEAD"), 2f, null),
            () => Owner.gameObject.SetActive(false));
    }
}
