using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The result screen's event area turn counter: shows the turns left before the battle, moves
/// to the zoom-in position and counts down to the turns left now.
/// </summary>
public class EventAreaPointUIEffect : IUIEventEffectBase
{
	private int previousTurn;
	private int currentTurn;
	private int maxTurn;
	private string dungeonName;
	private Transform zoomInPosition;
	private string path;

	public EventAreaPointUIEffect(int previousTurn, int currentTurn, int maxTurn, string dungeonName, Transform zoomInPosition, string path, int version)
	{
		this.previousTurn = previousTurn;
		this.currentTurn = currentTurn;
		this.maxTurn = maxTurn;
		this.dungeonName = dungeonName;
		this.zoomInPosition = zoomInPosition;
		this.path = path;
	}

	public List<string> GetEffectAssetPaths()
	{
		return new List<string> { path };
	}

	public UIEventMessenger.EventObserver[] RegisterAnimationEvent()
	{
		return new UIEventMessenger.EventObserver[0];
	}

	public void OnEffectPlaying()
	{
	}

	public void OnEffectObjectInstantiated(GameObject instance)
	{
		var ui = instance.GetComponentInChildren<EventAreaPointUI>();
		if (ui == null)
		{
			return;
		}
		if (zoomInPosition != null)
		{
			instance.transform.position = zoomInPosition.position;
		}
		ui.SetTexts(previousTurn, maxTurn, dungeonName);
		ui.CountDownTo(currentTurn, null);
	}

	public void OnEffectFinishing()
	{
	}
}
