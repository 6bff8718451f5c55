/*
 * Shows one daily-bonus reward. SetDailyBonusInfo resets the row, picks the visual for the reward
 * type, and writes the count and item name. Equipment, items, elements and consumables are drawn
 * through a ListItemEquipment instance. Other rewards use a UIPresentIcon, plus a coin or gem
 * sprite where the type calls for one. Every BoxCollider and EX2D_Button under the row is then
 * disabled, so the row is display-only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListItemDailyBonus : MonoBehaviour
{
	[SerializeField]
	private GameObject m_LoadingAnimation;

	private PresentModel m_rewardModel;

	private Action<EquipmentModel> m_OnPressEquipButton;

	public exSprite m_Texture;

	public TextMeshHelper m_TextCountValue;

	public exSprite m_Border;

	public exSprite m_Background;

	public exSpriteAnimClip m_BackgroundPattern;

	public exSpriteAnimClip m_BorderPattern;

	public IconWeaponType m_IconWeaponType;

	public TextMeshHelper m_TextItemName;

	public exSprite m_CoinIconTexture;

	[SerializeField]
	private PrefabLocator _presentIconLocator;

	[SerializeField]
	private PrefabLocator _listItemEquipmentLocator;

	public GameObject LoadingAnimation
	{
		get
		{
			return this.m_LoadingAnimation;
		}
	}

	/// <summary>
	/// Both properties fetch their instance from a PrefabLocator each time they are read.
	/// </summary>
	private UIPresentIcon presentIcon
	{
		get
		{
			return this._presentIconLocator.GetInstance<UIPresentIcon>();
		}
	}

	private ListItemEquipment listItemEquipment
	{
		get
		{
			return this._listItemEquipmentLocator.GetInstance<ListItemEquipment>();
		}
	}

	/// <summary>
	/// Hides the gem and coin sprites so that only the one SetupImage picks ends up visible.
	/// </summary>
	public void Init()
	{
		this.m_rewardModel = null;
		this.m_OnPressEquipButton = null;
		this.m_Texture.gameObject.SetActive(false);
		this.m_CoinIconTexture.gameObject.SetActive(false);
	}

	/// <summary>
	/// Colliders and buttons are disabled after the visuals are set up, and this also covers the
	/// equipment instance's own children.
	/// </summary>
	public void SetDailyBonusInfo(PresentModel model, Action<EquipmentModel> onPressedDelegate = null)
	{
		this.Init();
		this.m_rewardModel = model;
		this.SetupImage(model);
		this.SetCountText(model.GetItemCountText());
		this.SetItemName(model.GetItemName());
		BoxCollider[] colliders = base.gameObject.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			BoxCollider boxCollider = colliders[i];
			boxCollider.enabled = false;
		}
		EX2D_Button[] buttons = base.gameObject.GetComponentsInChildren<EX2D_Button>();
		for (int j = 0; j < buttons.Length; j++)
		{
			EX2D_Button button = buttons[j];
			button.enabled = false;
		}
	}

	private void OnPressedButton(EX2D_Button btn)
	{
		EquipmentModel equipmentModel = new EquipmentModel
		{
			equipmentId = 30174,
			name = "LoveアラカルトMode",
			material = 3,
			gender = 1,
			position = 1,
			model = "w_l_3065_03_1",
			modelVersion = 1,
			rapidity = 6,
			atk = 3272,
			cost = 40,
			level = 80,
			maxLevel = 80,
			rarity = 50,
			skills = new List<SkillModel>()
		};
		this.m_OnPressEquipButton(equipmentModel);
	}

	public void LoadImage(string modelName, int version)
	{
		this.m_LoadingAnimation.SetActive(true);
	}

	private void SetupImage(PresentModel presentModel)
	{
		RewardModel.TYPE rewardType = presentModel.GetRewardType();
		// These four types draw through the equipment view, and all other types draw through the
		// present icon.
		bool usesEquipmentView = rewardType == RewardModel.TYPE.EQUIP || rewardType == RewardModel.TYPE.ITEM || rewardType == RewardModel.TYPE.ELEMENT || rewardType == RewardModel.TYPE.CONSUMABLE;
		this.listItemEquipment.gameObject.SetActive(usesEquipmentView);
		this.presentIcon.gameObject.SetActive(!usesEquipmentView);
		// COIN and GEM only reveal their sprite. MATE sets the icon type. Any type not listed
		// leaves the present icon as it was.
		switch (rewardType)
		{
		case RewardModel.TYPE.COIN:
			this.m_CoinIconTexture.gameObject.SetActive(true);
			break;
		case RewardModel.TYPE.GEM:
			this.m_Texture.gameObject.SetActive(true);
			break;
		case RewardModel.TYPE.MATE:
			this.presentIcon.SetType(PresentIconType.MATE);
			break;
		case RewardModel.TYPE.EQUIP:
			this.listItemEquipment.SetEquipmentData(presentModel.GetEquipmentModel(), true);
			break;
		case RewardModel.TYPE.ITEM:
			this.listItemEquipment.SetItemData(presentModel.GetItemModel(), true);
			break;
		case RewardModel.TYPE.ELEMENT:
			this.listItemEquipment.SetElementData(presentModel.GetElementModel(), true);
			break;
		case RewardModel.TYPE.CONSUMABLE:
			this.listItemEquipment.SetConsumableData(presentModel.GetConsumableModel(), true);
			break;
		}
		// The equipment view's own text and count are cleared even when it is hidden, because the
		// row's own fields show the name and count.
		this.listItemEquipment.SetNoText();
		this.listItemEquipment.SetCountText(string.Empty);
		this.listItemEquipment.SetSynergy(false);
	}

	public void SetCountText(string itemNum)
	{
		// Prefixes the count with "x", so "3" becomes "x3".
		this.m_TextCountValue.SetText("x" + itemNum);
	}

	private void SetBorder(int rarity)
	{
		int frameIndex = Mathf.Max(0, rarity / 10);
		this.m_Background.SetSprite(this.m_BackgroundPattern.frameInfos[frameIndex].atlas, this.m_BackgroundPattern.frameInfos[frameIndex].index);
		this.m_Background.Commit();
	}

	private void SetBackground(int rarity)
	{
		int frameIndex = Mathf.Max(0, rarity / 10);
		this.m_Border.SetSprite(this.m_BorderPattern.frameInfos[frameIndex].atlas, this.m_BorderPattern.frameInfos[frameIndex].index);
		this.m_Border.Commit();
	}

	private void SetElementBorder()
	{
		int index = 8;
		this.m_Background.SetSprite(this.m_BackgroundPattern.frameInfos[index].atlas, this.m_BackgroundPattern.frameInfos[index].index);
		this.m_Background.Commit();
	}

	private void SetElementBackground()
	{
		int index = 7;
		this.m_Border.SetSprite(this.m_BorderPattern.frameInfos[index].atlas, this.m_BorderPattern.frameInfos[index].index);
		this.m_Border.Commit();
	}

	private void DrawOutLine(int rarity)
	{
		this.SetBorder(rarity);
		this.SetBackground(rarity);
	}

	private void SetWeaponType(int position)
	{
		if (position == (int)EQUIPMENT_TYPE.WEAPON)
		{
			this.m_IconWeaponType.gameObject.SetActive(true);
		}
		else
		{
			this.m_IconWeaponType.gameObject.SetActive(false);
		}
	}

	private void SetItemName(string itemName)
	{
		this.m_TextItemName.SetText(itemName);
	}

	/// <summary>
	/// Hides or shows the name and count together.
	/// </summary>
	public void SetActiveText(bool active)
	{
		this.m_TextItemName.gameObject.SetActive(active);
		this.m_TextCountValue.gameObject.SetActive(active);
	}

	/// <summary>
	/// Moves the count text to a fixed local position of (34, 30, -11).
	/// </summary>
	public void SetNextItemPos()
	{
		this.m_TextCountValue.transform.localPosition = new Vector3(34f, 30f, -11f);
	}
}
