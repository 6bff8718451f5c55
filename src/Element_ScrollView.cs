/*
 * Fills an EX2D scroll view with element list items and keeps the frame around it laid out.
 * LoadElement and LoadElementForElementEquip each hook ResizeViews to the view's transform-change
 * event. They then give the list item creator the element list, a per-item apply callback, an id
 * match test and a prefab. Next they set up the sorter and sort, and only then start the creator
 * loading, so sort settings are in place when items are built. The apply callbacks bind the
 * caller's tap and long-press handlers to each item. Equip masks depend on state stored by
 * SetSelectedEquipment. ResizeViews sizes the header and footer masks, background and button bar
 * from the view size.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Element_ScrollView : MonoBehaviour
{
    public const string SORT_BUTTON_NAME = "ButtonSort";
    public const string CONDITION_BUTTON_NAME = "ButtonCondition";

    /// <summary>
    /// Equipment and slot that list items are checked against for the can-equip mask; they are set
    /// only through SetSelectedEquipment. The slot index starts at 0, so it is the null equipment
    /// field that keeps masks off until a selection is made.
    /// </summary>
    private EquipmentModel m_CurrentSelectedEquipment;
    private int m_CurrentSelectedSlotIndex;

    public EX2D_ScrollView scrollView;

    [SerializeField]
    ElementScrollViewListItemCreator listItemCreator;

    [SerializeField]
    ListItemEquipment listItemEquipmentPrefab;

    [SerializeField]
    ListItemCategory listItemCategoryPrefab;

	[SerializeField]
	ListItemShinkaElement listItemShinkaPrefab;

    /// <summary>
    /// Page size handed to the sorter by LoadElement; LoadElementForElementEquip does not pass it
    /// on.
    /// </summary>
    [SerializeField]
    int m_limitItemCountInOnePage = 30;
    public int limitItemCountInOnePage
    {
        get { return m_limitItemCountInOnePage; }
        set { m_limitItemCountInOnePage = value; }
    }
	
	[SerializeField]
	BoxCollider collisionMaskHeader;
	
	[SerializeField]
	BoxCollider collisionMaskFooter;
	
	[SerializeField]
	exSpriteBorder backgroundBorder;
	
	[SerializeField]
	exSprite[] backgroundSprites;
	
	[SerializeField]
	GameObject buttonContainer;

	const float defaultBgWidth = 432f;
	const float borderWidth = 8f;

    /// <summary>
    /// Copied onto the list item creator by LoadElement before loading starts.
    /// </summary>
    [SerializeField]
    bool m_applyPage = true;
    public bool applyPage
    {
        get { return m_applyPage; }
        set { m_applyPage = value; }
    }

    List<CharaModel> m_ChacheCharaModels;
    /// <summary>
    /// Element list last handed to the list item creator. In LoadElement it is a copy without
    /// zero-count entries; in LoadElementForElementEquip it is the caller's own list, zero counts
    /// included.
    /// </summary>
    List<ElementModel> m_CacheElements;

    // JSONを参照できるようなら静的でいいやつ
    [SerializeField]
    PrefabLocator m_ScrollViewSorterLocator;

    /// <summary>
    /// Looked up through the locator on every access, so each call below goes to whatever instance
    /// the locator returns at that moment.
    /// </summary>
    ElementScrollViewSorter ScrollViewSorter
    {
        get { return m_ScrollViewSorterLocator.GetInstance<ElementScrollViewSorter>(); }
    }

    void Start()
    {
        // Brings the clipper in line with the view before any items are loaded.
        scrollView.Helper.UpdateClipper();
    }
    /// <summary>
    ///     スクロールビュー内のエレメントをリストから完全に消し去る
    /// </summary>
    ///   <param name="ListItem"></param>
    public void RemoveItem(GameObject ListItem)
    {
        // Deactivating after removal stops the GameObject rendering and taking input; it is not
        // destroyed here.
        scrollView.Helper.RemoveItem(ListItem);// コレで消えるっぽい
        ListItem.gameObject.SetActive(false);
    }

    /// <summary>
    ///     スクロールビュー内にElementItemを表示する
    /// </summary>
    ///   <param name="models"></param>
    ///   <param name="controller"></param>
    ///   <param name="onElementSelected"></param>
    public void LoadElement(
        ElementModels models, 
        EX2D_GUIController controller, 
        OnButtonPressedDelegate onElementSelected,
        OnButtonLongPressedDelegate onElementSelectedLong)
    {
        // Removing before adding keeps ResizeViews subscribed only once even when a load method
        // runs repeatedly.
        scrollView.ScrollViewTransformModified -= ResizeViews;
        scrollView.ScrollViewTransformModified += ResizeViews;

        m_CacheElements = new List<ElementModel>(models.elements);
        // Elements with a count of 0 or less are dropped, so they never get a list item in this
        // mode.
        m_CacheElements.RemoveAll(e => e.count <= 0);

        // The creator gets the data, a callback that fills an item for one element, a test that
        // matches an item to an element by id, and the prefab used to create items.
        listItemCreator.Init(m_CacheElements, 
            (GameObject item, ElementModel element) =>
            {
                ApplyElementModelToListItem(
                    element, 
                    item.GetComponent<ListItemEquipment>(),
                    controller,
                    (EX2D_Button btn) => { onElementSelected(btn); },
                    (EX2D_Button btn) => { onElementSelectedLong(btn); }
                );
            }, 
            delegate(GameObject item, ElementModel element)
             {
                 return item.GetComponent<ListItemEquipment>().element.id == element.id;
             },
            listItemEquipmentPrefab.gameObject
        );

        // Paging, page size and sort are all configured before StartLoad, so the first load
        // already uses the current sort type and page limit.
        listItemCreator.applyPage = applyPage;
        ScrollViewSorter.Init(scrollView, listItemCreator);
        ScrollViewSorter.SetlimitItemCountInOnePage(limitItemCountInOnePage);
        ScrollViewSorter.SortByCurrentType();
        
        listItemCreator.StartLoad();
    }

    /// <summary>
    ///     ListItemEquipmentにエレメント情報やタッチイベントを渡すメソッド
    /// </summary>
    ///   <param name="model"></param>
    ///   エレメント情報
    ///   <param name="listItemEquipment"></param>
    ///   ここにエレメント情報は表示されます
    ///   <param name="icon_tapped_event"></param>
    ///   ここにエレメント選択後の処理いれてください
    private void ApplyElementModelToListItem(
        ElementModel model, 
        ListItemEquipment listItemEquipment, 
        EX2D_GUIController controller, 
        OnButtonPressedDelegate icon_tapped_event,
        OnButtonLongPressedDelegate icon_longtapped_event)
    {
        listItemEquipment.Reset();
        listItemEquipment.SetElementData(model);
        listItemEquipment.SetNoText();
        listItemEquipment.SetCountText();
        listItemEquipment.ButtonEnable(true);
        // Old delegates are removed first, because the item's button may still be bound for
        // another element; without this one tap could fire several handlers.
        listItemEquipment.GetComponent<EX2D_Button>().RemovelAllDelegate();
        listItemEquipment.GetComponent<EX2D_Button>().SetOnPressedDelegate(icon_tapped_event);
        listItemEquipment.GetComponent<EX2D_Button>().SetOnLongPressDelegate(icon_longtapped_event);

        // The mask is applied only when the controller's exact runtime type is Menu_ElementEquip
        // (a subclass does not match), an equipment is selected and the slot index is not
        // negative.
        if ((controller.GetType() == typeof(Menu_ElementEquip)) 
            && (m_CurrentSelectedEquipment != null)
            && (m_CurrentSelectedSlotIndex >= 0))
        {
            ApplyCanEquipMask(listItemEquipment);
        }
    }

    private void ApplyCanEquipMask(ListItemEquipment listItemEquipment)
    {
        var isEquipable = ElementHelper.CanSetElementToSpecifiedSlot(
            listItemEquipment.element, 
            m_CurrentSelectedEquipment, 
            m_CurrentSelectedSlotIndex);

        // Items that cannot go into the selected slot get a mask drawn under their frame;
        // equipable ones have it cleared.
        listItemEquipment.SetMaskUnderFrame(!isEquipable);
    }

    /// <summary>
    /// Re-runs the equip check on every item the view helper currently holds, so masks follow a new
    /// SetSelectedEquipment without reloading the list.
    /// </summary>
    public void ResetAllCanEquipMask()
    {
        scrollView.Helper.Items.ForEach(obj =>
        {
            var listItemEquipment = obj.GetComponent<ListItemEquipment>();
            ApplyCanEquipMask(listItemEquipment);
        });
    }

    public void LoadElementForElementEquip(
        ElementModels models, 
        EX2D_GUIController controller, 
        OnButtonPressedDelegate onElementSelected,
        OnButtonLongPressedDelegate onElementSelectedLong)
    {
        scrollView.ScrollViewTransformModified -= ResizeViews;
        scrollView.ScrollViewTransformModified += ResizeViews;

        // The caller's list is used as it is, without the zero-count filter that LoadElement
        // applies.
        m_CacheElements = models.elements;

        listItemCreator.Init(m_CacheElements, (GameObject item, ElementModel element) => {
                ApplyElementModelToListItemForElementEquip(
                    element, 
                    item.GetComponent<ListItemShinkaElement>(),
                    controller,
                        (EX2D_Button btn) => { onElementSelected(btn); },
                        (EX2D_Button btn) => { onElementSelectedLong(btn); }
				);
			},
			delegate(GameObject item, ElementModel element) 
			{
				// Items in this mode are ListItemShinkaElement, so the match reads the id from
				// that item's element info.
				return item.GetComponent<ListItemShinkaElement>().GetElementInfo().id == element.id;
            },
			listItemShinkaPrefab.gameObject
		);

        // The sorter gets no list item creator in this mode, and no page limit is set.
        ScrollViewSorter.Init(scrollView, null);
        ScrollViewSorter.SortByCurrentType();

		listItemCreator.StartLoad();
	}

	private void ApplyElementModelToListItemForElementEquip(
        ElementModel model,
        ListItemShinkaElement listItem,
        EX2D_GUIController controller,
        OnButtonPressedDelegate icon_tapped_event,
        OnButtonPressedDelegate icon_longtapped_event)
    {
        // Clears any equipment-select handlers already on the item before new ones are attached.
        listItem.RemoveEquipmentSelectEvent();
        listItem.SetElementInfo(model, true, false, model.count);
        listItem.SetGUIControllerToDelegate(controller);
		listItem.EquipmentSelected -= (ElementModel) => 
		{
			icon_tapped_event(listItem.GetComponent<EX2D_Button>());
		};
		// A selection on the item is forwarded to the caller's tap handler with the item's own
		// button, so the handler gets the same argument as in the LoadElement path.
		listItem.EquipmentSelected += (ElementModel) => 
		{
			icon_tapped_event(listItem.GetComponent<EX2D_Button>());
		};

        listItem.EquipmentSelectedLong -= (ElementModel) => 
        {
            icon_longtapped_event(listItem.GetComponent<EX2D_Button>());
        };
        // Long presses are forwarded the same way, to the long-press handler.
        listItem.EquipmentSelectedLong += (ElementModel) => 
        {
            icon_longtapped_event(listItem.GetComponent<EX2D_Button>());
        };
    }

    /// <summary>
    ///     ListItemCategoryにElementModelの情報を入力し、表示させるメソッド
    /// </summary>
    ///   <param name="elements"></param>
    ///   <param name="icon_select_event"></param>
    ///   <param name="icon_tapped_event"></param>
    public IEnumerator AddListElementsCategory(List<ElementModel> elements, EX2D_GUIController controller, OnListItemEquipmentSelected icon_select_event = null, OnButtonPressedDelegate icon_tapped_event = null)
    {
        // Coroutine that groups elements by the id of their first skill, so every element needs at
        // least one skill. Each group becomes one category item. Groups are added in descending
        // skill id, and elements within a group in descending element id. Example: first-skill ids
        // 3, 7 and 5 give categories in the order 7, 5, 3.
        var index = 0;
        Dictionary<int, List<ElementModel>> dict = new Dictionary<int, List<ElementModel>>();

        List<ElementModel> element_list = new List<ElementModel>(elements);

        //--- 初期化 ---//
        element_list.ForEach(elem =>
        {
            int id = elem.skills[0].id;
            if (dict.ContainsKey(id) == false)
            {
                List<ElementModel> tmp = new List<ElementModel>();
                tmp.Clear();
                dict.Add(id, tmp);
            }
            dict[id].Add(elem);
        });

        //------ 特性ID（キー）に降順でソート -----//
        List<int> key_list = dict.Keys.ToList();
        // The negated difference gives descending order.
        key_list.Sort((a, b) =>
        {
            return -(a - b);
        });

        foreach (int key in key_list)
        {
            List<ElementModel> list = new List<ElementModel>();

            if (dict.TryGetValue(key, out list))
            {
                //------- IDで降順に並び替えする --------//
                list.Sort((a, b) =>
                {
                    return -(a.id - b.id);
                });

                //--------------- Category作る  -----------------------//
                ListItemCategory item_cate = Instantiate(listItemCategoryPrefab) as ListItemCategory;
                item_cate.ClearItemList();

                foreach (ElementModel element in list)
                {
                    // Zero-count elements are skipped, but their category is still created and
                    // added even when none remain in it.
                    if (element.count <= 0)
                    {
                        continue;
                    }

                    item_cate.AddElementment(element);
                }

                item_cate.UpdateElement();
                scrollView.Helper.AddItem(item_cate.gameObject, false, true);
            }

            // Yields one frame after each category, so a long list is built over several frames.
            yield return null;
        }

        // Once all categories are added, the content size, start position and scroll position are
        // recomputed for the final content.
        scrollView.Helper.UpdateScrollContentSize(0, 0);
        scrollView.Helper.UpdateStartPosition();
        scrollView.Helper.ScrollView.ResetScrollPos();
    }

    public void Open(EX2D_GUIController controller, bool use_sort = false, bool use_condition = false)
    {
        // Activates the view and binds it to the controller as its panel; it re-sorts only when
        // use_sort is true.
        gameObject.SetActive(true);

        if (scrollView != null) scrollView.Panel = controller;

        if (scrollView.Helper != null)
        {
            scrollView.Helper.UpdateClipper();
        }

        if (ScrollViewSorter != null)
        {
            if (use_sort)
            {
                ScrollViewSorter.SortByCurrentType();
            }
        }
    }

    public void Close(bool clear = true)
    {
        // Clearing is the default; pass false to keep the items for the next Open.
        if (clear) scrollView.Helper.Clear(false, false);
        gameObject.SetActive(false);
    }

    public bool IsScroll()
    {
        // A missing scroll view counts as not scrolling.
        if (scrollView == null) return false;

        return (scrollView.IsScrolling());
    }

    public void SetOffset(Vector3 offset)
    {
        // Moves every direct child by the offset, then refreshes the clipper so clipping follows
        // the moved view.
        foreach (Transform child in transform)
        {
            child.localPosition += offset;
        }

        if (scrollView.Helper != null)
        {
            scrollView.Helper.UpdateClipper();
        }
    }

    public void AddAvailableFilterType(ELEMENT_FILTER_TYPE filterType)
    {
        ScrollViewSorter.AddAvailableFilterType(filterType);
    }

    public void AddAvailableSortType(ELEMENT_SORT_TYPE sortType)
    {
        ScrollViewSorter.AddAvailableSortType(sortType);
    }

    public void EnableButtonFilter(bool enable)
    {
        ScrollViewSorter.showFilterButton = enable;
    }

    public void EnableButtonSort(bool enable)
    {
        ScrollViewSorter.showSortButton = enable;
    }

    public void ResetSorter()
    {
        ScrollViewSorter.ResetSorter();
    }

    public void EnableSorter(bool filter, bool sort)
    {
        ScrollViewSorter.EnableButton(filter, sort);
    }

    public void EnablePage(bool enable)
    {
        ScrollViewSorter.EnablePage(enable);
    }

    public void ResizeViews()
    {
        ResizeViews(scrollView);
    }
	
	private void ResizeViews(EX2D_ScrollView s)
    {
        // Lays out the frame from the view's size and y position. Example: a view at y 0 with
        // height 400 and a header mask 40 high puts the header at y 220. A footer 40 high goes to
        // y -220, so both sit just outside the view's top and bottom edges.
        var sizeView = scrollView.ScrollViewSize;

        if (collisionMaskHeader != null)
		{
            var pos = collisionMaskHeader.transform.localPosition;
			var size = collisionMaskHeader.size;

            collisionMaskHeader.transform.localPosition = 
                    new Vector3(pos.x, scrollView.transform.localPosition.y + (sizeView.y / 2f) + (size.y / 2f), pos.z);
		}

		if (collisionMaskFooter != null)
		{
            var pos = collisionMaskFooter.transform.localPosition;
			var size = collisionMaskFooter.size;

            collisionMaskFooter.transform.localPosition =
                    new Vector3(pos.x, scrollView.transform.localPosition.y - (sizeView.y / 2f) - (size.y / 2f), pos.z);
		}

		// The background is the view size plus an 8-unit border on each side; a 400 by 600 view
		// gives 416 by 616.
		var width = scrollView.ScrollViewSize.x + (borderWidth * 2);
		var height = scrollView.ScrollViewSize.y + (borderWidth * 2);

		if (backgroundBorder != null)
        {
            backgroundBorder.width = width;
            backgroundBorder.height = height;
            backgroundBorder.Commit();

            var pos = backgroundBorder.transform.localPosition;
			backgroundBorder.transform.localPosition = new Vector3(pos.x, scrollView.transform.localPosition.y, pos.z);
		}
		
		foreach (var sprite in backgroundSprites)
        {
            sprite.width = width;
            sprite.height = height;
            sprite.Commit();
        }

        // The sorter is sized to the background width.
        ScrollViewSorter.UpdateSize(width);

        if (buttonContainer != null)
        {
            // Centred horizontally and placed on the bottom edge of the background.
            buttonContainer.transform.localPosition = new Vector3(0f, -height / 2f, buttonContainer.transform.localPosition.z);
        }

        // The clipper and content size are refreshed last because they depend on the new view
        // size.
        scrollView.Helper.UpdateClipper(true);
        scrollView.Helper.UpdateScrollContentSize(0, 0);
    }

    public void UpdateClipper(bool force = false)
    {
        scrollView.Helper.UpdateClipper(force);
    }

    void OnDrawGizmos()
    {
        // Runs only while not playing, so the Scene view shows the frame resized to the current
        // view size.
        if (Application.isPlaying) return;
        
        ResizeViews(scrollView);
    }

    public void SetSelectedEquipment(EquipmentModel selectedEquipment, int selectedSlotIndex)
    {
        // Only stores the values; existing items keep their masks until they are applied again or
        // ResetAllCanEquipMask runs.
        m_CurrentSelectedEquipment = selectedEquipment;
        m_CurrentSelectedSlotIndex = selectedSlotIndex;
    }
}
