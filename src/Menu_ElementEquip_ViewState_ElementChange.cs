/*
 * Handles the element-choosing step of the element equip menu. Choosing an element with a slot
 * already picked either reports that the slot already holds it or, if the owner allows equipping,
 * moves to the request state. With no slot picked, it auto-maps: it scans the equipment's slots in
 * order and fills the first qualifying empty slot, asks before replacing a different element, or
 * reports that the element is already equipped. Touch drags scroll the element list only while no
 * element model is selected.
 */
using UnityEngine;

public class Menu_ElementEquip_ViewState_ElementChange : Menu_ElementEquip.ViewState
{
	bool isPress;
	bool isLongPress;
	
	override public void OnOpened()
	{
		// All views are hidden here; the views this state needs are switched on by the caller
		// after the change.
		_owner.EnableAllViews(false);
		
		_owner.ShowAdviceWindow(null);
		
		// Show cursor
		_owner.SelectedBg.SetActive(true);
	}
	override public void OnClosed()
	{	
	}
	
	override public void OnBackButtonPressed()
	{
		// The equipment selection state hides this window again on open.
		_owner.uIAdviceCharacterWindow.Hide();
		ChangeState<Menu_ElementEquip_ViewState_EquipmentSelection>();
	}
				
	override public void OnElementSelected(EX2D_Button btn, ElementModel elementModel)
	{
		Debug.Log(elementModel);
		
		// A negative SelectedSlotIndex means no slot is chosen yet, which sends the call to the
		// auto mapping branch below.
		if (_owner.SelectedSlotIndex >= 0)
		{
			ElementSlotModel	usedElement = ElementHelper.UsedElementSlot(_owner.SelectedEquipmentModel, _owner.SelectedSlotIndex);
			if (usedElement != null && usedElement.elementName.Equals(elementModel.name))
			{
				Dialog.Open("None", 
					GameString.DecodeString(elementModel.name + " is equipped."),
					EX2D_DialogType.OK, null);
				return;
			}
		}
		
		if (_owner.CanEquip())
		{
			ChangeState<Menu_ElementEquip_ViewState_RequestElementEqiup>();
		}
		else if (_owner.SelectedSlotIndex < 0 && _owner.SelectedEquipmentModel != null)
		{
			// Auto Mapping
			bool	isEquipped = false;
			// A slot counts as able to take the element when GetMinimumIndex returns 0 or more.
			// Filling an empty slot sets SelectedSlotIndex and calls this method again, so the
			// second pass runs the slot-chosen checks above.
			for (int i = 0; i < _owner.SelectedEquipmentModel.slotList.Count; ++i)
			{
				if (ElementHelper.GetMinimumIndex(
						elementModel, _owner.SelectedEquipmentModel, i) >= 0)
				{
					ElementSlotModel	usedElement = ElementHelper.UsedElementSlot(_owner.SelectedEquipmentModel, i);
					if (usedElement != null)
					{
						if (usedElement.elementName.Equals(elementModel.name))
						{
							isEquipped = true;
						}
						else
						{
							// The method returns right after opening the dialog, so the captured
							// loop variable i still holds this slot's index when the YES callback
							// sets it as the selected slot.
							Dialog.Open("None", 
								GameString.DecodeString("Switch element<BR>「" + usedElement.elementName + "」to<BR>「" + elementModel.name + "」?<BR>"),
								EX2D_DialogType.YESNO, 
								delegate( EX2D_DialogButtonType buttonType )
								{
									if( buttonType == EX2D_DialogButtonType.YES ){
										_owner.SelectedSlotIndex = i;
										OnElementSelected(btn, elementModel);
									}
								}
							);
							return;
						}
					}
					else
					{
						_owner.SelectedSlotIndex = i;
						OnElementSelected(btn, elementModel);
						return;
					}
				}
			}
			
			// Reached only when no qualifying slot was empty or held another element, and at least
			// one already held this element.
			if (isEquipped)
			{
				Dialog.Open("None", 
					GameString.DecodeString(elementModel.name + "is <BR> already equipped."),
					EX2D_DialogType.OK, null);
			}
		}
	}
	
	override public void OnSlotSelected(int index)
	{
		// 장착하려는 소재 목록 켜기
		_owner.elementScrollView.gameObject.SetActive(true);
		
		// 슬롯을 선택했다.		
		_owner.SelectSlot(true);
	
		// 장비에 슬롯 어트랙션 끄기..
		_owner.equipmentElementSlotView.SetAtraction(false);
	}
	
	override public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		// The owner is assigned as the scroll panel on the first drag that finds it unset.
		if (_owner.elementScrollView.scrollView.Panel == null)
		{			
			_owner.elementScrollView.scrollView.Panel = _owner;
		}
		// The element list scrolls only while no element model is selected.
		if (_owner.elementScrollView.scrollView.Panel != null && _owner.SelectedElementModel == null)
		{
			_owner.elementScrollView.scrollView.Scroll( inputPosition, deltaPosition );	
		}
		
		if (isPress == false)
		{
			MoveCursor(false, 0.5f);
		}
	}
		
	void MoveCursor(bool tween, float time)
	{
	}
}
