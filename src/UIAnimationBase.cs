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
		m_Routine = Playing(AnimationRoutine());
		return StartCoroutine(m_Routine);
	}

	public bool IsPlaying { get; private set; }

	IEnumerator Playing(IEnumerator routine)
	{
		IsPlaying = true;
		yield return routine;
		IsPlaying = false;
	}

	/// <summary>
	/// Yields until the animation that Play started has finished; at once when none runs.
	/// </summary>
	public IEnumerator WaitToFinish()
	{
		while (IsPlaying)
		{
			yield return null;
		}
	}

	public void Stop()
	{
		if (m_Routine != null)
			StopCoroutine(m_Routine);
		m_Routine = null;
		IsPlaying = false;
	}
}
