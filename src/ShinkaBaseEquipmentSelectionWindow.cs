/*
 * Evolution panel showing a base equipment, a target (equipment or element) and a progression
 * arrow, with a halo that lights when evolution is possible. Init resets both icons to empty,
 * hides the halo and binds the detail button. The Set methods cache their models and refresh the
 * visuals, and those that affect readiness call CheckCanEvolve. The detail button opens the
 * equipment detail menu for the base icon's equipment, handing it the favorite callback built by
 * SetOnFavoriteBaseEquipment.
 */
using UnityEngine;
using System;

public class ShinkaBaseEquipmentSelectionWindow : MonoBehaviour
{
	[SerializeField] PrefabLocator baseListItemEquipmentLocator;
	[SerializeField] TextMesh textBaseEquipmentName;
	
	[SerializeField] PrefabLocator targetListItemEquipmentLocator;
	[SerializeField] TextMeshHelper textTargetEquipmentName;
	[SerializeField] TextMeshHelper textTargetEquipmentDescription;
	[SerializeField] exSprite spriteAvailableHalo;

	[SerializeField] PrefabLocator LevelIconTextLocator;

	[SerializeField] PrefabLocator progressionArrowLocator;

	[SerializeField] EX2D_Button buttonDetail;
	
	EX2D_GUIController ownerController;
	EquipmentModel cachedBaseEquipmentModel;
	EquipmentModel cachedTargetEquipmentModel;
	float cachedProgression;
	ElementModel cachedElementModel;
	
	Action<bool> OnSetFavoriteAction;

	public void Init()
	{
		ListItemEquipment baseEquipment = baseListItemEquipmentLocator.GetInstance<ListItemEquipment>();
		baseEquipment.DeactivateAllCaption();
		baseEquipment.SetCountText(string.Empty);
		baseEquipment.SetEmptyEquipment();
		
		ListItemEquipment targetEquipment = targetListItemEquipmentLocator.GetInstance<ListItemEquipment>();
		targetEquipment.DeactivateAllCaption();
		targetEquipment.SetCountText(string.Empty);
		targetEquipment.SetEmptyEquipment();
		// The target icon starts masked and with its button disabled;
		// SetOnBaseWindowSelectedDelegate re-enables its collider.
		targetEquipment.SetMaskUnderFrame(true);
		targetEquipment.ButtonEnable(false);

		if(LevelIconTextLocator != null)
		{
			LevelIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
		}

		spriteAvailableHalo.gameObject.SetActive(false);
		
		buttonDetail.SetOnPressedDelegate(OnButtonDetailPressed);
		
		// Until SetBaseEquipmentInfo runs, the detail menu would receive a null owner controller.
		ownerController = null;
	}
	
	public EquipmentModel GetBaseEquipmentInfo()
	{
		return cachedBaseEquipmentModel;
	}
	
	public EquipmentModel GetTargetEquipmentInfo()
	{
		return cachedTargetEquipmentModel;
	}
	
	public void SetBaseEquipmentInfo(EX2D_GUIController ownerController, EquipmentModel baseEquipment, Color colorLevelShort)
	{
		this.ownerController = ownerController;
		cachedBaseEquipmentModel = baseEquipment;

		ListItemEquipment equipment = baseListItemEquipmentLocator.GetInstance<ListItemEquipment>();
		equipment.SetEquipmentData(null, baseEquipment);
		equipment.SetNoText();
		equipment.SetCountText(string.Empty);
		equipment.EnableStatusText(true);
		// The status text shows the equipment's cost.
		equipment.SwitchText(EQUIPMENT_SORT_TYPE.COST);
		equipment.SetFavorite(baseEquipment.favoriteStatus);

		textBaseEquipmentName.text = baseEquipment.name;
		
		CheckCanEvolve();
	}
	
	public void SetTargetEquipmentInfo(EquipmentModel targetEquipment)
	{
		cachedTargetEquipmentModel = targetEquipment;

		ListItemEquipment equipment = targetListItemEquipmentLocator.GetInstance<ListItemEquipment>();
		equipment.SetEquipmentData(null, targetEquipment);
		equipment.SetNoText();
		equipment.SetCountText(string.Empty);
		equipment.EnableStatusText(true);
		equipment.SwitchText(EQUIPMENT_SORT_TYPE.COST);

		textTargetEquipmentName.text = targetEquipment.name;
		
		CheckCanEvolve();
	}
	
	/// <summary>
	/// The mask stays on unless canEvolve is passed as true. The name and description come from the
	/// element's first skill, or are blank when it has no skills.
	/// </summary>
	public void SetTargetElementInfo(ElementModel targetElement, bool canEvolve = false)
	{
		cachedElementModel = targetElement;

		ListItemEquipment equipment = targetListItemEquipmentLocator.GetInstance<ListItemEquipment>();
		equipment.SetElementData(targetElement, true);
		equipment.SetNoText();
		equipment.SetCountText(string.Empty);
		equipment.EnableStatusText(false);
		equipment.Mask.SetActive(!canEvolve);
		equipment.SetMaskUnderFrame(false);
		
		string name = string.Empty;
		string description = string.Empty;
		if(targetElement.skills != null && targetElement.skills.Count > 0)
		{
			name = GameString.DecodeString(targetElement.skills[0].name);
			description = GameString.DecodeString(targetElement.skills[0].description);
		}

		textTargetEquipmentName.text = name;
		textTargetEquipmentDescription.text = description;
	}
	
	/// <summary>
	/// Evolution counts as ready only at a progress of 1.0 or more, as CheckCanEvolve tests.
	/// </summary>
	public void SetProgression(float progress)
	{
		cachedProgression = progress;

		ShinkaProgressionArrow arrow = progressionArrowLocator.GetInstance<ShinkaProgressionArrow>();
		arrow.SetRatio(progress);

		CheckCanEvolve();
	}
	
	/// <summary>
	/// isBase picks which icon becomes tappable. Enabling the collider is what makes it respond,
	/// including the target icon that Init disabled.
	/// </summary>
	public void SetOnBaseWindowSelectedDelegate(EX2D_GUIController controller, Action onIconTapped, bool isBase = true)
	{
		PrefabLocator prefabLocator = isBase? baseListItemEquipmentLocator : targetListItemEquipmentLocator;
	
		EX2D_Button equipmentButton = prefabLocator.GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>();
		equipmentButton.CallBackClass = controller.gameObject;
		equipmentButton.SetOnPressedDelegate(
			delegate
			{
				onIconTapped();
			});
		equipmentButton.collider.enabled = true;
	}
	
	/// <summary>
	/// The wrapper always updates the base icon's favorite marker, even when onSetFavorite is null.
	/// It runs only once the detail menu invokes it.
	/// </summary>
	public void SetOnFavoriteBaseEquipment(Action<bool> onSetFavorite)
	{
		OnSetFavoriteAction = delegate(bool isFavorite)
		{
			ListItemEquipment equipment = baseListItemEquipmentLocator.GetInstance<ListItemEquipment>();
			equipment.SetFavorite(isFavorite);
			
			if(onSetFavorite != null)
			{
				onSetFavorite(isFavorite);
			}
		};
	}
	
	void OnButtonDetailPressed(EX2D_Button btn)
	{
		ListItemEquipment equipment = baseListItemEquipmentLocator.GetInstance<ListItemEquipment>();
		if (equipment != null && equipment.equipment != null)
		{
			Menu_EquipmentDetail menu = GUIManager.GetMenu<Menu_EquipmentDetail>();
			menu.SetEquipmentInfo(ownerController, equipment.equipment);
			menu.OpenPanel();
			// The callback is assigned after the panel opens, so the menu sees it only from that
			// point on.
			menu.OnSetFavorite = OnSetFavoriteAction;
		}
	}
	
	/// <summary>
	/// Without a base equipment, nothing changes. Otherwise the halo and arrow scroll both require
	/// progress of at least 1 and level equal to maxLevel. For example, progress 1.0 at level 50 of
	/// 50 turns them on, while level 49 of 50 turns them off.
	/// </summary>
	void CheckCanEvolve()
	{
		if (cachedBaseEquipmentModel == null)
		{
			return;
		}
		
		bool canEvolve = (cachedProgression >= 1.0f) && (cachedBaseEquipmentModel.level == cachedBaseEquipmentModel.maxLevel); 
		spriteAvailableHalo.gameObject.SetActive(canEvolve);
		ShinkaProgressionArrow arrow = progressionArrowLocator.GetInstance<ShinkaProgressionArrow>();
		arrow.Scroll(canEvolve);
	}
}
