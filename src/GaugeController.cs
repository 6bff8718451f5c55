/*
 * Sets a bordered sprite's width as a 0 to 1 fraction of its starting width, either at once or
 * animated linearly with iTween. Each call first stops any iTween on this object, so a new value
 * replaces the running animation.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// ゲージUIを制御する。
/// </summary>
public class GaugeController : MonoBehaviour
{
	[SerializeField]
	exSpriteBorder gaugeSprite;

	float maxSpriteLength;

	void Awake()
	{
		InitLength();
	}

	/// <summary>
	/// The first nonzero width seen is taken as full length; a stored 0 means not yet captured, so
	/// it is read again on every SetSpriteWidth.
	/// </summary>
	void InitLength()
	{
		if (maxSpriteLength == 0.0f)
		{
			maxSpriteLength = gaugeSprite.width;
		}
	}

	public void Reset()
	{
		iTween.Stop(gameObject);

		SetSpriteWidth(0.0f);
	}

	public void Stop()
	{
		iTween.Stop(gameObject);
	}

	public void SetValue(float value, float animationDuration=0.0f, Action onAnimationFinished=null)
	{
		iTween.Stop(gameObject);

		// 0.0f-1.0f の間の値であることを保証する。
		value = Mathf.Clamp01(value);

		// For example, a full width of 200 and a value of 0.25 give 50.
		var targetWidth = maxSpriteLength * value;

		// A zero or negative duration sets the width at once and calls the callback synchronously.
		if (animationDuration < float.Epsilon)
		{
			SetSpriteWidth(targetWidth);

			if (onAnimationFinished != null)
			{
				onAnimationFinished();
			}

			return;
		}

		iTween.ValueTo(
			gameObject,
			iTween.Hash(
				"from", GetCurrentSpriteWidth(),
				"to", targetWidth,
				"time", animationDuration,
				"easetype", iTween.EaseType.linear,
				"onupdate", new Action<float>((float v) => {
					SetSpriteWidth(v);
				}),
				"oncomplete", new Action(() => {
					// On completion the width snaps exactly to targetWidth.
					SetSpriteWidth(targetWidth);

					if (onAnimationFinished != null)
					{
						onAnimationFinished();
					}
				})
			)
		);
	}
	void SetSpriteWidth(float width)
	{
		InitLength();

		gaugeSprite.width = width;
		gaugeSprite.Commit();
	}

	float GetCurrentSpriteWidth()
	{
		return gaugeSprite.width;
	}
}
