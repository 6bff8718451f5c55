using UnityEngine;
using System;
using System.Linq;

public class AllSlingUpperUI : MonoBehaviour
{
	public AllSlingTimeBar TimeBar;
	public TextMesh Text;
	public GameObject HandshakeGem;
	
	private Camera _guiCamera;
	
	public void SetRemainingTime(TimeSpan time, TimeSpan maxTime)
	{
		// Negative time is clamped, so the text and bar never go below zero.
		if (time < TimeSpan.Zero) {
			time = TimeSpan.Zero;
		}
		var sec = Mathf.FloorToInt((float)time.TotalSeconds);
		// Both parts are floored, not rounded. For example, 5.25 s shows as 05"250.
		var mSec = Mathf.FloorToInt(((float)time.TotalSeconds - Mathf.Floor((float)time.TotalSeconds)) * 1000);
		Text.text = string.Format("{0:D2}\"{1:D3}", sec, mSec);
		// Fraction of maxTime left, for example 15 s of 60 s gives 0.25.
		TimeBar.NormalizedLength = (float)(time.TotalSeconds / maxTime.TotalSeconds);
	}
	
	public void Show()
	{
		// Includes this object itself, and only children that are active.
		var targets = UnityUtils.GameObjects(GetComponentsInChildren<Transform>()).ToArray();
		foreach(var emissionFader in UnityUtils.Components<GUIEmissionFader>(targets)) {
			emissionFader.Emission = 0f;
		}
		foreach (var colorFader in UnityUtils.Components<GUIColorFader>(targets)) {
			colorFader.Color = Color.white;
		}
	}
	
	public void Hide()
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}
		var targets = UnityUtils.GameObjects(GetComponentsInChildren<Transform>()).ToArray();
		foreach (var fader in UnityUtils.Components<GUIEmissionFader>(targets)) {
			fader.Fade(0f, 1f, .2f, 0f, iTween.EaseType.linear);
		}
		UnityUtils.InvokeAfterSeconds(this, .2f, () =>
		{
			foreach (var fader in UnityUtils.Components<GUIColorFader>(targets)) {
				// HandshakeGem fades over 0.2 s and the rest over 0.1 s. Deactivation waits 0.2 s,
				// the length of the longest fade.
				if (fader.name == "HandshakeGem") {
					fader.Fade(Color.white, new Color(1f,1f,1f,0f), .2f, iTween.EaseType.linear);
				} else {
					fader.Fade(Color.white, new Color(1f,1f,1f,0f), .1f, iTween.EaseType.linear);
				}
			}
			UnityUtils.InvokeAfterSeconds(this, .2f, () =>
			{
				gameObject.SetActive(false);
			});
		});
	}
	
	void Awake()
	{
		_guiCamera = UnityUtils.FindGameObject("GUI", true).camera;
	}
	
	void Update()
	{
		// Uses the same portrait and landscape split as the lower UI.
		if (_guiCamera.aspect <= 1f) {
			transform.localScale = Vector3.one * 0.7f;
			HandshakeGem.GetComponent<GUIAnchor>().Side = AnchorSide.Top;
			HandshakeGem.GetComponent<GUIAnchor>().PixelOffset = new Vector3(-100f, 100f, 0f);
		} else {
			transform.localScale = Vector3.one * 0.5f;
			HandshakeGem.GetComponent<GUIAnchor>().Side = AnchorSide.TopLeft;
			HandshakeGem.GetComponent<GUIAnchor>().PixelOffset = new Vector3(40f, 80f, 0f);
		}
	}
}
