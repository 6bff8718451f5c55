/*
 * Wraps a pooled ListItemEquipment for a gacha result list and adds a "new" marker.
 * SetEquipmentData clears the wrapped item's old delegates before filling it, so a reused item
 * fires only the latest onPressed.
 */
using System;
using UnityEngine;

public class ListItemGachaEquipment : MonoBehaviour
{
	[SerializeField]
	private PrefabLocator _listItemEquipmentLocator;

	[SerializeField]
	exSprite IconNew;

	public void Appear(float delay)
	{
		Debug.Log("[ListItemGachaEquipment] " + gameObject.name + " Appear");
	}

	public void SetEquipmentData(EquipmentModel equipmentModel, bool isNew, Action<EquipmentModel> onPressed)
	{
		listItemEquipment.RemoveAllDelegate();
		listItemEquipment.SetEquipmentData(equipmentModel, true);
		listItemEquipment.DeactivateAllCaption();
		listItemEquipment.SetMaterial(null);
		listItemEquipment.ShowGender();
		listItemEquipment.SetOnPressedDelegate(onPressed);
		this.IconNew.gameObject.SetActive(isNew);
	}

	private ListItemEquipment listItemEquipment
	{
		get
		{
			return _listItemEquipmentLocator.GetInstance<ListItemEquipment>();
		}
	}
}
