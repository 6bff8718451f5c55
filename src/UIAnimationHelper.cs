using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Plays a legacy animation clip as a coroutine that ends with the clip.
/// </summary>
public static class UIAnimationHelper
{
	public static IEnumerator PlayAnimationCoroutine(Animation animation, string name, Action<Animation> onStart = null, Action<Animation> onFinish = null)
	{
		if (onStart != null)
			onStart(animation);
		animation.Play(name);
		while (animation.IsPlaying(name))
			yield return null;
		if (onFinish != null)
			onFinish(animation);
	}
}
