/*
 * Base for Mimic states. LookAtPoint sets a left or right turn animator bool depending on which
 * side the point lies, rotates toward the point, and clears the bool when the rotation finishes.
 */
using System;
using UnityEngine;

public abstract class MimicStateBase : StateWithSession
{
	public Mimic Owner
	{
		get { return (Mimic)base.Owner; }
	}

	protected MimicStateBase()
	{ }

	public YieldInstruction LookAtPoint(Vector3 point, bool playSE = true)
	{
		int rotAnimHash = AnimatorHashes.GetHash(
			Owner.IsPointInLeft(point)
			? "RotateLeft"
			: "RotateRight"
		);

		Owner.CacheAnimator.SetBool(rotAnimHash, true);

		var rotationCoroutine = Owner.RotateTo(Quaternion.LookRotation(point - Owner.CacheTrans.position), 0.8f);
		return InvokeAfterCoroutineWithinSession(rotationCoroutine, (Action)(() =>
		{
			Owner.CacheAnimator.SetBool(rotAnimHash, false);
		}));
	}
}
