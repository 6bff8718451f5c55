/*
 * Slides this object from an offset that cancels its parent's local position back to its own local
 * origin, then calls a completion callback; Close shrinks it away and destroys it. Play must run
 * first, because OnMoving reads the parent that Play stores.
 */
using UnityEngine;
using System.Collections;

public class FinishAnimationCtrl : MonoBehaviour
{
	private System.Action m_onComplete;
	private Transform m_parent;

	public void Play (Transform _parent, System.Action _onComplete)
	{
		m_onComplete = _onComplete;

		m_parent = _parent;
		// The tween in OnMoving starts from this same value, so the slide begins exactly here.
		transform.localPosition = -m_parent.localPosition;

		StartCoroutine ("PlayAnimation");
	}

	public void Close ()
	{
		StartCoroutine (CloseObject (0.2f));
	}

	IEnumerator PlayAnimation ()
	{
		//戦闘が終わって結果を受けとってから、フニャといくまで
		yield return new WaitForSeconds (3.0f);

		//フニャアニメーション
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0,
			"to", 1,
			"time", 0.2f,
			"onupdate" , "OnMoving",
			"onupdatetarget", gameObject
		));

		// Waits out the tween's own 0.2 seconds, so the callback fires only after the slide ends.
		yield return new WaitForSeconds (0.2f);

		if (m_onComplete != null)
		{
			m_onComplete();
		}
	}

	IEnumerator CloseObject (float time)
	{
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.zero,
			"time", time,
			"islocal", true
		));

		yield return new WaitForSeconds (time);

		Destroy (gameObject);
	}

	void OnMoving (float value)
	{
		transform.localPosition = Vector3.Lerp(-m_parent.localPosition, Vector3.zero, value);
	}
}
