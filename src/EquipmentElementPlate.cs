/*
 * Shows an equipment's element slots as a read-only plate. The slot and used-element lists go to
 * the selector, and touch is then turned off on the colliders it just created.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentElementPlate : MonoBehaviour {

	[SerializeField] PrefabLocator _equipmentElementSlotSelectorLocator;
	EquipmentElementSlotSelector equipmentElementSlotSelector { get { return _equipmentElementSlotSelectorLocator.GetInstance<EquipmentElementSlotSelector>();} }

	public void SetElements( List<ElementSlotShapeModel> slotList, List<ElementSlotModel> usedElementList ) {
		// AllowTouch acts only on colliders that already exist, so it must come after SetElements.
		equipmentElementSlotSelector.SetElements (slotList, usedElementList);
		equipmentElementSlotSelector.AllowTouch = false;
	}
}
