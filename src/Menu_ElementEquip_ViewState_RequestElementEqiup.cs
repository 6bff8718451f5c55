/*
 * Disables the controller while the element equip request runs; its callback turns the controller
 * back on, returns to element change and reshows the element views before refreshing the selected
 * item.
 */
using UnityEngine;

public class Menu_ElementEquip_ViewState_RequestElementEqiup : Menu_ElementEquip.ViewState
{
	override public void OnOpened()
	{
		_owner.ControllerEnabled = false;
		
		// request equip equipment api
		_owner.RequestElementEquipAPI(delegate() {
			
			_owner.ControllerEnabled = true;
			
			ChangeState<Menu_ElementEquip_ViewState_ElementChange>();
			
			_owner.EnableEquipmentElementScrollView(true);
			
			// show element slot view
			_owner.EnableElementSlotView(true);
			
			// Select slot
			_owner.SelectSlot(true);
			
			_owner.UpdateSelectedEquipItem();
		});
	}
	override public void OnClosed()
	{
	}
}
