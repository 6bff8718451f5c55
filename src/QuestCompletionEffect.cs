using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI effect played when the last wave of a quest is cleared, before the battle ends; it is
/// centred on the player who made the finishing shot.
/// </summary>
public class QuestCompletionEffect : IUIEventEffectBase
{
	readonly Player player;

	public QuestCompletionEffect(Player player)
	{
		this.player = player;
	}

	public List<string> GetEffectAssetPaths()
	{
		return new List<string> { "Effects/UI_Eff/QuestCompletion" };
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
		if (player != null) instance.name = "QuestCompletion(" + player.name + ")";
	}

	public void OnEffectFinishing()
	{
	}
}
