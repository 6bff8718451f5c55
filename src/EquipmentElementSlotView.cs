/*
 * Shows the base equipment for element-slot editing: a list-item icon with its favorite mark, the
 * name and level, and an optional selected-element label. Slot setup and selection go to
 * ElementSlotView. SetEquipmentInfo fills the equipment side, clears the element name, and then
 * calls the base method with the slot callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentElementSlotView : ElementSlotView
{
	[SerializeField] PrefabLocator baseListItemEquipmentLocator;
	[SerializeField] PrefabLocator baseEquipmentLevelIconTextLocator;
	[SerializeField] TextMesh textBaseEquipmentName;

	[SerializeField] GameObject selectedElementNamePart;
	[SerializeField] TextMesh textSelectedElementName;

	[SerializeField]
	GameObject m_FavoriteMark;


	public override void SetEquipmentInfo(EquipmentModel baseModel, System.Action<int> onSlotSelected = null) {

		SetupListItemEquipment(baseListItemEquipmentLocator, baseModel, true);
		textBaseEquipmentName.text = baseModel.name;

		// status
		EquipmentStatusIconText levelIcon = baseEquipmentLevelIconTextLocator.GetInstance<EquipmentStatusIconText>();
		levelIcon.SetEquipmentInfo(baseModel, StatusIconIndex.LEVEL);

		SetElementName(string.Empty);

		base.SetEquipmentInfo(baseModel, onSlotSelected);
	}

	// インデックスで指定
	public override void SelectAt(List<int> indexes)
	{
		base.SelectAt(indexes);
	}

	public void SetAtraction(bool isStart, List<ElementSlotModel> usedList = null)
	{
		base.SetAtraction(isStart, usedList);
	}


	/// <summary>
	/// A null or empty name hides the whole label part instead of showing blank text.
	/// </summary>
	public void SetElementName(string name){
		if(!string.IsNullOrEmpty(name)){
			selectedElementNamePart.gameObject.SetActive(true);
			textSelectedElementName.text = name;
		}else{
			selectedElementNamePart.gameObject.SetActive(false);
		}
	}
	
	
	public void SetFavorite( bool active ) {
		if (m_FavoriteMark != null ) {
			m_FavoriteMark.SetActive( active );
		}
	}

	/// <summary>
	/// The list item is shown as a display only: text off and button disabled. A disabled item gets
	/// the under-frame mask. The favorite mark appears only when favoriteStatus is exactly 1.
	/// </summary>
	private void SetupListItemEquipment(PrefabLocator listItemEquipmentLocator, EquipmentModel equipmentModel, bool enable)
	{
		var listItemEquipment = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
		
		// テクスチャのキャッシュを行うようにする
		listItemEquipment.UseTextureCache = true;
		
		listItemEquipment.SetNoText();
		listItemEquipment.SetEquipmentData(null, equipmentModel, null);
		listItemEquipment.ButtonEnable(false);
		listItemEquipment.SetMaskUnderFrame(!enable);
		// お気に入りマークを表示する
		SetFavorite (equipmentModel.favoriteStatus == 1);
	}

	public ListItemEquipment baseListItemEquipment
	{
		get
		{
			return baseListItemEquipmentLocator.GetInstance<ListItemEquipment>();
		}
	}
}
