/*
 * Drives a scrollable list of item cells built on EX2D_ScrollView. SetItems creates a ListItemItem
 * for each owned, known item in a coroutine that yields every few cells, then registers rarity
 * sorting, sorts through ItemScrollViewSorter and calls onLoadCompleted. ResizeViews keeps the
 * clip masks, border, background sprites and empty-list message in step with the view size. It
 * runs from Init and on every transform change the scroll view reports; Update also rebuilds the
 * clipper on moves or resizes. Touch input arrives through TouchBegan, Scroll and TouchRelease.
 * Release refreshes the left and right arrows from whether the first or last cell is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Message;

public class ItemsScrollView : MonoBehaviour
{

    /// <summary>
    /// Reference width for scaling the empty-list message in ResizeViews.
    /// </summary>
    private const float defaultBgWidth = 432f;  //描画領域Gパーツのデフォルト値
	private const float borderWidth = 8f;	// 描画領域Gパーツの外枠サイズ

	private const float buttonContainerHeight = 0f; // ソートボタンなどがある領域の高さ

	/// <summary>
	/// SetItemsImpl yields one frame per this many cells added.
	/// </summary>
	const int INTERVAL = 5;

	// スクロールビューのコントローラ
	[SerializeField]
	private EX2D_ScrollView scrollView = null;
	[SerializeField]
	private ItemScrollViewSorter scrollViewSorter = null;

	// 描画領域の上下端でリスト項目を隠すレイヤー
	[SerializeField]
	private BoxCollider collisionMaskHeader = null;
	[SerializeField]
	private BoxCollider collisionMaskFooter = null;
	[SerializeField]
	private GameObject buttonContainer = null;
	[SerializeField]
	private exSpriteBorder backgroundBorder = null;
	/// <summary>
	/// Each background sprite is sized and centred like backgroundBorder.
	/// </summary>
	[SerializeField] private exSprite[] backgroundSprites = null;

	// 左右矢印
	[SerializeField]
	private exSprite leftArrow = null;
	[SerializeField]
	private exSprite rightArrow = null;

	// ItemItemのPrefab
	[SerializeField]
	private ListItemItem listItemItemPrefab = null;

    [SerializeField]
    private GameObject noItemMessage = null;

    /// <summary>
    /// リサイズ判定用変数群
    /// </summary>
    private Vector2 previousSize = Vector2.zero;
	/// <summary>
	/// Compared in Update against the current transform to detect moves.
	/// </summary>
	private Vector3 previousPosition = Vector3.zero;

	/// <summary>
	/// Set by TouchBegan and cleared by TouchRelease; Scroll ignores input while it is false.
	/// </summary>
	private bool isTouched = false;
	private Vector3 touchStartedPosition = Vector3.zero; // タッチを始めるとベクトル

	/// <summary>
	/// Counts the cells added during the current SetItemsImpl run; it drives the frame yields.
	/// </summary>
	private int completed;

	private void Start()
	{
		Init();
	}

	private void Update()
	{
		// 描画領域が移動している場合
		if( transform.position != previousPosition ||
		    scrollView.ScrollViewSize != previousSize)
		{
			// スクロールビュー背景の描画領域を新しく作る
			scrollView.Helper.UpdateClipper();
		}
		// Stored after the check, so the next frame compares against this frame's values.
		previousSize = scrollView.ScrollViewSize;
		previousPosition = transform.position;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Seeding the position stops the first Update from rebuilding the clipper for the starting
		// position.
		previousPosition = transform.position;
		ResizeViews(scrollView);
		// Removing before adding keeps a single handler, however often Init is called.
		scrollView.ScrollViewTransformModified -= ResizeViews;
		scrollView.ScrollViewTransformModified += ResizeViews;
	}

	/// <summary>
	/// 見た目を変える
	/// </summary>
	public void ResizeViews()
	{
		ResizeViews(scrollView);
	}

	/// <summary>
	/// Works on the scrollView field; the argument is not read.
	/// </summary>
	public void ResizeViews(EX2D_ScrollView s)
	{
		Vector2 scrollViewSize = scrollView.ScrollViewSize;

		// クリッピングマスク再生成
		scrollView.Helper.UpdateClipper();

		// 描画領域が変わったらいらない項目を隠すレイヤーも移動させる
		if( collisionMaskHeader != null ) {
			var position = collisionMaskHeader.transform.localPosition;
			var maskSize = collisionMaskHeader.size;

			// Places the header just above the view's top edge: its centre sits half the view
			// height plus half the mask height above the view centre. A view 400 high and a mask
			// 100 high give an offset of 250.
			collisionMaskHeader.transform.localPosition =
			 new Vector3(position.x,
			             scrollView.transform.localPosition.y + scrollViewSize.y / 2.0f + maskSize.y / 2.0f,
			             position.z);
		}

        if (collisionMaskFooter != null)
	    {
			var position = collisionMaskFooter.transform.localPosition;
			var maskSize = collisionMaskFooter.size;

			// Mirrors the header, placing the footer just below the bottom edge.
			collisionMaskFooter.transform.localPosition =
			 new Vector3(position.x,
			             scrollView.transform.localPosition.y - scrollViewSize.y / 2.0f - maskSize.y / 2.0f,
			             position.z);
		}

		// The border is the view size plus 8 on each side, so a view 416 wide gives a border 432
		// wide.
		float border_w = scrollView.ScrollViewSize.x + borderWidth * 2;
		float border_h = scrollView.ScrollViewSize.y + borderWidth * 2;

		if (backgroundBorder != null)
		{
			backgroundBorder.width = border_w;
			backgroundBorder.height = border_h;
			backgroundBorder.Commit();
			
			var position = backgroundBorder.transform.localPosition;
			backgroundBorder.transform.localPosition =
				new Vector3(position.x,
				            scrollView.transform.localPosition.y,
				            position.z);
		}

		foreach (var sprite in backgroundSprites)
		{
			sprite.width = border_w;
			sprite.height = border_h;
			sprite.Commit();

			var position = sprite.transform.localPosition;
			sprite.transform.localPosition =
				new Vector3(position.x,
				            scrollView.transform.localPosition.y,
				            position.z);
		}

		if (buttonContainer != null)
		{
			// The button container is hidden on every resize.
			buttonContainer.gameObject.SetActive(false);
		}

        // Scales the message by border width over 432. A 432 border keeps scale 1; an 864 border
        // doubles it.
        noItemMessage.gameObject.transform.localScale = (border_w / defaultBgWidth) * Vector3.one;
    }


	/// <summary>
	/// スクロールビュー背景の描画領域を新しく作る
	/// </summary>
	public void UpdateClipper()
	{
		// クリッピングマスク再生成
		scrollView.Helper.UpdateClipper(true);
	}


	/// <summary>
	/// スクロールビューの親となるコントローラをセット
	/// </summary>
	public void SetParentController(EX2D_GUIController controller)
	{
		scrollView.Panel = controller;
	}

	/// <summary>
	/// スクロールビューにアイテムオブジェクトをセットする
	/// </summary>
    public void SetItems(List<ItemModel> itemModels, EX2D_GUIController controller, Action<ListItemItem> onItemSelected, Action onLoadCompleted = null)
    {
        // The coroutine below cannot be started while this object is inactive, so it is activated
        // first.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        StartCoroutine(SetItemsImpl(itemModels, controller, onItemSelected, onLoadCompleted));

        // Emptiness is judged from the list passed in, before SetItemsImpl skips any items.
        bool isEmpty = itemModels.Count == 0;
        ShowNoItemMessageTexts(isEmpty);    //セットするアイテムが0なら文言を表示する。
        SetArrowsEnable(false, !isEmpty);   //セットするアイテムが0なら矢印も非表示にする。
    }

	public bool IsScroll() {
		return scrollView.IsScrolling ();
	}

	IEnumerator SetItemsImpl(List<ItemModel> itemModels, EX2D_GUIController controller, Action<ListItemItem> onItemSelected, Action onLoadCompleted)
	{
		// The counter is reset and old cells are cleared before the list is rebuilt.
		completed = 0;
		scrollView.Helper.Clear(true, true);

		foreach (var item in itemModels)
		{
			// 所持個数が0ならリストに入れない
            if (item.count <= 0 ||
                item.GetMaterialType() == MATERIAL_TYPE.UNKNOWN ||
                item.GetRarity() == RARITY_TYPE.UNKNOWN)
			{
				continue;
			}

			// ListItem_Item を用意しスクロールビューに入れる
			var listItemItem = (ListItemItem)Instantiate(listItemItemPrefab);
			listItemItem.SetItemInfo(item);
			listItemItem.SetCount(item.count);
			listItemItem.SetGUIControllerToDelegate(controller);
            // Selection is forwarded only on a long press or when the view is not scrolling, so a
            // tap during a drag does not select.
            listItemItem.OnItemSelected = 
                (e) => {
                    if(e.IsBeingLongPressed() || !IsScroll())
                    {
                        onItemSelected(e);
                    }
            };
            listItemItem.SetSynergy(false);
            //武器錬成からセットしたときは武器以外選択できないようにする
            if(controller.GetType() == typeof(Menu_Kyoka) ) {
                Menu_Kyoka kyoka = GUIManager.GetMenu<Menu_Kyoka>();
                EquipmentModel currentEquip = kyoka.CurrentSelectEquipment;

                // Awake items need current equipment whose rarity allows awakening and whose awake
                // count is below its maximum. Upper items need upperAwakeNum above 0. All other
                // items follow compoFlag. Disabled cells are masked.
                bool isEnable = false;
                if(item.isAwakeItem()){
                    if(currentEquip != null && item.canAwake(currentEquip.rarity) ) {
                        isEnable = currentEquip.maxAwakeNum > currentEquip.awake;
                    }
                }else if(item.isUpperItem()){
                    if(currentEquip != null && item.canUpper(currentEquip.rarity) ) {
                        isEnable = currentEquip.upperAwakeNum > 0;
                    }
                }else{
                    isEnable = item.compoFlag;
                }

                listItemItem.SetEnable (isEnable);
                listItemItem.SetMask ((!isEnable));
            }
			scrollView.Helper.AddItem(listItemItem.gameObject);

			completed ++;

			// Yields after the 4th, 9th and 14th cells and so on, because completed % 5 equals 4
			// at those counts.
			if (completed % INTERVAL == (INTERVAL - 1))
			{
				yield return null;
			}
		}

		// Sorting runs only after all cells exist, so the whole list is ordered.
		scrollViewSorter.AddAvailableSortType(ITEM_SORT_TYPE.RARITY);
		scrollViewSorter.Init(scrollView);
		scrollViewSorter.SortByCurrentType();

		if (onLoadCompleted != null)
		{
			onLoadCompleted();
		}
	}

	/// <summary>
	/// Does nothing when no cell matches; otherwise it scrolls the match to the top and refreshes
	/// the arrows.
	/// </summary>
	public void SetItemTop(ItemModel itemModel)
	{
		int index = GetIndex(itemModel);

		if (index < 0)
		{
			return;
		}

		scrollView.Helper.SetItemTop(index, CheckScrollPosition);
	}

	public bool IsDisplayed(ItemModel itemModel)
	{
		int index = GetIndex(itemModel);

		if (index < 0)
		{
			return false;
		}

		return scrollView.Helper.IsItemDisplayedInViewArea(index);
	}

	/// <summary>
	/// A cell is highlighted when the table's compo rate for the equipment material and the cell's
	/// material is above 0.
	/// </summary>
	public void SetSynergy(int equipmentMaterial, EquipmentsModel synergyTable)
	{
		ForAllItem(
			(listItemitem) => {
				listItemitem.SetSynergy(synergyTable.GetCompoRate(equipmentMaterial, listItemitem.GetItemInfo().material) > 0);
				});
	}

	public bool HasSynergy(MATERIAL_TYPE synergyMaterial)
	{
		return AnyItem(
			(listItemitem) => {
				return listItemitem.GetItemInfo().GetMaterialType() == synergyMaterial;
		});
	}

	/// <summary>
	/// Only the first matching cell is updated, because ForSameItem stops at the first match.
	/// </summary>
	public void SetCount(ItemModel itemModel, int count)
	{
		ForSameItem(itemModel, (listItemitem) => { listItemitem.SetCount(count); });
	}

	public void SetEnable(ICollection<ItemModel> itemModels, bool enable)
    {
        ForSameItem(itemModels, (listItemitem) => { listItemitem.SetEnable(enable); });
	}

	public void SetSelected(ICollection<ItemModel> itemModels, bool selected)
	{
		ForSameItem(itemModels, (listItemitem) => { listItemitem.SetSelected(selected); });
	}

	private void OnOrientationChanged(OrientationManager.Orientation o)
	{
		ResizeViews(scrollView);
	}

	/// <summary>
	/// スクロールビューのアイテムを初期化する
	/// </summary>
	public void ClearElements()
	{
		scrollView.Helper.Clear(true, false);
	}

	public void TouchBegan(Vector3 inputPosition)
	{
		isTouched = true;
		touchStartedPosition = inputPosition;
	}


	/// <summary>
	/// Input is ignored unless a touch has begun and the point lies inside the scroll area.
	/// </summary>
	public void Scroll(Vector3 inputPosition, Vector3 deltaPosition)
	{
		if (!isTouched || !IsInScrollArea(inputPosition)) {
			return;
		}

		// Cells get the move when it is mostly vertical or its x part exceeds 10: (3,5) and (12,2)
		// are forwarded, (6,2) is not. The scroll view always receives it.
		if (Mathf.Abs(deltaPosition.y) > Mathf.Abs(deltaPosition.x) ||
		    Mathf.Abs(deltaPosition.x) > 10 /* 大きめに移動しているときも動かさない */)
		{
			ItemsTouchMoved(inputPosition, deltaPosition);
		}

		scrollView.Scroll(inputPosition, deltaPosition);
	}



	/// <summary>
	/// The release goes to every cell before the arrows are re-evaluated.
	/// </summary>
	public void TouchRelease(Vector3 inputPosition)
	{
		isTouched = false;

		ItemsTouchRelease(inputPosition);
		CheckScrollPosition();
	}

	public bool IsInScrollArea(Vector3 inputPosition)
	{
		return IsInScrollAreaWidth(inputPosition) && IsInScrollAreaHeight(inputPosition);
	}

	public bool IsInScrollAreaHeight(Vector3 inputPosition)
	{
		Vector3 leftTop;
		Vector3 rightBottom;

		GetScrollAreaPositions(out leftTop, out rightBottom);

		// Screen y grows upward, so the top corner has the larger y; both bounds are inclusive.
		return rightBottom.y <= inputPosition.y && inputPosition.y <= leftTop.y;
	}

	public bool IsInScrollAreaWidth(Vector3 inputPosition)
	{
		Vector3 leftTop;
		Vector3 rightBottom;

		GetScrollAreaPositions(out leftTop, out rightBottom);

		return leftTop.x <= inputPosition.x && inputPosition.x <= rightBottom.x;
	}

	private void ItemsTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		ForAllItem(
			(listItemItem) => { listItemItem.OnTouchMoved(inputPosition, deltaPosition); });
	}

	private void ItemsTouchRelease(Vector3 inputPosition)
	{
		ForAllItem(
			(listItemItem) => { listItemItem.OnTouchRelease(inputPosition); });
	}

	/// <summary>
	/// Builds the view's rectangle around its world-space centre and converts two corners through
	/// the GUI camera, so input can be tested in screen coordinates.
	/// </summary>
	private void GetScrollAreaPositions(out Vector3 leftTop,
	                                    out Vector3 rightBottom)
	{
		var rect = new Rect(scrollView.transform.position.x -
		                    (scrollView.ScrollViewSize.x / 2.0f),
		                    scrollView.transform.position.y -
		                    (scrollView.ScrollViewSize.y / 2.0f),
		                    scrollView.ScrollViewSize.x,
		                    scrollView.ScrollViewSize.y);
        
		leftTop = Singleton<GUIManager>.I.GUICamera.WorldToScreenPoint(new Vector3(rect.xMin, rect.yMax));
		rightBottom = Singleton<GUIManager>.I.GUICamera.WorldToScreenPoint(new Vector3(rect.xMax, rect.yMin));
	}

    private void ShowNoItemMessageTexts(bool enable)
    {
        noItemMessage.gameObject.SetActive(enable);
    }

	private int GetIndex(ItemModel itemModel)
	{
		// Returns -1 when no cell equals the model, which callers treat as absent.
		int index = scrollView.Helper.Items.FindIndex(
			(obj) => { ListItemItem item = obj.GetComponent<ListItemItem>(); return item.Equals(itemModel); });

		return index;
	}

	private void ForAllItem(Action<ListItemItem> proc)
	{
		foreach (var i in scrollView.Helper.Items)
		{
			var listItemItem = i.GetComponent<ListItemItem>();
			proc(listItemItem);
		}
	}

	private void ForSameItem(ItemModel itemModel, Action<ListItemItem> proc)
	{
		foreach (var i in scrollView.Helper.Items)
		{
			var listItemItem = i.GetComponent<ListItemItem>();
			if (listItemItem.Equals(itemModel))
			{
				proc(listItemItem);
				break;
			}
		}
	}

	private void ForSameItem(ICollection<ItemModel> itemModels, Action<ListItemItem> proc)
	{
		foreach (var m in itemModels)
		{
			ForSameItem(m, proc);
		}
	}

	private bool AnyItem(Predicate<ListItemItem> predicate)
	{
		foreach (var i in scrollView.Helper.Items)
		{
			var listItemItem = i.GetComponent<ListItemItem>();
			if (predicate(listItemItem))
			{
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// The checks are exclusive. Once the first cell is visible the left arrow is hidden and the
    /// last cell is not checked; otherwise the right arrow hides when the last cell is visible.
    /// </summary>
    private void CheckScrollPosition()
    {
        bool left = true;
        bool right = true;

        if (scrollView.Helper.IsItemDisplayedInViewArea(0))
        {
            left = false;
        }
        else if(scrollView.Helper.IsItemDisplayedInViewArea(scrollView.Helper.Items.Count-1))
        {
            right = false;
        }

        SetArrowsEnable(left, right);
    }

    /// <summary>
    /// These remember the last arrow state, so the punch tween plays only when the state changes,
    /// and only on the arrows being shown.
    /// </summary>
    private bool prevLeft = false;
    private bool prevRight = false;
    private void SetArrowsEnable(bool left, bool right)
    {
        leftArrow.gameObject.SetActive(left);
        rightArrow.gameObject.SetActive(right);
        if (prevLeft != left || prevRight != right)
        {
            if (left)
            {
                leftArrow.GetComponent<PunchScaleTween>().Play();
            }
            if (right)
            {
                rightArrow.GetComponent<PunchScaleTween>().Play();
            }
        }
        prevLeft = left;
        prevRight = right;
    }

}
