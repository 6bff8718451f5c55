/*
 * Builds a drop-down selector. Setup clones one hidden row per string. SelectStart toggles the
 * rows and grows or shrinks the frame sprite. SelectItem records the choice, shows it in the
 * caption and collapses the list. Opening, closing and selecting all share the row list, the
 * stored rest position and the optional callbacks. Open-state changes are announced through
 * onChangeOpenState, and onSetupComplete fires when Setup finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class EX2D_Select : MonoBehaviour {
	
	public List<string> ListItems;
	
	[SerializeField]
	private GameObject ListItem;
	
	int m_SelectedIndex = -1;
	public int SelectedIndex
	{
		get
		{
			return m_SelectedIndex;
		}
	}
	
	string m_SelectedString = null;
	public string SelectedString
	{
		get
		{
			return m_SelectedString ?? string.Empty;
		}
	}
	
	/// <summary>
	/// 枠のスケールを含んだ高さ
	/// </summary>
	public float height
	{
		get
		{
			if(spriteBorder)
			{
				return spriteBorder.height * spriteBorder.scale.y;
			}
			return 0f;
		}
	}
	
	private Vector3 StartPosition;
	
	[SerializeField]
	private GameObject ListGroup;
	[SerializeField]
	private TextMesh Caption;
	[SerializeField]
	private float defaultHeight = 40.0f;
	[SerializeField]
	private Vector3 openOffset;
	private Vector3 defaultPosition;
	
	List<GameObject> mListItems = new List<GameObject>();
	
	private exSpriteBorder spriteBorder;
	
	/// <summary>
	/// 初期位置を保存
	/// </summary>
	void Awake()
	{
		// This is the rest position. Opening adds openOffset to it, and closing or selecting
		// returns the object here.
		defaultPosition = transform.localPosition;
	}
	
	/// <summary>
	/// カプセルセレクトの作成
	/// </summary>
	/// <param name="caption">キャプション</param>
	/// <param name="items">アイテムリスト</param>
	/// <param name="onSelectItem">アイテム選択時に呼ばれるデリゲート</param>
	/// <param name="onSelectStart">開閉時に呼ばれるデリゲート</param>
	/// <param name="stringLimit">アイテムの文字数制限</param>
	public void Setup(string caption, List<string> items, System.Action<int, string> onSelectItem = null, System.Action<int, string> onSelectStart = null, int stringLimit = 0)
	{
		mCaption         = caption;
		Caption.text     = caption;
		ListItems        = items;
		m_OnSelectItem   = onSelectItem;
		m_OnSelectStart  = onSelectStart;
		captionStringLimit = stringLimit;
		
		spriteBorder     = GetComponent<exSpriteBorder>();
		
		// Rows are numbered from 1 because SelectItem(EX2D_Button) parses this suffix back out of
		// the name and subtracts one.
		int index = 1;
		foreach(string itemString in ListItems)
		{
			GameObject item = (GameObject)GameObject.Instantiate(ListItem);
			
			item.transform.parent     = ListGroup.transform;
			item.name                 = "SelectItem_" + index;
			item.transform.localScale = Vector3.one;
			// Rows stack downward below the caption area: with defaultHeight 40 and a 30-high row,
			// row 1 sits at y -40 and row 2 at -70.
			item.transform.localPosition = new Vector3(
				0,
				-defaultHeight + item.GetComponent<exSprite>().height * (index-1) * -1,
				-10.0f
			);
			
			// 外枠からコールバッククラスを取得
			item.GetComponent<EX2D_Button>().CallBackClass = GetComponent<EX2D_Button>().CallBackClass;
			
			// 文字数制限が指定されていれば...
			if(captionStringLimit != 0 && itemString.Length > captionStringLimit)
			{
				var wrapper = item.GetComponentInChildren<TextWordWrapper>();
				if(wrapper != null)
				{
					// 折り返し成分があるならTextを折り返して表示
					item.GetComponentInChildren<TextMesh>().text = wrapper.WrapText(itemString);
				}
				else
				{
					// 文字数制限で…表記
					item.GetComponentInChildren<TextMesh>().text = itemString.Substring(0, captionStringLimit-1);
					item.GetComponentInChildren<TextMesh>().text += "…";
				}
			}
			else
			{
				item.GetComponentInChildren<TextMesh>().text = itemString;
			}
			
			// Rows start hidden; SelectStart reveals them.
			item.gameObject.SetActive(false);
			
			GameObjectExtension.SetLayer(item, gameObject.layer);
			
			mListItems.Add(item);
			
			index++;
		}
		
		spriteBorder.height = defaultHeight;
		spriteBorder.Commit();
		
		// Fired last, so listeners such as EX2D_Select_Scroller record the final position.
		onSetupComplete();
	}
	
	/// <summary>
	/// アイテム選択
	/// コールバック用の関数
	/// </summary>
	/// <param name='iButton'>
	/// 押されたButton
	/// </param>
	public void SelectItem(EX2D_Button iButton)
	{
		Debug.Log(iButton.name);
		
		// Turns the row name back into a zero-based index: "SelectItem_3" becomes 2.
		string nameString = iButton.name.Replace("SelectItem_", string.Empty);
		SelectItem( int.Parse(nameString)-1 );
	}
	
	/// <summary>
	/// Select item
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public void SelectItem(int index)
	{
		m_SelectedIndex = index;
		m_SelectedString = ListItems[SelectedIndex];
		
		transform.localPosition = defaultPosition;
		
		if(captionStringLimit != 0 && ListItems[SelectedIndex].Length > captionStringLimit)
		{
			Caption.text = ListItems[SelectedIndex].Substring(0, captionStringLimit-1);
			Caption.text += "…";
		}
		else
		{
			Caption.text = ListItems[SelectedIndex];
		}
		
		foreach(GameObject go in mListItems)
		{
			go.SetActive(false);
		}
		
		// After a choice, the collapsed frame takes the row height, not defaultHeight.
		spriteBorder.height = ListItem.GetComponent<exSprite>().height;
		spriteBorder.Commit();
		
		isOpened = false;
		
		if(m_OnSelectItem != null)
		{
			m_OnSelectItem(m_SelectedIndex, m_SelectedString);
		}
	}
	
	/// <summary>
	/// 選択時に呼ばれる
	/// </summary>
	/// <param name='iButton'>
	/// Button.
	/// </param>
	public void SelectStart(EX2D_Button iButton)
	{
		Debug.Log("SelectStart");
		// The open state is read from the first row's active flag, so the list needs at least one
		// row.
		bool isOpen = mListItems[0].activeSelf;
		
		// Every toggle clears the current choice and restores the original caption, whether the
		// list opens or closes.
		m_SelectedIndex = -1;
		m_SelectedString = null;
		Caption.text = mCaption;
		
		if(isOpen == false)
		{
			foreach(GameObject go in mListItems)
			{
				go.SetActive(true);
			}
			
			// The open frame covers every row plus the caption area: 3 rows of 30 with
			// defaultHeight 40 gives 130.
			spriteBorder.height = ListItem.GetComponent<exSprite>().height * mListItems.Count + defaultHeight;
			transform.localPosition = defaultPosition + openOffset;
			isOpened = true;
		}
		else
		{
			foreach(GameObject go in mListItems)
			{
				go.SetActive(false);
			}
			
			spriteBorder.height = defaultHeight;
			transform.localPosition = defaultPosition;
			isOpened = false;
		}
		
		spriteBorder.Commit();
		
		// The start callback fires only when the list opens.
		if(m_OnSelectStart != null && !isOpen)
		{
			m_OnSelectStart(m_SelectedIndex, m_SelectedString);
		}
		
		if(m_OnSelectItem != null)
		{
			// Closing without a choice reports index -1 and a null string to the item callback.
			if(isOpen)
				m_OnSelectItem(m_SelectedIndex, m_SelectedString);
		}
	}
	
	/// <summary>
	/// 作成したListItemをすべて削除
	/// </summary>
	public void ClearListItems() {
        foreach(GameObject go in mListItems)
            Destroy(go);

        mListItems.Clear();
    }
	
	#region Event Receiver

	#region onSetupComplete

	public event System.Action onSetupComplete = () => { };
	
	#endregion

	#region onChangeOpenState
	
	public event System.Action<bool> onChangeOpenState = (open) => { };
	
	private bool _isOpened = false;
	
	public bool isOpened {
		get {
			return _isOpened;
		}
		private set {
			// Listeners run only when the state actually changes, so setting the same value twice
			// raises one event.
			if (_isOpened != value) {
				_isOpened = value;
				onChangeOpenState(isOpened);
			}
		}
	}

	#endregion

	#region onSelectItem/onSelectStart
	
	private string mCaption;
	private int captionStringLimit;
	private System.Action<int, string> m_OnSelectItem;
	private System.Action<int, string> m_OnSelectStart;
	
	#endregion
	
	#endregion
}
