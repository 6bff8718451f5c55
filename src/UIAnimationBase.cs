using UnityEngine;
using System.Collections;

/// <summary>
/// A UI animation that runs as a coroutine; Play starts it and can be yielded on.
/// </summary>
public abstract class UIAnimationBase : MonoBehaviour
{
	/// <summary>
	/// How fast the animation runs, e.g. 2 plays it at double speed.
	/// </summary>
	public float speed = 1f;

	protected float deltaTime { get { return Time.deltaTime * speed; } }

	protected virtual void Initialize() { }

	protected abstract IEnumerator AnimationRoutine();

	public Coroutine Play()
	{
		Initialize();
		return StartCoroutine(AnimationRoutine());
	}
}
