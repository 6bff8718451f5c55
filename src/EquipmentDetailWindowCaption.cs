/*
 * Fills the caption of an item or equipment detail window. For equipment it shows the weapon-type
 * icon for weapons, or the equipment-type icon for other parts. It also shows the rarity and
 * material icons, the name, and the evolve table. SetItemInfo hides the type and material icons
 * and the evolve table. Both paths go through SetName, which scales long names.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentDetailWindowCaption : MonoBehaviour {
	[SerializeField] TextMesh textName;

	[SerializeField] PrefabLocator _iconEquipmentTypeLocator;
	IconEquipmentType iconEquipmentType { get { return _iconEquipmentTypeLocator.GetInstance<IconEquipmentType>(); } }

	[SerializeField] PrefabLocator _iconMaterialLocator;
	IconMaterial iconMaterial { get { return _iconMaterialLocator.GetInstance<IconMaterial>(); } }

	[SerializeField] PrefabLocator _iconWeaponTypeLocator;
	IconWeaponType iconWeaponType { get { return _iconWeaponTypeLocator.GetInstance<IconWeaponType>(); } }

	[SerializeField] PrefabLocator _rarityIconLocator;
	UIRarityIcon rarityIcon { get { return _rarityIconLocator.GetInstance<UIRarityIcon>(); } }

	[SerializeField]
	EquipmentDetailEvolveTable m_EvolveTable;
	/// <summary>
	/// The flag lets callers skip ShaderChanger.Change on the rarity icon; SetItemInfo always calls
	/// it.
	/// </summary>
	public void SetEquipmentInfo(EquipmentModel equipmentModel, bool isChangeRarityIconShader = true) {

		EQUIPMENT_TYPE equipmentType = equipmentModel.GetEquipmentType();
		if( equipmentType == EQUIPMENT_TYPE.WEAPON ) {
			iconEquipmentType.gameObject.SetActive(false);
			iconWeaponType.gameObject.SetActive(true);

			iconWeaponType.SetWeaponIconIndex(equipmentModel.ToWeaponModel().ToWeaponParameter().GetWeaponType());
		} else {
			iconEquipmentType.gameObject.SetActive(true);
			iconEquipmentType.SetEquipmentIconIndex(equipmentType);
			iconWeaponType.gameObject.SetActive(false);
		}

		rarityIcon.SetRarityIconIndex( equipmentModel.GetRarity() );
		if( isChangeRarityIconShader ) {
			rarityIcon.GetComponent<ShaderChanger>().Change();
		}

		iconMaterial.SetMaterialIcon( equipmentModel.material );

		SetName( equipmentModel.name );

		//評価テーブルに値をセット
		m_EvolveTable.gameObject.SetActive(true);
		int current = Mathf.Max(equipmentModel.GetCurrentEvolve(),1);// 0はレアリティが低い猫装備なので０始まりではないので、１をあてる
		var rarityList = new List<RARITY_TYPE>();
		// Without an evolution list, the table falls back to the item's own rarity plus the next
		// equipment's rarity if there is one. For example, an item with a next stage shows two
		// icons, and one without shows one.
		if( equipmentModel.evList != null && equipmentModel.evList.Count > 0 )
		{
			rarityList = equipmentModel.GetRarityList();
		}
		else
		{
			rarityList.Add((RARITY_TYPE)equipmentModel.rarity);
			if(equipmentModel.nextEquipment != null){
				rarityList.Add(((RARITY_TYPE)equipmentModel.nextEquipment.rarity));	
			}
		}
		
		m_EvolveTable.SetRarityTable(rarityList.ToArray(),current);	
	}

	public void SetItemInfo(ItemModel itemModel) {
		rarityIcon.SetRarityIconIndex(itemModel.GetRarity());
		rarityIcon.GetComponent<ShaderChanger>().Change();
		SetName( itemModel.name ) ;

		// All three category icons and the evolve table are hidden, so a window reused after
		// showing equipment does not keep them.
		iconEquipmentType.gameObject.SetActive(false);
		iconWeaponType.gameObject.SetActive(false);
		iconMaterial.gameObject.SetActive(false);

		m_EvolveTable.gameObject.SetActive(false);
	}

	private void SetName(string name) {
		// 名前
		textName.text = name;

		// 名前が13文字以上の場合は、縮小する
		if( name.Length >= 13 ) {
			textName.transform.localScale = Vector3.one.MergeX(0.9f);
		} else {
			// Names shorter than 13 characters reset the scale, so a short name shown after a long
			// one is not left shrunk.
			textName.transform.localScale = Vector3.one;
		}
	}
}
