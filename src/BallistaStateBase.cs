using UnityEngine;

/// <summary>
/// Base of the ballista's states: turning the machine toward a point before it acts.
/// </summary>
public abstract class BallistaStateBase : StateWithSession
{
	const float ROTATION_TIME = 0.5f;

	/// <summary>
	/// Turns the ballista on the ground plane to face the point; with animate, the turning
	/// animation plays while it turns.
	/// </summary>
	protected YieldInstruction LookAtPoint(Vector3 point, bool animate)
	{
		var direction = Vector3Utils.ProjectOnPlane(point - Owner.CacheTrans.position, Vector3.up);
		if (animate)
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Rotate"), true);
		}
		var rotation = Owner.RotateTo(Quaternion.LookRotation(direction), ROTATION_TIME);
		if (animate)
		{
			InvokeAfterCoroutineWithinSession(rotation, () => Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Rotate"), false));
		}
		return rotation;
	}
}
