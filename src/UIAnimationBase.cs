using UnityEngine;
using System.Collections;

/// <summary>
/// A UI animation that runs as a coroutine; Play starts it and can be yielded on.
/// </summary>
public abstract class UIAnimationBase : MonoBehaviour
{
	/// <summary>
	/// Playback speed; 1 is normal.
	/// </summary>
	public float speed = 1.0f;

	private IEnumerator m_Routine;

	protected float deltaTime { get { return Time.deltaTime * speed; } }

	protected virtual void Initialize() { }

	protected abstract IEnumerator AnimationRoutine();

	public Coroutine Play()
	{
		Initialize();
		m_Routine = AnimationRoutine();
		return StartCoroutine(m_Routine);
	}

	public void Stop()
	{
		if (m_Routine != null)
			StopCoroutine(m_Routine);
		m_Routine = null;
	}
}
