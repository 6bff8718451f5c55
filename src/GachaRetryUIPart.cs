/*
 * Drives the retry speech balloon on the gacha home screen around a GachaSlimeHige that is handed
 * in from outside. SetGachaSlimeHige reparents that slime under the locator, hides it and resets
 * the tweens, and StartAppear's coroutine uses it. StartAppear plays the slime tweens at once,
 * runs the slime in, and then reveals and plays the punch tweens. Pressing the balloon hides the
 * slime tweens again, and RetrieveGachaSlimeHige hands the slime back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// ガチャホーム画面のリトライ吹き出しUIの制御。
/// </summary>
public class GachaRetryUIPart : MonoBehaviour
{
	[SerializeField]
	GameObject gachaSlimeHigeLocator;

	[SerializeField]
	PunchScaleTween[] tweens;

	[SerializeField]
	ToggleTransformTweener[] slimeTweens;

	[SerializeField]
	EX2D_Button slimeBalloonButton;

	[SerializeField]
	TextMeshHelper textMessage;

	GachaSlimeHige m_GachaSlimeHige;

	void Awake()
	{
		slimeBalloonButton.SetOnPressedDelegate(OnSlimeBalloonButtonPressed);
	}

	public void SetGachaSlimeHige(GachaSlimeHige gachaSlimeHige)
	{
		// A null argument is only logged; any earlier slime stays assigned and the views are not
		// reset.
		if (gachaSlimeHige == null)
		{
			Debug.LogError("[GachaRetryUIPart] gachaSlimeHige == null!");

			return;
		}

		m_GachaSlimeHige = gachaSlimeHige;
		m_GachaSlimeHige.transform.parent = gachaSlimeHigeLocator.transform;
		m_GachaSlimeHige.transform.ClearLocal();

		m_GachaSlimeHige.Hide();

		InitViews();
	}

	public GachaSlimeHige RetrieveGachaSlimeHige()
	{
		return m_GachaSlimeHige;
	}

	public void SetMessage(string message)
	{
		// Null or empty text falls back to the localized default message.
		if (string.IsNullOrEmpty(message))
		{
			message = GameString.GetString(Message.Common_msg.GACHA_RETRY_SLIME_DEFAULT_MESSAGE);
		}

		textMessage.text = message;
	}

	public void StartAppear()
	{
		StartCoroutine(StartAppearImpl());

		foreach (var tween in slimeTweens)
		{
			tween.PlayTween("Show", null);
		}
	}

	void InitViews()
	{
		foreach (var tween in tweens)
		{
			tween.ResetTween();
		}

		foreach (var tween in slimeTweens)
		{
			tween.Init();
		}
	}

	void HideSlime()
	{
		foreach (var tween in slimeTweens)
		{
			tween.PlayTween("Hide", null);
		}
	}

	IEnumerator StartAppearImpl()
	{
		// The punch tweens stay hidden during the run-in, so they appear only after the slime has
		// arrived.
		foreach (var tween in tweens)
		{
			tween.ResetTween();
			tween.gameObject.SetActive(false);
		}

		yield return StartCoroutine(m_GachaSlimeHige.RunIn());

		foreach (var tween in tweens)
		{
			tween.gameObject.SetActive(true);
			tween.Play();
		}

		m_GachaSlimeHige.Idle();
	}

	void OnSlimeBalloonButtonPressed(EX2D_Button btn)
	{
		HideSlime();
	}
}
