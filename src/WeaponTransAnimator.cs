using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a transforming weapon's animator states: the change into its other form, the way back,
/// and the loop it keeps while transformed.
/// </summary>
public class WeaponTransAnimator : MonoBehaviour
{
	[SerializeField]
	Animator m_Animator;

	[SerializeField]
	string m_TransState = "Trans";

	[SerializeField]
	string m_UntransState = "Untrans";

	[SerializeField]
	string m_LoopState = "TransLoop";

	[SerializeField]
	float m_TransTime = 1f;

	[SerializeField]
	float m_UntransTime = 1f;

	[SerializeField]
	AnimationEventReceiver m_EventReciever;

	public AnimationEventReceiver EventReciever { get { return m_EventReciever; } }

	public IEnumerator PlayTrans()
	{
		m_Animator.Play(m_TransState);
		yield return new WaitForSeconds(m_TransTime);
		PlayLoop();
	}

	public IEnumerator PlayUntrans()
	{
		m_Animator.Play(m_UntransState);
		yield return new WaitForSeconds(m_UntransTime);
	}

	public void PlayLoop()
	{
		m_Animator.Play(m_LoopState);
	}
}
