/*
 * Fills a scroll list with recovery options for a player who lacks stamina. This can be one gem
 * button and one row for each consumable the player has, each added with or without a slide-in
 * animation. Button presses go through private handlers that drop any tap made while the list is
 * scrolling. They then forward to the callbacks installed by SetDelegates or assigned to the
 * public fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// スタミナ不足時に表示する回復アイテム一覧の
/// Scroll View制御用クラス
/// </summary>
public class LackStaminaScrollView : MonoBehaviour {

	/// <summary>
	/// Start delay in seconds for animated additions, shared by the gem and consumable rows.
	/// </summary>
	private const float ANIMATION_INITIAL_DELAY = 0.25f;

	[SerializeField]
	private EX2D_ScrollView scrollView = null;
	[SerializeField]
	private ListItemLackStamina listItemLackStaminaPrefab = null;
	[SerializeField]
	private ListItemLackStamina listItemLackStaminaGemPrefab = null;

	/// <summary>
	/// Called only through OnButtonUseGemPressed and OnButtonUseConsumablePressed, which first
	/// check the scrolling state.
	/// </summary>
	public System.Action onButtonUseGemPressed;
	public System.Action<ConsumableModel> onButtonUseConsumablePressed;

	#region public Methods
	public void UpdateClipper() {
		scrollView.Helper.UpdateClipper (false);
	}

	public void SetParentController( EX2D_GUIController controller ) {
		scrollView.Panel = controller;
		// Requires a GUIClip on the scroll view object, which is given the controller's two
		// cameras.
		scrollView.GetComponent<GUIClip>().GUICamera = controller.GUICamera;
		scrollView.GetComponent<GUIClip>().GUIClipCamera = controller.GUIClipCamera;
	}

	/// <summary>
	/// リストアイテムの消去
	/// </summary>
	public void ClearListItem () {

		scrollView.Helper.Clear( true, false );
	}

	/// <summary>
	/// スタミナ消費のジェムボタン追加
	/// </summary>
	public void AddListItemUseGem( bool withAnimation ) {

		ListItemLackStamina item = Instantiate( listItemLackStaminaGemPrefab ) as ListItemLackStamina;
		item.SetDelegate( OnButtonUseGemPressed );

		if( withAnimation ) {
			scrollView.Helper.AddItemAnimated( item.gameObject, ANIMATION_INITIAL_DELAY, 1000, true );
		} else {
			scrollView.Helper.AddItem( item.gameObject, true, true );
		}
		
		// The gem row updates content size and start position at once, unlike the
		// single-consumable overload.
		scrollView.Helper.UpdateScrollContentSize(0,0);
		scrollView.Helper.UpdateStartPosition();
	}

	/// <summary>
	/// スタミナ回復のアイテム追加
	/// </summary>
	public void AddListItemUseConsumable( ConsumableModel consumable, bool withAnimation ) {

		// Consumables with a count of zero or less get no row.
		if( 0 >= consumable.count ) {
			return;
		}
		string textureName = consumable.GetModelName(false);
		int textureVer = consumable.GetModelVersion();
		// For example, a name of Potion and a count of 3 give the title "Potion x3".
		string title = consumable.name + " x" + consumable.count.ToString();
		string desc = consumable.desc;

		ListItemLackStamina item = Instantiate( listItemLackStaminaPrefab ) as ListItemLackStamina;
		item.SetupOutlook( textureName, textureVer, title, desc );
		item.SetDelegate( OnButtonUseConsumablePressed, consumable );

		if( withAnimation ) {
			scrollView.Helper.AddItemAnimated( item.gameObject, ANIMATION_INITIAL_DELAY, 1000, true );
		} else {
			// No content-size update happens here, so a caller adding one row through this
			// overload must refresh the layout itself.
			scrollView.Helper.AddItem( item.gameObject, true, true );
		}
	}
	
	/// <summary>
	/// スタミナ回復のアイテム複数追加
	/// </summary>
	public void AddListItemUseConsumable( List<ConsumableModel> consumables, bool withAnimation ) {
		
		// Content size and start position are recomputed once, after all rows are added.
		foreach( ConsumableModel consumable in consumables ) {
			AddListItemUseConsumable( consumable, withAnimation );
		}
		scrollView.Helper.UpdateScrollContentSize(0,0);
		scrollView.Helper.UpdateStartPosition();
	}

	/// <summary>
	/// ボタンに対するデリゲートの設定
	/// </summary>
	public void SetDelegates( System.Action onButtonUseGemPressed, System.Action<ConsumableModel> onButtonUseConsumablePressed ) 
	{
		this.onButtonUseGemPressed = onButtonUseGemPressed;
		this.onButtonUseConsumablePressed = onButtonUseConsumablePressed;
	}

	/// <summary>
	/// 位置のリセット
	/// </summary>
	public void ResetPosition() {
		scrollView.ResetScrollPos ();
	}

	/// <summary>
	/// モーダルのスクロール処理
	/// リストもスクロールするので、スクロール範囲とプロパティをモーダルと同じに合わせること
	/// </summary>
	public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) {
		// Scrolls without any area check, so the list moves with every drag passed in by the
		// modal.
		scrollView.Scroll (inputPosition, deltaPosition);
	}

	#endregion

	#region Private Methods
	private void OnButtonUseGemPressed() {
		// A tap that comes at the end of a drag is ignored.
		if( scrollView.IsScrolling() ) return;
		if( onButtonUseGemPressed != null ) onButtonUseGemPressed();
	}

	private void OnButtonUseConsumablePressed(ConsumableModel consumable) {
		if( scrollView.IsScrolling() ) return;
		if( onButtonUseConsumablePressed != null ) onButtonUseConsumablePressed(consumable);
	}
	#endregion
}
