/*
 * Confirms spending an item to switch an equipment piece to the other gender. Initialize stores
 * the equipment and owner, then sets the blink colors, message and icons toward the opposite
 * gender. LoadAPIData refreshes the cached item list from "/item/list". OnLoadedData enables
 * Change only when enough change items are owned. PressChange posts to "/equipment/gender", chains
 * cache updates for items, characters and equipment, and then routes back to the owner menu
 * through ChengeMenu.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu_GenderChangeDialog : EX2D_GUIController
{
	[SerializeField]
	private ListItemShinkaItem shinkaItem;

	[SerializeField]
	private ToggleImage currentGender;

	[SerializeField]
	private ToggleImage changedGender;

	[SerializeField]
	private Color maleColor;

	[SerializeField]
	private Color femaleColor;

	[AutoSet]
	[SerializeField]
	private TextBlinker blink;

	[AutoSet]
	[SerializeField]
	private TextMeshHelper description;

	[AutoSet]
	[SerializeField]
	private EX2D_Button buttonChange;

	[AutoSet]
	[SerializeField]
	private EX2D_Button buttonCancel;

	/// <summary>
	/// Set by Initialize and read by SetGenderIcon and PressChange, so Initialize must run before
	/// the dialog is used.
	/// </summary>
	private EquipmentModel equipment;

	private EX2D_GUIController ownerController;

	public void Initialize(EquipmentModel equipment, ItemModels items, EX2D_GUIController ownerController)
	{
		this.equipment = equipment;
		this.ownerController = ownerController;
		shinkaItem.SetNoItem();
		// Gender is compared as an int with GENDER.MALE. Any other value is treated as female and
		// targets male.
		if (equipment.gender == (int)GENDER.MALE)
		{
			// The faded copies use alpha 0.2. The current gender's faded and full pair is passed
			// first and the target's pair second.
			Color fadedMale = maleColor;
			fadedMale.a = 0.2f;
			Color fadedFemale = femaleColor;
			fadedFemale.a = 0.2f;
			blink.SetColors(fadedMale, maleColor, fadedFemale, femaleColor);
            description.text = string.Format(GameString.GetString(Message.Common_msg.CONFIRM_GENDER_CHANGE_FORMAT), equipment.name, GameString.GetString(Message.Common_msg.CHANGE_GENDER_FEMALE));
		}
		else
		{
			Color fadedMale = maleColor;
			fadedMale.a = 0.2f;
			Color fadedFemale = femaleColor;
			fadedFemale.a = 0.2f;
			blink.SetColors(fadedFemale, femaleColor, fadedMale, maleColor);
            description.text = string.Format(GameString.GetString(Message.Common_msg.CONFIRM_GENDER_CHANGE_FORMAT), equipment.name, GameString.GetString(Message.Common_msg.CHANGE_GENDER_MALE));
		}
		SetGenderIcon();
	}

	protected override void LoadAPIData()
	{
		m_ConnectCount++;
		Singleton<HTTPRequest2>.I.RequestAPI<ItemModels>("/item/list", delegate(ItemModels itemModels)
		{
			if (itemModels.IsError())
			{
				Dialog.ErrorDialog(itemModels, delegate(ErrorCode errorCode)
				{
					if (errorCode == ErrorCode.ERR_UNKNOWN)
					{
						ReturnTitle();
					}
				});
				m_LoadFailedCount++;
			}
			else
			{
				Singleton<LocalCacheManager>.I.Items.Update(itemModels);
				m_LoadSuccessCount++;
			}
		});
	}

	protected override void OnLoadedData()
	{
		buttonChange.SetOnPressedDelegate(PressChange);
		buttonCancel.SetOnPressedDelegate(PressCancel);
		ItemModel item = Singleton<LocalCacheManager>.I.EquipmentGenderChangeItem;
		ItemModels value = Singleton<LocalCacheManager>.I.Items.GetClone();
		// Looks up the owned stack by id in a clone of the cached items. If no stack is found, the
		// owned count is 0.
		ItemModel itemModel = value.items.Find((ItemModel x) => x.id == item.id);
		int itemCount = 0;
		if (itemModel != null)
		{
			itemCount = itemModel.count;
		}
		shinkaItem.SetItemInfo(item, itemCount, item.equipmentGenderChangeNum);
		shinkaItem.listItemEquipment.SetGrayScale(false);
		// Change is enabled only when owned ≥ required. For example, 2 owned with 3 needed grays
		// out and disables the button.
		if (itemCount >= item.equipmentGenderChangeNum)
		{
			buttonChange.SetGrayScale(false);
			buttonChange.Enable();
		}
		else
		{
			buttonChange.SetGrayScale(true);
			buttonChange.Disable();
		}
	}

	private void SetGenderIcon()
	{
		if (equipment.gender == (int)GENDER.MALE)
		{
			currentGender.SetIndex(0);
			changedGender.SetIndex(1);
		}
		else
		{
			currentGender.SetIndex(1);
			changedGender.SetIndex(0);
		}
	}

	private void PressChange(EX2D_Button button)
	{
		string API_PATH = "/equipment/gender";
		Singleton<GUIManager>.I.DispConnecting(true);
		// The token is generated for this API path and cleared only after a successful response.
		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{
				"token",
				Singleton<LoginManager>.I.GenerateCachedToken(API_PATH)
			},
			{
				"id",
				equipment.id.ToString()
			},
			{
				"itemId",
				Singleton<LocalCacheManager>.I.EquipmentGenderChangeItem.id.ToString()
			}
		};
		Singleton<HTTPRequest2>.I.RequestAPI<EquipmentGenderChangeModel>(API_PATH, parameters, delegate(EquipmentGenderChangeModel model)
		{
			if (model.IsError())
			{
				Dialog.ErrorDialog(model, delegate(ErrorCode errorCode)
				{
					if (errorCode == ErrorCode.ERR_UNKNOWN)
					{
						ReturnTitle();
					}
				});
			}
			else
			{
				Singleton<LoginManager>.I.ClearCachedToken(API_PATH);
				// Each step returns true after updating its cache. It returns false when
				// ReturnTitleWhenErrorOccured returns true for the loaded data.
				new ChainedAction<ItemModels>(Singleton<LocalCacheManager>.I.Items.get, delegate(ItemModels items)
				{
					if (!ReturnTitleWhenErrorOccured(items))
					{
						// The used item is replaced only if its id is already cached. An unknown
						// id leaves the item cache untouched.
						int index = items.items.FindIndex((ItemModel x) => x.id == model.usedItem.id);
						if (index >= 0)
						{
							items.items[index] = model.usedItem;
							Singleton<LocalCacheManager>.I.Items.Update(items);
						}
						return true;
					}
					return false;
				}).Next(Singleton<LocalCacheManager>.I.UserChara.get, delegate(CharaModels charas)
				{
					if (!ReturnTitleWhenErrorOccured(charas))
					{
						// Cached characters are replaced with the server's list only when that
						// list is non-empty.
						if (charas != null && model.characters.Count > 0)
						{
							Singleton<LocalCacheManager>.I.UserChara.Update(new CharaModels(model.characters));
						}
						return true;
					}
					return false;
				}).Next(Singleton<LocalCacheManager>.I.Equipments.get, delegate(EquipmentsModel equipments)
				{
					if (!ReturnTitleWhenErrorOccured(equipments))
					{
						if (equipments != null)
						{
							int equipmentIndex = equipments.equipments.FindIndex((EquipmentModel x) => x.id == equipment.id);
							if (equipmentIndex >= 0)
							{
								// Swaps in the returned equipment with equipCharaId set to -1. If
								// the id is not in the cache, nothing is written.
								equipments.equipments[equipmentIndex] = model.genderChangedEquipment;
								equipments.equipments[equipmentIndex].equipCharaId = -1;
								Singleton<LocalCacheManager>.I.Equipments.Update(equipments);
							}
						}
						// Hides the connecting indicator only here, after all three cache steps
						// have passed.
						Singleton<GUIManager>.I.DispConnecting(false);
						Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Get_Reward);
						Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.CHANGE_GENDER_COMPLETE), EX2D_DialogType.OK, delegate
						{
							ChengeMenu(model.genderChangedEquipment, Singleton<LocalCacheManager>.I.Equipments.GetClone());
						}, null);
						return true;
					}
					return false;
				});
			}
		});
	}

	private void PressCancel(EX2D_Button button)
	{
		OnEscape();
	}

	/// <summary>
	/// Closes this dialog, then refreshes according to the owner. From the equipment list, it
	/// reopens the detail menu on the changed model and updates the scroll view. Otherwise the
	/// detail menu gets "CloseProcess". A Menu_Equipment owner escapes the change list and notifies
	/// Menu_Equipment, and any other owner transitions to Menu_Equipment.
	/// </summary>
	private void ChengeMenu(EquipmentModel changedModel, EquipmentsModel equipmentsModel)
	{
		ClosePanel();
		if (ownerController is Menu_EquipmentList)
		{
			Menu_EquipmentDetail menu = GUIManager.GetMenu<Menu_EquipmentDetail>();
			menu.SetNextOpenAnimationSkip();
			menu.ClosePanel();
			GUIManager.GetMenu<Menu_EquipmentDetail>().SetEquipmentInfo(GUIManager.GetMenu<Menu_EquipmentList>(), changedModel);
			GUIManager.GetMenu<Menu_EquipmentDetail>().OpenPanel();
			GUIManager.GetMenu<Menu_EquipmentList>().UpdateScrollView(equipmentsModel);
		}
		else
		{
			GUIManager.GetMenu<Menu_EquipmentDetail>().SendMessage("CloseProcess", false);
			if (ownerController is Menu_Equipment)
			{
				GUIManager.GetMenu<Menu_EquipmentChangeList>().OnEscape();
				GUIManager.GetMenu<Menu_Equipment>().SendMessage("OnEquipmentChanged");
			}
			else
			{
				Singleton<GUIBgManager>.I.Transition(ownerController, GUIManager.GetMenu<Menu_Equipment>(), delegate
				{
				}, delegate
				{
				});
			}
		}
	}

	/// <summary>
	/// Closes only while the controller is enabled, so Cancel does nothing while it is disabled.
	/// </summary>
	public override void OnEscape()
	{
		if (ControllerEnabled)
		{
			ClosePanel();
		}
	}
}
