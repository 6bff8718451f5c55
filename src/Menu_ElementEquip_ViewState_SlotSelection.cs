/*
 * Each handler here is empty, so this state changes no views and ignores back and slot input.
 */
using UnityEngine;

public class Menu_ElementEquip_ViewState_SlotSelection : Menu_ElementEquip.ViewState
{
	override public void OnOpened()
	{
	}
	override public void OnClosed()
	{	
	}
	
	override public void OnBackButtonPressed()
	{
	}
				
	override public void OnSlotSelected(int index)
	{
	}
}
