using UnityEngine;
using System.Collections;

/// <summary>
/// A UI animation that runs as a coroutine; Play starts it and can be yielded on.
/// </summary>
public abstract class UIAnimationBase : MonoBehaviour
{
	protected float deltaTime { get { return Time.deltaTime; } }

	protected virtual void Initialize() { }

	protected abstract IEnumerator AnimationRoutine();

	public Coroutine Play()
	{
		Initialize();
		return StartCoroutine(AnimationRoutine());
	}
}
