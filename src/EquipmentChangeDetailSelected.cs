/*
 * Shows the equipment currently selected on the equipment change screen: its name, icon, cost and
 * one main stat, plus a detail button that opens Menu_EquipmentDetail. Init resets everything to
 * empty. SetEquipmentInfo fills it in and stores the owner controller and transition callback that
 * the detail button later passes on. The favorite callback set through SetOnFavorite is attached
 * to the detail menu each time that menu is opened.
 */
using System;
using UnityEngine;

public class EquipmentChangeDetailSelected : MonoBehaviour {

	[SerializeField]
	private TextMesh textSelectedEquipmentName;

	[SerializeField]
	private PrefabLocator _selectedListItemEquipmentLocator;

	ListItemEquipment selectedListItemEquipment {
		get{ return _selectedListItemEquipmentLocator.GetInstance<ListItemEquipment>(); }
	}

	[SerializeField]
	private PrefabLocator _selectedCostIconTextLocator;

	EquipmentStatusIconText selectedcostIconText {
		get{ return _selectedCostIconTextLocator.GetInstance<EquipmentStatusIconText>(); }
	}

	[SerializeField]
	private PrefabLocator _selectedParameterIconTextLocator;

	EquipmentStatusIconText selectedParameterIconText {
		get{ return _selectedParameterIconTextLocator.GetInstance<EquipmentStatusIconText>(); }
	}
		
	[SerializeField]
	private EX2D_Button				buttonDetail;

	/// <summary>
	/// Clears the display, hides both stat icons, wires up the detail button but leaves it disabled
	/// and greyed, and forgets the owner controller.
	/// </summary>
	public void Init() {
		textSelectedEquipmentName.text = string.Empty;
		selectedListItemEquipment.Reset();
		selectedListItemEquipment.SetCountText(string.Empty);
		selectedListItemEquipment.SetSynergy(false);
		selectedListItemEquipment.SetEmptyEquipment();
		selectedcostIconText.gameObject.SetActive(false);
		selectedParameterIconText.gameObject.SetActive(false);

		this.buttonDetail.SetOnPressedDelegate (OnButtonDetailPressed);
		this.buttonDetail.ButtonEnable = false;
		this.buttonDetail.SetGrayScale (true);
		this.ownerController = null;
	}

	private EX2D_GUIController ownerController;
	private Action onTransitionToOtherMenu;

	/// <summary>
	/// Sets the equipment info.
	/// </summary>
	/// <param name="ownerController">Owner controller.</param>
	/// <param name="selectedEquipment">Selected equipment.</param>
	/// <param name="onTransitionToOtherMenu">On transition to other menu.</param>
	public void SetEquipmentInfo (EX2D_GUIController ownerController, EquipmentModel selectedEquipment, Action onTransitionToOtherMenu)  {
		this.ownerController = ownerController;
		this.onTransitionToOtherMenu = onTransitionToOtherMenu;

		// A null selection blanks the display and disables the detail button. The owner and
		// callback have already been stored above.
		if(selectedEquipment == null) {
			textSelectedEquipmentName.text = string.Empty;
			selectedListItemEquipment.DeactivateAllCaption();
			selectedListItemEquipment.SetEmptyEquipment();
			selectedcostIconText.gameObject.SetActive(false);
			selectedParameterIconText.gameObject.SetActive(false);
			this.buttonDetail.ButtonEnable = false;
			return;
		}

		// A plain (empty) equipment still fills the icon and stats, but gets no name and a
		// disabled, greyed detail button.
		bool iconPressEnabled = (selectedEquipment != null && selectedEquipment.IsPlain() == false) ? true : false;
		this.buttonDetail.ButtonEnable = iconPressEnabled;
		this.buttonDetail.SetGrayScale (!iconPressEnabled);
		
		if(selectedEquipment.IsPlain ()) {
			textSelectedEquipmentName.text = string.Empty;
		} else {
			textSelectedEquipmentName.text = selectedEquipment.name;
		}
		selectedListItemEquipment.SetEquipmentData(selectedEquipment);

		// cost
		selectedcostIconText.gameObject.SetActive(true);
		selectedcostIconText.SetIconIndex(StatusIconIndex.COST);
		selectedcostIconText.SetText(selectedEquipment.cost.ToString());
		
		// parameter
		selectedParameterIconText.gameObject.SetActive(true);
		// The stat depends on the slot: attack for weapons, HP for heads and defense for bodies.
		// Any other type keeps whatever icon and text were set before.
		switch(selectedEquipment.GetEquipmentType()) {
		case EQUIPMENT_TYPE.WEAPON:
			selectedParameterIconText.SetIconIndex(StatusIconIndex.ATK);
			selectedParameterIconText.SetText(selectedEquipment.atk.ToString());
			break;
		case EQUIPMENT_TYPE.HEAD:
			selectedParameterIconText.SetIconIndex(StatusIconIndex.HP);
			selectedParameterIconText.SetText(selectedEquipment.hp.ToString());
			break;
		case EQUIPMENT_TYPE.BODY:
			selectedParameterIconText.SetIconIndex(StatusIconIndex.DEF);
			selectedParameterIconText.SetText(selectedEquipment.def.ToString());
			break;
		}
		// Awakened equipment also gets a "+" text with the bonus from awakening, and the two texts
		// swap through an animation.
		if(selectedEquipment.awake > 0) {
			selectedParameterIconText.SetText("+" + selectedEquipment.addedParamByAwake, true);
			selectedParameterIconText.StartSwapAnimation();
		} else {
			selectedParameterIconText.StopSwapAnimation();
		}
	}

	/// <summary>
	/// Does nothing when no equipment is shown or it is plain. Otherwise it opens the detail menu
	/// with the stored owner and transition callback.
	/// </summary>
	void OnButtonDetailPressed (EX2D_Button btn) {
		if(this.selectedListItemEquipment == null || this.selectedListItemEquipment.equipment == null) {
			return;
		}
		if(this.selectedListItemEquipment.equipment.IsPlain()) {
			return;
		}
		Menu_EquipmentDetail menu = GUIManager.GetMenu<Menu_EquipmentDetail>(false);
		menu.SetEquipmentInfo (ownerController, selectedListItemEquipment.equipment, true, true, true, onTransitionToOtherMenu);
		menu.OpenPanel("None", true);

		// The favorite handler is assigned after the panel opens and stays null if SetOnFavorite
		// was never called.
		menu.OnSetFavorite = this.OnSetFavoriteAction;
	}

	private Action<bool> OnSetFavoriteAction;
	public void SetOnFavorite(Action<bool> onSetFavorite) {
		this.OnSetFavoriteAction = onSetFavorite;
	}
}
