/*
 * Handles the first step of the element equip menu, where a base equipment is picked from a
 * scrolling list. On open it hides the cursor and advice window, clears the selected slot and
 * decides whether the equipment scroll view is opened afresh. Picking an equipment moves to the
 * element change state and switches on the element slot and element list views. Touch input is
 * passed straight to the equipment scroll view.
 */
using UnityEngine;

public class Menu_ElementEquip_ViewState_EquipmentSelection : Menu_ElementEquip.ViewState
{
	override public void OnOpened()
	{
		_owner.EnableAllViews(false);
		
		// Example: coming back from element change after the equipment selection or request state
		// gives false for both flags, so the scroll view is opened afresh only if
		// fromCharacterSelection holds.
		bool isFirstStateToEquipmentSelection = (_owner.PrevState == null) ||
			(_owner.PrevState != null && _owner.PrevState.GetType() != typeof(Menu_ElementEquip_ViewState_ElementChange));
		bool isFirstStateToEquipmentSelection2 = (_owner.PrevState2 == null) ||
			(_owner.PrevState2 != null &&
				(_owner.PrevState2.GetType() != typeof(Menu_ElementEquip_ViewState_EquipmentSelection)) &&
				(_owner.PrevState2.GetType() != typeof(Menu_ElementEquip_ViewState_RequestElementEqiup)));
		// An initial equipment with a positive id is counted once and then cleared, so later
		// openings do not treat it as coming from character selection.
		bool fromCharacterSelection = _owner.InitialEquipmentModel != null && _owner.InitialEquipmentModel.id > 0;
		if (fromCharacterSelection)
		{
			// Initialize after from Character Selection
			_owner.InitialEquipmentModel = null;
		}

		_owner.EnableSlotEquipmentScrollView(true, 
			isFirstStateToEquipmentSelection || isFirstStateToEquipmentSelection2 || fromCharacterSelection);
		
		_owner.ResetSelectedSlot();
		
		// Hide cursor
		_owner.SelectedBg.SetActive(false);
		
		_owner.uIAdviceCharacterWindow.Hide();
	}
	override public void OnClosed()
	{
	}
	
	override public void OnBackButtonPressed()
	{
		// Go to Menu_Equipment
		_owner.TransitionToMenuEquipment();
	}

	override public void OnBaseEquipmentSelected(EquipmentModel equipmentModel)
	{
		// Element change hides all views on open, so the views it needs are turned on after the
		// change.
		ChangeState<Menu_ElementEquip_ViewState_ElementChange>();
		
		_owner.ResetSelectedSlot();
		
		_owner.EnableElementSlotView(true);
		_owner.elementScrollView.gameObject.SetActive(true);
		
		_owner.SelectSlot(true);
			
		_owner.equipmentElementSlotView.SetAtraction(true);
		
		// set sotrt type
		_owner.SetSortType(_owner.slotEquipmentScrollView.scrollViewSorter.currentSortType, 
		                  _owner.slotEquipmentScrollView.scrollViewSorter.currentFilterType);
	}
	
	override public void OnTouchBegan(Vector3 inputPosition)
	{
		_owner.slotEquipmentScrollView.TouchBegan(inputPosition);
	}
	
	override public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		_owner.slotEquipmentScrollView.Scroll(inputPosition, deltaPosition);
	}
	
	override public void OnTouchEnded(Vector3 inputPosition)
	{
		_owner.slotEquipmentScrollView.TouchRelease(inputPosition);
	}
}
