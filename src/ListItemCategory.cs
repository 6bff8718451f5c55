/*
 * Builds one captioned category section that holds its own scroll list of element items.
 * AddElementment creates one item per call and wires its tap handler, without recomputing the
 * layout. UpdateElement should follow a batch of additions to resize the content and return the
 * list to its start. ClearItemList empties the list before the section is rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListItemCategory : MonoBehaviour {
	
	[SerializeField]
	private float m_HeadMargin = 0;
	[SerializeField]
	private float m_TailMargin = 0;
	[SerializeField]
	private	TextMesh			m_CaptionLabel				= null;	// キャプション
	[SerializeField]
	private exSprite			m_Icon						= null;	// アイコン
	[SerializeField]
	private EX2D_ScrollView		m_List						= null;	// リストView
	[SerializeField]
	private ListItemEquipment	m_ListItemEquipmentPrefab	= null;	// 装備アイテム
	
	[SerializeField]
	private int m_LineCount_Portrait = 4;
	[SerializeField]
	private int m_LineCount_Landscape = 6;
	
	[SerializeField]
	private Vector2 m_ItemSize = Vector2.zero;
	[SerializeField]
	private Vector2 m_MarginSize = Vector2.zero;
	
	private List<ListItemEquipment>	m_EquipItemList	= new List<ListItemEquipment>();
	
	private Vector2 m_UpdatedItemSize = Vector2.zero;
	
	/// <summary>
	/// Picks the portrait or landscape line count from the current screen orientation.
	/// </summary>
	private int LineCount{
		get{
			return Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.PORTRAIT ? m_LineCount_Portrait : m_LineCount_Landscape;
		}
	}
	
	public void SetCaption( string caption ) { if( m_CaptionLabel != null ) m_CaptionLabel.text = caption; }
	/// <summary>
	/// Changes the icon only when a name is given and both the icon and its atlas exist; otherwise
	/// the old sprite stays.
	/// </summary>
	public void SetIcon( string name )       { if( !string.IsNullOrEmpty( name ) &&  m_Icon != null && m_Icon.atlas != null )  m_Icon.SetSprite( m_Icon.atlas, m_Icon.atlas.GetIndexByName( name ), false ); }
	
	public void ClearItemList(){
		m_List.Helper.Clear( true, false );
	}
	
	/// <summary>
	/// エレメントのアイテムを追加
	/// </summary>
	/// <param name="model">エレメント</param>
	/// <param name="tappedEvent">タップ時の処理</param>
	public void AddElementment( ElementModel model, OnButtonPressedDelegate tappedEvent = null ) {

			// Each new item is reset and shown as an element with no number text. Its button is
			// then enabled.
			ListItemEquipment item = Instantiate( m_ListItemEquipmentPrefab ) as ListItemEquipment;
			item.Reset ();
			item.SetElementData( model, true );
			item.SetNoText();
			item.SetCountText();
			item.ButtonEnable( true );
			
			// Existing button delegates are removed first, so only the given handler runs. A null
			// tappedEvent is still passed on.
			item.GetComponent<EX2D_Button>().RemovelAllDelegate();
			item.GetComponent<EX2D_Button>().SetOnPressedDelegate( tappedEvent );
			
			// Items are added without a layout update, so the list stays out of date until
			// UpdateElement runs.
			m_List.Helper.AddItem(item.gameObject, false, true);
	}

	/// <summary>
	/// 配置位置更新
	/// </summary>
	public void UpdateElement() {
		// Recomputes content size and start position, then resets the scroll position, so the list
		// shows its first items.
		m_List.Helper.UpdateScrollContentSize( 0, 0 );
		m_List.Helper.UpdateStartPosition();
		m_List.ResetScrollPos();
	}
}
