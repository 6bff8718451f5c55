/*
 * Lays out one EquipmentSlotIcon per element slot and tracks selection of those slots. SetElements
 * reuses the existing icon objects when the slot count is unchanged, and otherwise destroys them
 * and builds new ones. Each icon gets its shape image and, when filled, a piece image placed by
 * margin and alignment. SelectAt highlights icons by index, and AllowTouch toggles the child
 * colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentElementSlotSelector : MonoBehaviour {
	
	[SerializeField] EquipmentSlotIcon m_SlotIconPrefab;

	public enum Alignment {
		Left,
		Center,
		Right
	}

	bool _allowTouch;
	List<GameObject> m_SlotIconObjList = new List<GameObject>();
	
	public EquipmentSlotIcon.Size m_Size;
	public float m_SlotMargin;
	public Alignment m_Alignment;
	
	public void SetElements(List<ElementSlotShapeModel> slotList, List<ElementSlotModel> usedElementList, System.Action<int> onSlotIndexSelected = null)
	{
		//保持しているスロット数と違う場合はクリアする
		if(slotList != null &&
			slotList.Count != m_SlotIconObjList.Count)
		{
			Clear();
		}
		
		if(slotList == null ||
			slotList.Count == 0)
		{
			Debug.LogError("[EquipmentElementSlotSelector] slotList is empty!");
			return;
		}

		//クリア前のスロット数
		var prevSlotCount = m_SlotIconObjList.Count;

		// These carry across loop passes. An element with several pieces fills its own slot with
		// the first piece, and the rest spill into the following slots. Each later slot is marked
		// as continuing from its left and inherits the lock state, until the pieces run out or
		// another used element starts.
		var restElements = new List<ElementPieceModel>();
		var isLocked = false;
		var enableLeft = false;
		
		for (int i = 0; i < slotList.Count; i += 1)
		{
			var slotShapeModel = slotList[i];
			
			// スロットインデックスで探す
			// 現在のスロット情報
			ElementSlotModel currentSlotElement = null;
			if(usedElementList != null &&
				usedElementList.Count > 0)
			{
				currentSlotElement = usedElementList.Find(e => e.slotIndex == i);
			}
			
			if(currentSlotElement != null)
			{
				// 持っているデータの情報がおかしい場合、修正を促す
				if (currentSlotElement.pieces.Count <= 0)
				{
					Debug.LogError("[EquipmentElementSlotSelector] currentSlotElement has empty pieces! " + currentSlotElement);
					continue;
				}
				
				restElements = new List<ElementPieceModel>(currentSlotElement.pieces);
				isLocked = !currentSlotElement.canRemove;
			}
			
			// そのスロットに不足していることがわかっている場合は、エレメントを補充する
			ElementPieceModel pieceModel = null;
			if(restElements.Count > 0)
			{
				pieceModel = restElements[0];
				restElements.RemoveAt(0);
			}

			var go = GenerateIcon(slotShapeModel, pieceModel, isLocked, false, enableLeft, slotList.Count, i, onSlotIndexSelected, i >= prevSlotCount ? null : m_SlotIconObjList[i]);

			// After a Clear, prevSlotCount is 0, so every icon is new and appended. Otherwise it
			// equals the slot count and nothing is appended.
			if (i >= prevSlotCount) {
				// 今回新規作成した場合追加
				m_SlotIconObjList.Add (go);
			}
			
			if(restElements.Count > 0)
			{
				enableLeft = true;
			}
			else
			{
				enableLeft = false;
			}
		}

	}
	
	private GameObject GenerateIcon (ElementSlotShapeModel slotShapeModel, ElementPieceModel elementPieceModel, bool isLocked, bool isSelected, bool isEnableLeft, int totalCount, int index, System.Action<int> onSlotIndexSelected, GameObject exist = null) {

		// 生成
		var go = exist != null ? exist : Instantiate(m_SlotIconPrefab.gameObject) as GameObject;
		var icon = go.GetComponent<EquipmentSlotIcon>();
		
		string shapeImagePath = string.Empty;
		int shapeImageVersion = 0;
		string iconImagePath = string.Empty;
		int iconImageVersion = 0;

		if(slotShapeModel != null)
		{
			shapeImagePath = slotShapeModel.image;
			shapeImageVersion = slotShapeModel.imageVersion;
		}
		
		if(elementPieceModel != null)
		{
			iconImagePath = elementPieceModel.image;
			iconImageVersion = elementPieceModel.imageVersion;
		}

		icon.SetSlotData(iconImagePath, iconImageVersion, shapeImagePath, shapeImageVersion, m_Size, isLocked, isSelected, isEnableLeft, m_SlotMargin, () => {

			if(onSlotIndexSelected != null) {
				onSlotIndexSelected(index);
			}
		});

		// 親を親オブジェクトに設定し適切な位置に配置する
		go.transform.parent = transform;
		go.transform.ClearLocal();

		// Despite its name this holds the full span from the first to the last icon. With a margin
		// of 40 and 3 slots it is 80. Left gives x = 0, 40, 80; Center gives -40, 0, 40; Right
		// gives -80, -40, 0.
		var halfSlotMargin = m_SlotMargin * (totalCount - 1);
		var basPos = Vector3.zero;

		switch (m_Alignment)
		{
		case Alignment.Left:
			basPos = Vector3.right * m_SlotMargin * index;
			break;
		case Alignment.Center:
			basPos = Vector3.right * ((m_SlotMargin * index) - (halfSlotMargin / 2.0f));
			break;
		case Alignment.Right:
			basPos = Vector3.left * halfSlotMargin + Vector3.right * m_SlotMargin * index;
			break;
		}

		go.transform.localPosition = basPos;
		
		// レイヤー設定
		go.SetLayer(gameObject.layer);

		return go;
	}
	
	// インデックスで指定
	public void SelectAt(List<int> indexes)
	{
		// 全て選択解除
		m_SlotIconObjList.ForEach(o => o.GetComponent<EquipmentSlotIcon>().Select(false));

		// Every icon is deselected first. Negative indexes are skipped, and an index past the end
		// logs an error and stops the loop, leaving later indexes unselected.
		foreach (var index in indexes) {
			if (index >= m_SlotIconObjList.Count) {
				Debug.LogError("[EquipmentElementSlotSelector] index >= m_SlotIconObjList.Count index: " + index);
				return;
			}	

			// 指定されたインデックスを選択する
			if (index >= 0)
			{
				m_SlotIconObjList[index].GetComponent<EquipmentSlotIcon>().Select(true);
			}
		}

	}
	
	public void Clear()
	{
		// オブジェクト削除
		m_SlotIconObjList.ForEach(o => {if (o != null) {
			Destroy(o.gameObject);
		}});
		
		m_SlotIconObjList.Clear();
	}

	public void StartAtraction(List<ElementSlotModel> defList)
	{

	}
	
	public void StopAtraction()
	{
	}

	/// <summary>
	/// The setter only acts on colliders under active children present at the time of the call;
	/// icons created afterwards keep their own collider state.
	/// </summary>
	public bool AllowTouch {
		set {
			_allowTouch = value;
			foreach (var collider in GetComponentsInChildren<Collider>()) {
				collider.enabled = _allowTouch;
			}
		}
	}

	public List<GameObject> SlotIconObjList
	{
		get
		{
			return m_SlotIconObjList;
		}
	}
}
