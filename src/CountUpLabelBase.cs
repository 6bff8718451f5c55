using System;
using UnityEngine;

/// <summary>
/// カウントアップラベルクラス用基底
/// </summary>
public abstract class CountUpLabelBase : MonoBehaviour
{
	[SerializeField] protected string numberFormat = "{0:0}";

	void Awake()
	{
		Reset();
	}

	/// <summary>
	/// 数値を 0 にリセット
	/// </summary>
	public void Reset()
	{
		SetText (0);
	}

	/// <summary>
	/// 進行中のアニメーションを中断.
	/// </summary>
	public void Stop()
	{
		// Stops every iTween on this object, not only the counting tween.
		iTween.Stop (this.gameObject);
	}

	/// <summary>
	/// 数値を ラベルに設定.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="animationDuration">Animation duration.</param>
	/// <param name="onAnimationFinished">On animation finished.</param>
	public void SetValue(int value, float animationDuration = 0f, Action onAnimationFinished = null)
	{
		// Animation starts from whatever the label currently shows, so formats that fail parsing
		// start from 0.
		int prev = GetCurrentValue();
		// Zero or negative durations set the text instantly and call onAnimationFinished right away.
		if (animationDuration > float.Epsilon) {
			iTween.ValueTo(this.gameObject,
			               iTween.Hash("from", (float)prev,
			                           "to", (float)value,
			                           "time", animationDuration,
			                           "easetype", iTween.EaseType.easeInOutQuart,
			                           "onupdate", (Action<float>)((float v) => {
				SetText(Mathf.RoundToInt(v));
			}),
			                           "oncomplete", (Action)(() => {
				// The final value is set exactly, since rounding during the tween may not land on
				// it.
				SetText(value);
				if (onAnimationFinished != null) {
					onAnimationFinished();
				}
			})));
		} else {
			SetText(value);
			if (onAnimationFinished != null) {
				onAnimationFinished();
			}
		}
	}

	/// <summary>
	/// 現在の値を返却
	/// </summary>
	/// <returns>現在の値.</returns>
	public abstract int GetCurrentValue();

	/// <summary>
	/// ラベルに値を設定
	/// </summary>
	/// <param name="value">設定する値.</param>
	public abstract void SetText(int value);

	
}
