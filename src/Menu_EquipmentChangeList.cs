using UnityEngine;
using System;

/// <summary>
/// The list of the player's equipment of one kind (weapon, head or body), opened from the
/// equipment screen to put another piece on a character. Choosing one sends the change and
/// raises EquipmentChanged.
/// </summary>
public class Menu_EquipmentChangeList : EX2D_GUIController
{
	[SerializeField]
	private Equip_ScrollView m_EquipScrollView;

	private EQUIPMENT_TYPE m_EquipmentType;
	private CharaModel m_Character;
	private EquipmentsModel m_EquipmentsModel;
	private CharaModels m_CharaModels;

	public bool IsInEquipmentTutorial { get; set; }

	public event Action EquipmentChanged;

	public EQUIPMENT_TYPE EquipmentType
	{
		get { return m_EquipmentType; }
	}

	public void SetSelectionInfo(EQUIPMENT_TYPE equipmentType, CharaModel character)
	{
		m_EquipmentType = equipmentType;
		m_Character = character;
	}

	protected override void LoadAPIData()
	{
		m_ConnectCount++;
		Singleton<LocalCacheManager>.I.Equipments.get(equipments => {
			Singleton<LocalCacheManager>.I.UserChara.get(charas => {
				m_EquipmentsModel = equipments;
				m_CharaModels = charas;
				m_LoadSuccessCount++;
			});
		});
	}

	/// <summary>
	/// Only pieces of the selected kind are listed; armour is further narrowed to the character's
	/// gender.
	/// </summary>
	protected override void OnLoadedData()
	{
		base.OnLoadedData();
		m_EquipScrollView.scrollView.Helper.Clear();
		GENDER_FILTER_TYPE gender = m_Character.IsMan() ? GENDER_FILTER_TYPE.MALE : GENDER_FILTER_TYPE.FEMALE;
		m_EquipScrollView.LoadEquip(m_EquipmentsModel.equipments, m_CharaModels, this, null,
			new OnButtonPressedDelegate(OnEquipmentSelected), (EQUIPMENT_FILTER_TYPE)(int)m_EquipmentType, gender);
		GUIManager.OpenFooter(this, CloseEquipmentChangeList);
	}

	public override void OnOpened()
	{
		base.OnOpened();
		if (UITutorialManager.I.Current == null) {
			UITutorialManager.I.CheckUserState(this);
		}
		UITutorialManager.I.OpenTutObjects(this);
	}

	private void OnEquipmentSelected(EX2D_Button button)
	{
		EquipmentModel equipment = button.GetComponent<ListItemEquipment>().equipment;
		ControllerEnabled = false;
		Singleton<GUIManager>.I.DispConnecting(true);
		Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/changeequipment",
			HTTP.MakePostParams2("charaId", m_Character.charaId.ToString(), "equipmentId", equipment.id.ToString(), "position", ((int)m_EquipmentType).ToString()),
			result => {
				Singleton<GUIManager>.I.DispConnecting(false);
				ControllerEnabled = true;
				if (result.IsError()) {
					Dialog.ErrorDialog(result);
					return;
				}
				Singleton<LocalCacheManager>.I.UserChara.Clear();
				Singleton<LocalCacheManager>.I.Equipments.Clear();
				if (EquipmentChanged != null)
					EquipmentChanged();
			});
	}

	public void CloseEquipmentChangeList()
	{
		IsInEquipmentTutorial = false;
		ClosePanel();
	}

	public override void OnEscape()
	{
		CloseEquipmentChangeList();
	}
}
