/*
 * Base for throw animations: ThrowAt records the target, waits Delay seconds, runs the subclass's
 * ThrowAtImpl coroutine and raises ThrowingCompleted once that coroutine finishes.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class Throwable : MonoBehaviour
{
	public event EventHandler ThrowingCompleted;

	public Vector3 CurrentTarget { get; private set; }

	public float Delay;

	protected abstract IEnumerator ThrowAtImpl();

	public Coroutine ThrowAt(Vector3 target)
	{
		return StartCoroutine(ThrowAtImpl(target));
	}

	private IEnumerator ThrowAtImpl(Vector3 target)
	{
		CurrentTarget = target;

		yield return new WaitForSeconds(Delay);
		yield return StartCoroutine(ThrowAtImpl());
		OnThrowingCompleted(EventArgs.Empty);
	}

	protected virtual void OnThrowingCompleted(EventArgs e)
	{
		if (ThrowingCompleted != null)
		{
			ThrowingCompleted(this, e);
		}
	}
}
