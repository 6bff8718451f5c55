/*
 * Shows one or several gacha equipment results in a detail window. Callers pass models through
 * SetEquipmentInfo before the panel loads. LoadAPIData clears old text, resets the window tween,
 * requests "/chara/list" and updates the inherited connect, success and failure counters.
 * OnLoadedData then builds the list view when more than one model is cached, and the single view
 * otherwise. The single view fills the caption, stat icons, description, first skill, level and
 * element slots, and switches layout and borders between weapon and non-weapon. In the list view,
 * tapping an item opens Menu_EquipmentDetail and turns off gacha camera control until that menu
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Menu_GachaEquipmentDetail : EX2D_GUIController
{
	[SerializeField]
	private PrefabLocator _equipmentDetailWindowCaptionLocator;

	[SerializeField]
	private PrefabLocator _parameterIconTextLocator;

	[SerializeField]
	private PrefabLocator _costIconTextLocator;

	[SerializeField]
	private PrefabLocator _levelIconTextLocator;

	[SerializeField]
	private PrefabLocator _elementSlotPlate;

	[SerializeField]
	private PrefabLocator _equipListItemContainer;

	[SerializeField]
	private TextMesh textDescription;

	[SerializeField]
	private TextMesh textSkillName;

	[SerializeField]
	private TextMesh textSkillDescription;

	[SerializeField]
	private ToggleTransformTweener windowTween;

	[SerializeField]
	private ToggleTransformTweener windowLocatorTweener;

	[SerializeField]
	private ToggleBorderSetting borderSetting;

	[SerializeField]
	private EX2D_Button buttonElementInfo;

	[SerializeField]
	private GameObject statusGroup;

	[SerializeField]
	private GameObject dialogGroup;

	/// <summary>
	/// Maps equipment type to the icon of its main stat. Awake fills it with weapon→ATK, head→HP
	/// and body→DEF, so ShowViews throws KeyNotFoundException for any other type.
	/// </summary>
	private Dictionary<EQUIPMENT_TYPE, StatusIconIndex> iconIndexDictionary;

	/// <summary>
	/// Models to display. One entry selects the single view and more than one selects the list view
	/// in OnLoadedData.
	/// </summary>
	private List<EquipmentModel> cachedEquipmentModelList = new List<EquipmentModel>();

	private CharaModels cachedCharaModels;

	private bool isClosing;

	private EquipmentDetailWindowCaption equipmentDetailWindowCaption
	{
		get
		{
			return _equipmentDetailWindowCaptionLocator.GetInstance<EquipmentDetailWindowCaption>();
		}
	}

	private EquipmentStatusIconText parameterIconText
	{
		get
		{
			return _parameterIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}

	private EquipmentStatusIconText costIconText
	{
		get
		{
			return _costIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}

	private EquipmentStatusIconText levelIconText
	{
		get
		{
			return _levelIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}

	private EquipmentElementPlate elementSlotPlate
	{
		get
		{
			return _elementSlotPlate.GetInstance<EquipmentElementPlate>();
		}
	}

	private EquipListItemContainer equipListItemContainer
	{
		get
		{
			return _equipListItemContainer.GetInstance<EquipListItemContainer>();
		}
	}

	/// <summary>
	/// First() throws InvalidOperationException on an empty list, so ShowViews and the element info
	/// button need at least one model set.
	/// </summary>
	private EquipmentModel cachedEquipmentModel
	{
		get
		{
			return cachedEquipmentModelList.First();
		}
	}

	/// <summary>
	/// Replaces any earlier models with this single one, so OnLoadedData takes the single view.
	/// </summary>
	public void SetEquipmentInfo(EquipmentModel equipmentModel)
	{
		cachedEquipmentModelList.Clear();
		cachedEquipmentModelList = new List<EquipmentModel>();
		cachedEquipmentModelList.Add(equipmentModel);
	}

	/// <summary>
	/// Copies the caller's list into a new one, so adding or removing entries later does not change
	/// what this panel shows.
	/// </summary>
	public void SetEquipmentInfo(List<EquipmentModel> equipmentModel)
	{
		cachedEquipmentModelList = new List<EquipmentModel>(equipmentModel);
	}

	public override void ClosePanel(string animation = "None")
	{
		windowTween.Init();
		base.ClosePanel(animation);
	}

	/// <summary>
	/// Builds the icon map and hooks the element info button once per object, before any load runs.
	/// </summary>
	private void Awake()
	{
		iconIndexDictionary = new Dictionary<EQUIPMENT_TYPE, StatusIconIndex>();
		iconIndexDictionary.Add(EQUIPMENT_TYPE.WEAPON, StatusIconIndex.ATK);
		iconIndexDictionary.Add(EQUIPMENT_TYPE.HEAD, StatusIconIndex.HP);
		iconIndexDictionary.Add(EQUIPMENT_TYPE.BODY, StatusIconIndex.DEF);
		buttonElementInfo.SetOnPressedDelegate(OnButtonElementInfo);
	}

	/// <summary>
	/// Runs at the start of every LoadAPIData, so a model without skills shows empty skill fields
	/// rather than text from an earlier model.
	/// </summary>
	private void Initialize()
	{
		textDescription.text = string.Empty;
		textSkillName.text = string.Empty;
		textSkillDescription.text = string.Empty;
		windowTween.Init();
		isClosing = false;
	}

	private void ShowViews()
	{
		// A model at level 5 of max 10 shows "5", and one at 10 of 10 shows "Max".
		bool canLevelUp = cachedEquipmentModel.level < cachedEquipmentModel.maxLevel;
		equipmentDetailWindowCaption.SetEquipmentInfo(cachedEquipmentModel, true);
		parameterIconText.SetEquipmentInfo(cachedEquipmentModel, iconIndexDictionary[cachedEquipmentModel.GetEquipmentType()]);
		costIconText.SetEquipmentInfo(cachedEquipmentModel, StatusIconIndex.COST);
		textDescription.text = textDescription.GetComponent<TextWordWrapper>().WrapText(GameString.DecodeString(cachedEquipmentModel.desc));
		// Only the first skill is shown. With none, the skill fields keep the empty text set by
		// Initialize.
		if (cachedEquipmentModel.skills.Count > 0)
		{
			textSkillName.text = cachedEquipmentModel.skills[0].name;
            textSkillDescription.text = textSkillDescription.GetComponent<TextWordWrapper>().WrapText(GameString.DecodeString(cachedEquipmentModel.skills[0].description));
		}
		levelIconText.SetIconIndex(StatusIconIndex.LEVEL);
		if (canLevelUp)
		{
			levelIconText.SetText(cachedEquipmentModel.level.ToString());
		}
		else
		{
			levelIconText.SetText("Max");
		}
		// Slot source order is usedList if it is non-empty, else defList if it is non-empty. If
		// both are empty, the plate still shows slotList with a null second list. With no slots at
		// all, the plate is hidden.
		List<ElementSlotModel> list = null;
		if (cachedEquipmentModel.slotList != null && cachedEquipmentModel.slotList.Count > 0)
		{
			if (cachedEquipmentModel.usedList != null && cachedEquipmentModel.usedList.Count > 0)
			{
				list = new List<ElementSlotModel>(cachedEquipmentModel.usedList);
			}
			if (list == null || list.Count == 0)
			{
				if (cachedEquipmentModel.defList != null && cachedEquipmentModel.defList.Count > 0)
				{
					list = new List<ElementSlotModel>(cachedEquipmentModel.defList);
				}
			}
			if (list == null || list.Count == 0)
			{
				if (cachedEquipmentModel.slotList == null || cachedEquipmentModel.slotList.Count == 0)
				{
					elementSlotPlate.gameObject.SetActive(false);
				}
				else
				{
					elementSlotPlate.gameObject.SetActive(true);
					elementSlotPlate.SetElements(cachedEquipmentModel.slotList, list);
				}
			}
			else
			{
				elementSlotPlate.gameObject.SetActive(true);
				elementSlotPlate.SetElements(cachedEquipmentModel.slotList, list);
			}
		}
		else
		{
			elementSlotPlate.gameObject.SetActive(false);
		}
		// Weapons get the weapon layout, weapon borders and the skill row. Every other type hides
		// the skill row's parent object.
		if (cachedEquipmentModel.GetEquipmentType() == EQUIPMENT_TYPE.WEAPON)
		{
			windowLocatorTweener.Init();
			windowLocatorTweener.Set("Weapon");
			borderSetting.SetBorder("WeaponBg");
			borderSetting.SetBorder("WeaponBgMask");
			borderSetting.SetBorder("WeaponFrame");
			textSkillName.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			windowLocatorTweener.Init();
			windowLocatorTweener.Set("NotWeapon");
			borderSetting.SetBorder("NotWeaponBg");
			borderSetting.SetBorder("NotWeaponBgMask");
			borderSetting.SetBorder("NotWeaponFrame");
			textSkillName.transform.parent.gameObject.SetActive(false);
		}
	}

	private void ShowViewsList()
	{
		// Both menus are looked up once and captured by the tap callback below.
		Menu_Gacha menu = GUIManager.GetMenu<Menu_Gacha>();
		Menu_EquipmentDetail detailMenu = GUIManager.GetMenu<Menu_EquipmentDetail>();
		equipListItemContainer.Initialize(this, cachedEquipmentModelList, delegate(EquipmentModel equip)
		{
			detailMenu.SetEquipmentInfo(this, equip);
			detailMenu.OpenPanel();
			GachaController gachaController = Singleton<GUIBgManager>.I.GetGachaController();
			// Resolves to null when no gacha controller exists, and the camera steps below are
			// then skipped.
			GachaCamera gacha_camera = ((!(gachaController != null)) ? null : gachaController.GetCachaCameraController().GetComponentInChildren<GachaCamera>());
			if (gacha_camera != null)
			{
				gacha_camera.enabled = false;
				gacha_camera.IsEnableControl = false;
			}
			// Replaces any earlier close callback, so only the latest tap's re-enable logic runs.
			detailMenu.OnCloseCallback = delegate
			{
				if (menu != null)
				{
					menu.enabled = true;
					menu.ControllerEnabled = true;
				}
				if (gacha_camera != null)
				{
					gacha_camera.enabled = true;
					gacha_camera.IsEnableControl = true;
				}
			};
		});
		// Re-enables the gacha menu as soon as the list is built.
		if (menu != null)
		{
			menu.enabled = true;
			menu.ControllerEnabled = true;
		}
		// The list view always uses the non-weapon layout and hides the skill row, whatever the
		// models' types.
		windowLocatorTweener.Init();
		windowLocatorTweener.Set("NotWeapon");
		borderSetting.SetBorder("NotWeaponBg");
		borderSetting.SetBorder("NotWeaponBgMask");
		borderSetting.SetBorder("NotWeaponFrame");
		textSkillName.transform.parent.gameObject.SetActive(false);
	}

	private void StartOpeningAnimation()
	{
		windowTween.PlayTween("Show");
	}

	/// <summary>
	/// Sets isClosing before the tween starts. A null callback is allowed and is simply skipped
	/// when the "Initial" tween finishes.
	/// </summary>
	private void StartClosingAnimation(Action onAnimationFinished)
	{
		isClosing = true;
		windowTween.PlayTween("Initial", delegate
		{
			if (onAnimationFinished != null)
			{
				onAnimationFinished();
			}
		});
	}

	private void OnButtonElementInfo(EX2D_Button btn)
	{
		Menu_ElementInfo menu = GUIManager.GetMenu<Menu_ElementInfo>();
		menu.SetElementsInfo(cachedEquipmentModel.Clone());
		menu.OpenPanel();
		// On close, re-enables only the gacha menu's controller.
		menu.OnCloseCallback = delegate
		{
			Menu_Gacha gachaMenu = GUIManager.GetMenu<Menu_Gacha>();
			if (gachaMenu != null)
			{
				gachaMenu.ControllerEnabled = true;
			}
		};
	}

	protected override void LoadAPIData()
	{
		Initialize();
		m_ConnectCount++;
		// On error, shows a dialog, counts a failure and returns to the title only for
		// ERR_UNKNOWN. On success, it counts the success and stores the characters.
		Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/list", delegate(CharaModels chara_models)
		{
			if (chara_models.IsError())
			{
				Dialog.ErrorDialog(chara_models, delegate(ErrorCode errorCode)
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
				m_LoadSuccessCount++;
				cachedCharaModels = chara_models;
			}
		});
	}

	/// <summary>
	/// With exactly one model this takes the single view. With zero models it also reaches
	/// ShowViews, which then throws through First.
	/// </summary>
	protected override void OnLoadedData()
	{
		if (cachedEquipmentModelList.Count > 1)
		{
			ShowViewsList();
		}
		else
		{
			ShowViews();
		}
	}

	/// <summary>
	/// Starts the "Show" window tween before the base open handling.
	/// </summary>
	public override void OnOpened()
	{
		StartOpeningAnimation();
		base.OnOpened();
	}

	public override void OnClosed()
	{
		base.OnClosed();
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
	}

	protected override bool OnTouchBegan(Vector3 inputPosition)
	{
		return base.OnTouchBegan(inputPosition);
	}

	/// <summary>
	/// Reports every move as handled without calling the base.
	/// </summary>
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 aDeltaPosition)
	{
		return true;
	}

	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		return base.OnTouchEnded(inputPosition);
	}

	/// <summary>
	/// Runs the base animation, then plays the same animation name on this object through
	/// EX2D_GUITransition.
	/// </summary>
	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(base.gameObject, animationName);
	}

	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(base.gameObject, animationName);
	}

	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		base.OnOrientationChanged(orientation);
	}
}
