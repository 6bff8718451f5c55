/*
 * Shows the completion reward for a set of sub-quests, tinted grey once every sub-quest is
 * complete. SetData works out completion and passes the reward to SetupImage. SetupImage picks one
 * of two widgets by reward type, shows it, hides the other and fills in the shown one. Both
 * widgets are fetched through their locators on each access.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubQuestCompRewardsUS : MonoBehaviour
{
	[SerializeField]
	private PrefabLocator _listItemEquipmentLocator;

	[SerializeField]
	private PrefabLocator _presentIconLocator;

	public void SetData(List<SubQuestModel> sub, PresentModel compReward)
	{
		// A null reward returns at once, so the widgets keep whatever they last showed.
		if (compReward == null)
		{
			return;
		}
		// Starts true, so an empty sub-quest list counts as complete and gets the grey tint.
		bool isComplete = true;
		foreach (SubQuestModel currentSubQuestData in sub)
		{
			if (!currentSubQuestData.IsComplete)
			{
				isComplete = false;
				break;
			}
		}
		SetupImage(compReward, isComplete);
	}

	private Color GetGreyOutColor()
	{
		float grey = 0.149019614f;
		return new Color(grey, grey, grey, 1f);
	}

	private void SetupImage(PresentModel presentModel, bool bIsComplete = false)
	{
		RewardModel.TYPE rewardType = presentModel.GetRewardType();
		bool useListItemEquipment = UseListItemEquipment(rewardType);
		ToggleIcon(useListItemEquipment);
		Color initColor = ((!bIsComplete) ? Color.white : GetGreyOutColor());
		// The icon's tint is set even when the list item will be the widget shown.
		presentIcon.m_InitColor = initColor;
		// A reward type matching none of these cases leaves the present icon active with no type
		// set.
		switch (rewardType)
		{
		case RewardModel.TYPE.COIN:
			presentIcon.SetType(PresentIconType.COIN);
			break;
		case RewardModel.TYPE.GEM:
			presentIcon.SetType(PresentIconType.GEM);
			break;
		case RewardModel.TYPE.MATE:
			presentIcon.SetType(PresentIconType.MATE);
			break;
		case RewardModel.TYPE.EQUIP:
			listItemEquipment.SetEquipmentData(presentModel.GetEquipmentModel(), false);
			break;
		case RewardModel.TYPE.ITEM:
			listItemEquipment.SetItemData(presentModel.GetItemModel(), false);
			break;
		case RewardModel.TYPE.ELEMENT:
			listItemEquipment.SetElementData(presentModel.GetElementModel(), false);
			break;
		case RewardModel.TYPE.CONSUMABLE:
			listItemEquipment.SetConsumableData(presentModel.GetConsumableModel(), false);
			break;
		}
		// These calls run for every reward type, including when this widget is hidden.
		listItemEquipment.m_InitColor = initColor;
		listItemEquipment.SetNoText();
		listItemEquipment.SetCountText(string.Empty);
		listItemEquipment.SetSynergy(false);
	}

	private bool UseListItemEquipment(RewardModel.TYPE rewardType)
	{
		// Must match the switch cases in SetupImage that fill the list item rather than the icon.
		return rewardType == RewardModel.TYPE.EQUIP || rewardType == RewardModel.TYPE.ITEM || rewardType == RewardModel.TYPE.ELEMENT || rewardType == RewardModel.TYPE.CONSUMABLE;
	}

	private void ToggleIcon(bool useListItemEquipment)
	{
		listItemEquipment.gameObject.SetActive(useListItemEquipment);
		presentIcon.gameObject.SetActive(!useListItemEquipment);
	}

	private ListItemEquipment listItemEquipment
	{
		get
		{
			return _listItemEquipmentLocator.GetInstance<ListItemEquipment>();
		}
	}

	private UIPresentIcon presentIcon
	{
		get
		{
			return _presentIconLocator.GetInstance<UIPresentIcon>();
		}
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}
}
