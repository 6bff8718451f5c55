using UnityEngine;
using System;

/// <summary>
/// Fades the alpha of the alpha-blended materials under this object in (Show) or out (Hide).
/// </summary>
public class AlphaBlendedColorTweener : MonoBehaviour
{
	float alpha = 1f;

	public void Show(float time)
	{
		FadeTo(1f, time);
	}

	public void Hide(float time)
	{
		FadeTo(0f, time);
	}

	void FadeTo(float to, float time)
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", alpha,
			"to", to,
			"time", time,
			"onupdate", (Action<float>)SetAlpha));
	}

	void SetAlpha(float a)
	{
		alpha = a;
		foreach (var r in GetComponentsInChildren<Renderer>(true)) {
			var c = r.material.color;
			c.a = a;
			r.material.color = c;
		}
	}
}
