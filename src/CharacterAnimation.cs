/*
 * Plays an animator state by name or by trigger and fires timed callbacks as that state's
 * normalized time passes them. Play stops any earlier watcher coroutine and starts a new one. The
 * watcher first waits up to STATE_BEGIN_TIMEOUT seconds for the state to become current or next.
 * It then fires each action whose timing is crossed, including when the state loops or ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class CharacterAnimation : MonoBehaviour
{


	public class AnimationAction
	{
		public float timing;

		public System.Action action;
	}

	private CharacterBase _owner;
	public CharacterBase Owner
	{
		get
		{
			// Unity's overloaded bool check also treats a destroyed component as missing, so the
			// component is fetched again.
			if (_owner == false)
			{
				_owner = GetComponent<CharacterBase>();
			}
			return _owner;
		}
	}

	private Animator m_CacheAnimator;
	public Animator CacheAnimator
	{
		get
		{
			// Prefers the owner's model animator and falls back to any child animator, logging a
			// warning.
			if (m_CacheAnimator == null)
			{
				//キャッシュ処理
				if (Owner.Model)
				{
					m_CacheAnimator = Owner.Model.GetComponentInChildren<Animator>();
				}
				else
				{
					Logging.GetLogger("root.character-base").LogWarning("Invalid animator");
					m_CacheAnimator = GetComponentInChildren<Animator>();
				}
			}

			return m_CacheAnimator;
		}

		set { m_CacheAnimator = value; }
	}

	public AnimatorStateInfo AnimatorStateInfo
	{
		get { return CacheAnimator.GetCurrentAnimatorStateInfo(0); }
	}

	public void Play(string stateName, params AnimationAction[] actions)
	{
		// Stops the earlier state's watcher so its pending actions cannot fire for the new state.
		if (m_stateCoroutine != null)
		{
			StopCoroutine(m_stateCoroutine);
		}

		var trigger = _GetTrigger(stateName);
		if (string.IsNullOrEmpty(trigger))
		{
			CacheAnimator.Play(stateName);
		}
		else
		{
			CacheAnimator.SetTrigger(trigger);
		}

		m_stateCoroutine = _StateCoroutine(stateName, actions);
		StartCoroutine(m_stateCoroutine);
	}

	/// <summary>
	/// Subclasses map a state to a trigger name. Null or empty means the state is played directly.
	/// </summary>
	virtual protected string _GetTrigger(string stateName)
	{
		return null;
	}

	/// <summary>
	/// Time in seconds to wait for the state to appear before giving up without firing any action.
	/// </summary>
	virtual protected float STATE_BEGIN_TIMEOUT
	{
		get
		{
			return 1.0f;
		}
	}

	private IEnumerator m_stateCoroutine;

	private IEnumerator _StateCoroutine(string stateName, AnimationAction[] actions)
	{
		Debug.Log("Begin _StateCoroutine() stateName = " + stateName);
		float stateBeginTimeout = 0f;
		while (true)
		{
			var currInfo = CacheAnimator.GetCurrentAnimatorStateInfo(0);
			if (currInfo.IsName(stateName) != false)
			{
				break;
			}

			if (CacheAnimator.IsInTransition(0) != false)
			{
				var nextInfo = CacheAnimator.GetNextAnimatorStateInfo(0);
				if (nextInfo.IsName(stateName) != false)
				{
					break;
				}
			}

			if (stateBeginTimeout >= STATE_BEGIN_TIMEOUT)
			{
				Debug.Log("Timeout _StateCoroutine() stateName = " + stateName);
				yield break;
			}

			stateBeginTimeout += Time.deltaTime;

			yield return null;
		}

		// Resets the trigger once the state has been reached, so it does not fire again later.
		var trigger = _GetTrigger(stateName);
		if (string.IsNullOrEmpty(trigger) == false)
		{
			CacheAnimator.ResetTrigger(trigger);
		}

		float prevNormalizedTime = 0;
		while (true)
		{
			bool isInfoValid = false;
			AnimatorStateInfo info = default(AnimatorStateInfo);

			var currInfo = CacheAnimator.GetCurrentAnimatorStateInfo(0);
			if (currInfo.IsName(stateName) != false)
			{
				info = currInfo;
				isInfoValid = true;
			}

			if (CacheAnimator.IsInTransition(0) != false)
			{
				var nextInfo = CacheAnimator.GetNextAnimatorStateInfo(0);
				if (nextInfo.IsName(stateName) != false)
				{
					info = nextInfo;
					isInfoValid = true;
				}
			}

			// When the state is left, each action not yet passed (timing >= previous time) fires
			// once before the watcher ends.
			if (isInfoValid == false)
			{
				Debug.Log("State done. _StateCoroutine() stateName = " + stateName);
				foreach (var action in actions)
				{
					if (prevNormalizedTime <= action.timing)
					{
						action.action();
					}
				}
				yield break;
			}

			var currNormalizedTime = info.normalizedTime;

			// loopアニメの時みたいに、前のフレームの方が、現在のフレームより大きくなっていた場合の対応。
			if (prevNormalizedTime > currNormalizedTime)
			{
				Debug.Log("Looped. _StateCoroutine() stateName = " + stateName);
				foreach (var action in actions)
				{
					if (prevNormalizedTime <= action.timing)
					{
						action.action();
					}
				}

				prevNormalizedTime = 0;
			}

			foreach (var action in actions)
			{
				// An action fires when its timing falls in [previous, current). For example,
				// previous 0.3 and current 0.55 fire an action at 0.5.
				if (prevNormalizedTime <= action.timing && action.timing < currNormalizedTime)
				{
					Debug.Log("Action. _StateCoroutine() stateName = " + stateName);
					action.action();
				}
			}

			prevNormalizedTime = currNormalizedTime;

			yield return null;
		}
	}
}
