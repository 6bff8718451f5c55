/*
 * Fills one row of a present list: the description, a wrapped message, the elapsed time text, a
 * reward image, and a receive button that hands the row's PresentModel back to the caller.
 * SetPresentInfo drives the whole row and calls SetupImage. SetupImage shows one of two
 * prefab-located views, an equipment-style list item or a plain present icon, depending on the
 * reward type.
 */
using System;
using UnityEngine;

public class ListItemPresent : MonoBehaviour
{
	[SerializeField]
	private PrefabLocator _listItemEquipmentLocator;

	[SerializeField]
	private PrefabLocator _presentIconLocator;

	[SerializeField]
	private TextMesh textPresentDescription;

	[SerializeField]
	[AutoSet]
	private TextMesh textMessage;

	[SerializeField]
	private TextMesh textRecievedTime;

	[SerializeField]
	private EX2D_Button buttonReceive;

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

	public void SetPresentInfo(PresentModel presentModel, Action<PresentModel> onButtonRecievePressed)
	{
		// Both texts go through GameString.DecodeString before display. The message is then
		// wrapped by the TextWordWrapper on the same object, so that component must exist there.
		textPresentDescription.text = GameString.DecodeString(presentModel.GetItemDescriptionText());
		TextWordWrapper wordWrapper = textMessage.GetComponent<TextWordWrapper>();
		textMessage.text = wordWrapper.WrapText(GameString.DecodeString(presentModel.GetMessagetext()));
		textRecievedTime.text = presentModel.GetElapsedTimeText();
		SetupImage(presentModel);
		// Each call replaces the button's delegate, so a reused row reports only its latest model.
		// The callback may be null and is checked when the button is pressed.
		buttonReceive.SetOnPressedDelegate(delegate
		{
			if (onButtonRecievePressed != null)
			{
				onButtonRecievePressed(presentModel);
			}
		});
	}

	private void SetupImage(PresentModel presentModel)
	{
		RewardModel.TYPE rewardType = presentModel.GetRewardType();
		bool usesEquipmentView = rewardType == RewardModel.TYPE.EQUIP || rewardType == RewardModel.TYPE.ITEM || rewardType == RewardModel.TYPE.ELEMENT || rewardType == RewardModel.TYPE.CONSUMABLE;
		// EQUIP, ITEM, ELEMENT and CONSUMABLE use the equipment item and every other type uses the
		// icon. A type outside the switch shows the icon without setting its type.
		listItemEquipment.gameObject.SetActive(usesEquipmentView);
		presentIcon.gameObject.SetActive(!usesEquipmentView);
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
			listItemEquipment.SetEquipmentData(presentModel.GetEquipmentModel(), true);
			break;
		case RewardModel.TYPE.ITEM:
			listItemEquipment.SetItemData(presentModel.GetItemModel(), true);
			break;
		case RewardModel.TYPE.ELEMENT:
			listItemEquipment.SetElementData(presentModel.GetElementModel(), true);
			break;
		case RewardModel.TYPE.CONSUMABLE:
			listItemEquipment.SetConsumableData(presentModel.GetConsumableModel(), true);
			break;
		}
		// These resets run for every reward type, even while the equipment view is hidden, so
		// after each setup it shows no number, count or synergy.
		listItemEquipment.SetNoText();
		listItemEquipment.SetCountText(string.Empty);
		listItemEquipment.SetSynergy(false);
	}
}
