/*
 * Small progress popup that the ResourceManager singleton drives through the receiver interface
 * while the popup is enabled. OnEnable resets the gauge and texts and registers with the singleton
 * if it exists, and OnDisable and OnDestroy unregister. Each file progress report shows the popup
 * and stamps the time. Update hides the popup once no report has arrived for a quarter second.
 */
using System;
using UnityEngine;

public class DownloadContentsSmallDialog : MonoBehaviour, IDownloadingEventReceiver
{
	[SerializeField]
	private ToggleColorTweener m_toggleColorTweener;

	[SerializeField]
	private GaugeController m_GaugeController;

	[SerializeField]
	private TextMesh m_PercentText;

	[SerializeField]
	private TextMesh m_FileNumText;

	[SerializeField]
	private GameObject m_CaptionText;

	private DateTime lastUpdated;

	private bool isTweening;

	private void Update()
	{
		// Before any report, lastUpdated holds its default minimum value, so this hides the popup
		// at once. After that, setting it to MaxValue makes the difference negative, so Hide plays
		// only once per silence.
		if (DateTime.Now - this.lastUpdated > TimeSpan.FromSeconds(0.25))
		{
			this.PlayTween("Hide");
			this.lastUpdated = DateTime.MaxValue;
		}
	}

	public void OnFileProgressUpdated(float progression)
	{
		this.PlayTween("Show");
		this.m_GaugeController.SetValue(progression, 0f, null);
		// The percent is truncated, not rounded: 0.999 shows 99%.
		this.m_PercentText.text = ((int)(progression * 100f)).ToString() + "%";
		this.m_CaptionText.SetActive(true);
		this.lastUpdated = DateTime.Now;
	}

	public void OnLoadProgressUpdated(int progression, int maxNum)
	{
		this.m_FileNumText.text = string.Concat(new object[]
		{
			progression,
			"/",
			maxNum
		});
	}

	private void OnEnable()
	{
		this.m_toggleColorTweener.Init();
		this.m_GaugeController.SetValue(0f, 0f, null);
		this.m_PercentText.text = string.Empty;
		this.m_FileNumText.text = string.Empty;
		this.m_CaptionText.SetActive(false);
		this.DoResourceManager(delegate(ResourceManager r)
		{
			r.RegisterReceiver(this);
		});
	}

	private void OnDisable()
	{
		this.DoResourceManager(delegate(ResourceManager r)
		{
			r.UnregisterReceiver(this);
		});
	}

	private void OnDestroy()
	{
		this.DoResourceManager(delegate(ResourceManager r)
		{
			r.UnregisterReceiver(this);
		});
	}

	private void DoResourceManager(Action<ResourceManager> proc)
	{
		if (Singleton<ResourceManager>.I != null)
		{
			proc(Singleton<ResourceManager>.I);
		}
	}

	private void PlayTween(string tweenName)
	{
		this.m_toggleColorTweener.PlayTween(tweenName, null);
	}
}
