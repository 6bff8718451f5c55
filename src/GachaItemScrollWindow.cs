/*
 * Opens an equipment scroll window inside a parent GUI panel and shows the title menu with the
 * "BOOK" text. The window is switched on far off-screen, and a deferred callback moves it back,
 * fills the list and resizes the views. Taps on items are ignored while the list is scrolling.
 * Close runs the stored callback, closes the title menu and turns the window off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GachaItemScrollWindow : MonoBehaviour
{
	[AutoSetAttribute(false)]
	[SerializeField] private Equip_ScrollView scrollView;

	[AutoSetAttribute(false)]
	[SerializeField] private EX2D_Button closeButton;
	
	private Action onClose;
	
	public void Open(EX2D_GUIController parent, List<EquipmentModel> equipments, Action<EquipmentModel> onSelectItem, Action onClose)
	{
		scrollView.scrollView.Panel = parent;
		
		//一瞬パネルが表示されるのでスクロールパネル自体を画面上に表示しない
		Vector3 origPos = this.transform.localPosition;
		// The window is active while parked here, so setup can run without it flashing on screen.
		this.transform.localPosition = new Vector3( 10000f, 10000f, 10000f);
		this.gameObject.SetActive(true);
				
		//GachaConstantのサイズを絵に適応する
		scrollView.scrollView.ScrollContentSize = new Vector2(scrollView.scrollView.ScrollContentSize.x, 1600);
		
		UnityUtils.InvokeAfterSeconds( this, 0f, delegate () {
			this.transform.localPosition = origPos;
			
			scrollView.LoadGachaEquipments(equipments, (equipment) =>
			{
				//ガチャアイテムスクロールが動いている場合には選択時に何もしない
				if(scrollView.IsScroll() == false)
				{
					onSelectItem(equipment);
				}
			});
			scrollView.ResizeViews();
		} );		
		
		// Old handlers are removed first, so opening the window again does not stack extra Close
		// calls.
		closeButton.RemovelAllDelegate();
		closeButton.SetOnPressedDelegate((_) => Close());
		
		// Each Open replaces the earlier close callback.
		this.onClose = onClose;

		var lMenu = GUIManager.GetMenu<Menu_Title>();
		if ( lMenu != null ) {
			lMenu.SetPositionUpper();
			lMenu.TitleTextMesh.text = GameString.GetString("BOOK");
			lMenu.Open("None");
		}
	}
	
	public void Close()
	{
		if (onClose != null)
		{
			onClose();
		}

		var _menu = GUIManager.GetMenu<Menu_Title>();
		if (_menu != null) {
			_menu.Close("None");
		}

		gameObject.SetActive(false);
	}
	
	public bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{

		// Every drag is passed straight to the scroll view, and the method always returns true.
		scrollView.scrollView.Scroll(inputPosition, deltaPosition);
		return true;
	}
}
