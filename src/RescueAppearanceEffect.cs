using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI effect played when a rescued player appears at the start of its turn; the player's
/// object is hidden while the effect plays and shown again when it finishes.
/// </summary>
public class RescueAppearanceEffect : IUIEventEffectBase
{
	readonly Player player;

	public RescueAppearanceEffect(Player player)
	{
		this.player = player;
	}

	public List<string> GetEffectAssetPaths()
	{
		return new List<string> { "Effects/UI_Eff/RescueAppearance" };
	}

	public UIEventMessenger.EventObserver[] RegisterAnimationEvent()
	{
		return new UIEventMessenger.EventObserver[0];
	}

	public void OnEffectPlaying()
	{
		if (player != null) player.gameObject.SetActive(false);
	}

	public void OnEffectObjectInstantiated(GameObject instance)
	{
	}

	public void OnEffectFinishing()
	{
		if (player != null) player.gameObject.SetActive(true);
	}
}
