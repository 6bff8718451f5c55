using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the ballista's states: turning the machine toward a point before it acts, and flying
/// what it shoots.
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

	/// <summary>
	/// Moves the shot along the curve over the time, turning it about the axis, then calls landed.
	/// </summary>
	protected Coroutine Fly(Transform shot, ICurve curve, float time, Vector3 axis, Action landed)
	{
		return StartCoroutine(Flying(shot, curve, time, axis, landed));
	}

	IEnumerator Flying(Transform shot, ICurve curve, float time, Vector3 axis, Action landed)
	{
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			shot.position = curve.Evaluate(t / time);
			shot.Rotate(axis, 360 * Time.deltaTime, Space.World);
			yield return null;
		}
		shot.position = curve.Evaluate(1);
		landed();
	}
}
