/*
 * Plays the slime display object's animations from a child Animation found by name and cached on
 * first use. Every showing method activates the game object first, and Hide deactivates it. RunIn
 * yields until the jump clip ends. Idle waits for any running clip to finish before starting idle.
 * On destroy, child PrefabLocators, inactive ones included, are force-unloaded.
 */
using System.Collections;
using UnityEngine;

public class GachaSlimeHige : GachaDisplayObjectHandlerBase
{
	private Animation _slimeAnimation;

	private Animation slimeAnimation
	{
		get
		{
			if (_slimeAnimation != null)
			{
				return _slimeAnimation;
			}
			// If the lookup fails, the field stays null and the search repeats on the next access.
			_slimeAnimation = GetAnimation("gacha_treasurebox01(Clone)");
			return _slimeAnimation;
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void Wait()
	{
		base.gameObject.SetActive(true);
		slimeAnimation.Play("wait");
	}

	public IEnumerator RunIn()
	{
		base.gameObject.SetActive(true);
		yield return StartCoroutine(UIAnimationHelper.PlayAnimationCoroutine(slimeAnimation, "jump", null, null));
	}

	public void Idle()
	{
		base.gameObject.SetActive(true);
		StartCoroutine(WaitToIdle());
	}

	private IEnumerator WaitToIdle()
	{
		// Returning early keeps a second Idle call from restarting a clip that is already looping.
		if (slimeAnimation.IsPlaying("idle"))
		{
			yield break;
		}
		while (slimeAnimation.isPlaying)
		{
			yield return null;
		}
		slimeAnimation.Play("idle");
	}

	private Animation GetAnimation(string objName)
	{
		Animation animation = UITransformHelper.FindRecursively<Animation>(base.transform, objName);
		if (animation == null)
		{
			Debug.LogError("[GachaSlimeHige] Can't find " + objName);
		}
		return animation;
	}

	private void OnDestroy()
	{
		foreach (PrefabLocator prefabLocator in GetComponentsInChildren<PrefabLocator>(true))
		{
			prefabLocator.ForceUnloadPrefab();
		}
	}
}
