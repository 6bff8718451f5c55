/*
 * Copies size, slot margin and alignment set on this locator into the EquipmentElementSlotSelector
 * instance it creates. The copy happens before the base OnInstanceCreated runs.
 */
using UnityEngine;

public class EquipmentElementSlotSelectorPrefabLocator : PrefabLocator
{

	[SerializeField] EquipmentSlotIcon.Size m_Size;
	[SerializeField] float m_SlotMargin;
	[SerializeField] EquipmentElementSlotSelector.Alignment m_Alignment;
	

	protected override void OnInstanceCreated() {
		var instance = this.GetInstance<EquipmentElementSlotSelector>();
		instance.m_Size = m_Size;
		instance.m_SlotMargin = m_SlotMargin;
		instance.m_Alignment = m_Alignment;

		base.OnInstanceCreated();
	}
}
