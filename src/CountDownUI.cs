/*
 * Drives a countdown display made of a number and a circular indicator. UpdateCountDown is fed the
 * remaining time; it pulses the scale when the whole number changes and fills the indicator within
 * each second. Stop resets everything, and PlayCountFinishAnim shows a fading "Skip" before
 * resetting.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// カウントダウン演出用クラス.
/// </summary>
public class CountDownUI : Singleton<CountDownUI>
{
	[SerializeField] private CircularIndicator indicator = null;
	[SerializeField] private exSpriteFont num = null;

	private int prevCount;

	protected override void Initialize() {}

	public bool IsPlaying { get; private set; }

	// MainUIHUDControllerから呼び出される事を想定
	public void UpdateCountDown(float remainingTime)
	{
		this.IsPlaying = true;

		// For remainingTime 2.3, count is 2 and the indicator ratio is 1 - 0.3 = 0.7, rising
		// toward 1 as the second runs out.
		var count = Mathf.FloorToInt(remainingTime);

		if (prevCount != count) {
			prevCount = count;
			StartCoroutine(IEScaleAnimation());	
		}

		num.gameObject.SetActive(true);
		indicator.gameObject.SetActive(true);

		num.text = count.ToString();
		num.Commit();

		indicator.SetRatio(1.0f - (remainingTime - count));
	}
	
	/// <summary>
	/// カウントダウンが終了したタイミングでSelectSingleWeaponから呼ばれる
	/// </summary>
	public void PlayCountFinishAnim()
	{
		Stop();
        StartCoroutine(IECountFinishAnim());
	}

	public void Stop()
	{
		StopAllCoroutines();
		num.text = string.Empty;
		num.botColor = Color.white;
		num.topColor = Color.white;
		num.Commit();
		num.gameObject.SetActive(false);
		indicator.gameObject.SetActive(false);
		transform.localScale = Vector3.one;
		// Resetting to 0 means a first count of 0 after Stop does not pulse.
		prevCount = 0;
		this.IsPlaying = false;
	}

	private IEnumerator IECountFinishAnim()
	{
		num.gameObject.SetActive(true);
		num.text = "Skip";
		num.botColor = Color.clear;
		num.topColor = Color.clear;
		num.Commit();
		float time = 0f;
		
		while (time < 1f) {
			// sin(3.14·t) rises from 0 to about 1 at t 0.5 and falls back, fading the text in and
			// out over roughly one second.
			num.botColor = new Color(1f, 1f, 1f, Mathf.Sin(3.14f * time));
			num.topColor = new Color(1f, 1f, 1f, Mathf.Sin(3.14f * time));
			num.Commit();
			transform.localScale = Vector3.one + Vector3.one * Mathf.Sin(3.14f * time) * 0.1f;
			time += Time.deltaTime;
			yield return null;
		}
		Stop();
	}
	
	private IEnumerator IEScaleAnimation()
	{
		const float upTime = 0.2f;
		float time = 0f;

		while (time < 1f) {
			transform.localScale = Vector3.one + Vector3.one * Mathf.Sin(3.14f * time) * 0.2f;
			time += Time.deltaTime/upTime;
			yield return null;
		}
		transform.localScale = Vector3.one;
	}
}
