/*
 * Death state for the wolf that stops and freezes the body, then sets the Dead flag and crossfades
 * the animator into the Dead state.
 */
using UnityEngine;

/// <summary>
/// Wolf‚ÌStateFì¬—p
/// </summary>
[StationaryStateAttribute]
public class State_Wolf_Die : State<CharacterBase>
{
    /// <summary>
    /// ó‘ÔŠJn
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        // “®‚«‚ğ~‚ß‚é
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();

        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), true);
        // The transition is 0.5 divided by the animator speed, with the speed floored at 0.1:
        // speed 2 gives 0.25, and speed 0 gives 5.
        Owner.CacheAnimator.CrossFade(AnimatorHashes.GetHash("Dead"), 0.5f / Mathf.Max(Owner.CacheAnimator.speed, 0.1f), 0);
    }
}
