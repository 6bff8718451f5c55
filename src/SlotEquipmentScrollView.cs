/*
 * Shows a player's non-plain equipment as a sortable, filterable, paged scrolling list and reports
 * which item the player picks. Init hooks the resize handler and sets up the sorter's sort and
 * filter options. SetEquipments then gives the list item creator a binding callback and an
 * equality callback, hands the creator to the sorter, sorts and starts loading. ResizeViews lays
 * the header and footer colliders, the background and the button row around the scroll view's
 * current size whenever its transform changes. Touch input goes through TouchBegan, Scroll and
 * TouchRelease. Scroll only moves the list between a begin and a release and only inside the
 * on-screen scroll rectangle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SlotEquipmentScrollView : MonoBehaviour
{
    private const float defaultBgWidth = 432.0f;
    private const float borderWidth = 4.0f;

    [SerializeField]
    private EX2D_ScrollView scrollView;

    /// <summary>
    /// Resolved through the locator on every read of scrollViewSorter, so each access calls
    /// GetInstance again.
    /// </summary>
    [SerializeField]
    private PrefabLocator _scrollViewSorterLocator;
    /// <summary>
    /// スクロールビューの並び替えオブジェクト
    /// </summary>
    public ShinkaEquipmentScrollViewSorter scrollViewSorter
    {
        get { return _scrollViewSorterLocator.GetInstance<ShinkaEquipmentScrollViewSorter>();}
    }

    [SerializeField]
    private EquipmentScrollViewListItemCreator listItemCreator;

    /// <summary>
    /// Passed to the sorter only inside SetEquipments, so changing it later has no effect until the
    /// next SetEquipments call.
    /// </summary>
    [SerializeField]
    private int m_limitItemCountInOnePage = 30;
    public int limitItemCountInOnePage
    {
        get { return m_limitItemCountInOnePage; }
        set { m_limitItemCountInOnePage = value; }
    }

    [SerializeField]
    private bool m_applyPage = true;
    public bool applyPage
    {
        get { return m_applyPage; }
        set { m_applyPage = value; }
    }

    [SerializeField]
    private BoxCollider collisionMaskHeader;

    [SerializeField]
    private BoxCollider collisionMaskFooter;

    [SerializeField]
    private exSpriteBorder backgroundBorder;

    [SerializeField]
    private exSprite[] backgroundSprites;

    [SerializeField]
    private GameObject buttonContainer;

    [SerializeField]
    private ListItemEquipElement listItemPrefab;


    /// <summary>
    /// Raised by OnListItemSelected with the tapped item's model, but only when the scroll view is
    /// not scrolling.
    /// </summary>
    public event Action<EquipmentModel> BaseEquipmentSelected;

    /// <summary>
    /// Set by TouchBegan and cleared by TouchRelease; Scroll ignores drags while it is false.
    /// </summary>
    private bool isTouched = false;

    public EX2D_ScrollView ScrollView
    {
        get
        {
            return scrollView;
        }
    }

    /// <summary>
    /// スクロールビューを初期化する
    /// </summary>
    public void Init()
    {
        // UpdateClipper~はInit中に呼ばれるので
        // 先にイベント設定しておく
        scrollView.ScrollViewTransformModified -= ResizeViews;
        // Removing before adding keeps exactly one subscription even if Init runs more than once.
        scrollView.ScrollViewTransformModified += ResizeViews;

        // The sorter is first set up with no list item creator; SetEquipments initialises it again
        // with the creator once there is data.
        scrollViewSorter.Init(scrollView, null);

        ResetSorter();
    }

    public void ResetSorter()
    {
        // Clears the sorter before registering, so repeated calls do not stack duplicate entries;
        // six sort types and six filter types follow.
        scrollViewSorter.ResetSorter();

        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.ATK);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.DEF);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.HP);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.LEVEL);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.RARITY);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.GENDER);

        scrollViewSorter.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.ALL);
        scrollViewSorter.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.WEAPON);
        scrollViewSorter.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.BODY);
        scrollViewSorter.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.HEAD);
        scrollViewSorter.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.FAVORITE);
        scrollViewSorter.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.EQUIPED);
    }

    public void SetParentController(EX2D_GUIController controller)
    {
        scrollView.Panel = controller;

    }

    public void SetEquipments(List<EquipmentModel> equipmentModels, Dictionary<EquipmentModel, float> progressions, EX2D_GUIController controller, List<CharaModel> charas)
    {
        // FindAll builds a new list without the items whose IsPlain() is true; the caller's list
        // is left as it was.
        var tempEquipmentModels = equipmentModels.FindAll(c => {
            return !c.IsPlain();
        });

        // The first callback fills a reused list item from an equipment model; the second matches
        // an item to a model by id.
        listItemCreator.Init(tempEquipmentModels,
            (item, equipment)=>{
                ApplyEquipmentModelToListItem(equipment, item.GetComponent<ListItemEquipElement>(), 0.0f, controller, charas);
            },
            (item, equipment) => {
                return item.GetComponent<ListItemEquipElement>().GetBaseEquipmentInfo().id == equipment.id; // 等価判定
            },
            listItemPrefab.gameObject); // 一定量のアイテムを生成しておくためのプレハブ

        listItemCreator.applyPage = true;

        // Re-initialising with the creator, the page limit and the equipped test must all happen
        // before SortByCurrentType, which orders the creator's data with them.
        scrollViewSorter.Init(scrollView, listItemCreator);
        scrollViewSorter.SetlimitItemCountInOnePage(limitItemCountInOnePage);
        scrollViewSorter.IsEquiped = (equip)=>{ return IsEquiped(equip, charas); };
        scrollViewSorter.SortByCurrentType(PageActionType.Min);

        // Loading starts last, after the data is sorted.
        listItemCreator.StartLoad();
    }
    /// <summary>
    /// Fills one list item: its model, its GUI controller, its selection handler and its equipped
    /// mark. Unsubscribing first stops an item that is bound again from firing OnListItemSelected
    /// twice.
    /// </summary>
    private void ApplyEquipmentModelToListItem(EquipmentModel equipment, ListItemEquipElement listItem, float progression, EX2D_GUIController controller, List<CharaModel> charas)
    {
        listItem.SetEquipmentInfo(equipment);
        listItem.SetGUIControllerToDelegate(controller);
        // イベントを上書きしてたのを再登録
        listItem.EquipmentSelected -= OnListItemSelected;
        listItem.EquipmentSelected += OnListItemSelected;

        bool isEquiped = false;
        // An item counts as equipped when any character's weapon, head or body has the same id;
        // the loop stops at the first match.
        foreach(var c in charas){
            isEquiped = (c.weapon != null && c.weapon.id == equipment.id)
                || (c.head != null && c.head.id == equipment.id)
                || (c.body != null && c.body.id == equipment.id);
            if (isEquiped) break;
        }
        listItem.SetEquiped(isEquiped);
    }

    private void OnListItemSelected(EquipmentModel equipmentModel)
    {
        // A tap that ends a drag is not a selection, so nothing is raised while the list is still
        // scrolling.
        if (!IsScroll())
        {
            if (BaseEquipmentSelected != null)
            {
                BaseEquipmentSelected(equipmentModel);
            }
        }
    }

    public bool IsScroll()
    {
        return scrollView.IsScrolling();
    }

    public void TouchBegan(Vector3 inputPosition)
    {
        this.isTouched = true;
    }

    public void Scroll(Vector3 inputPosition, Vector3 deltaPosition)
    {
        // inputPosition is compared against screen-space corners, so it must be in screen pixels.
        if (this.isTouched && IsInScrollArea(inputPosition))
        {
            scrollView.Scroll(inputPosition, deltaPosition);
        }
    }

    public void TouchRelease(Vector3 inputPosition)
    {
        this.isTouched = false;
    }


    public bool IsInScrollArea(Vector3 inputPosition)
    {
        return IsInScrollAreaWidth(inputPosition) && IsInScrollAreaHeight(inputPosition);
    }

    public bool IsInScrollAreaHeight(Vector3 inputPosition)
    {
        Vector3 leftTop, rightBottom;
        GetScrollAreaPositions(out leftTop, out rightBottom);

        // Screen y grows upward, so the bottom corner's y is the lower bound and the top corner's
        // y is the upper bound.
        return rightBottom.y <= inputPosition.y && inputPosition.y <= leftTop.y;
    }

    public bool IsInScrollAreaWidth(Vector3 inputPosition)
    {
        Vector3 leftTop, rightBottom;
        GetScrollAreaPositions(out leftTop, out rightBottom);

        return leftTop.x <= inputPosition.x && inputPosition.x <= rightBottom.x;
    }

    private void GetScrollAreaPositions(out Vector3 leftTop, out Vector3 rightBottom)
    {
        // Builds a world-space rectangle centred on the scroll view's position. For example,
        // centre (0, 0) and size (400, 600) give x from -200 to 200 and y from -300 to 300.
        Rect scrollRect = new Rect(scrollView.transform.position.x - scrollView.ScrollViewSize.x / 2, scrollView.transform.position.y - scrollView.ScrollViewSize.y / 2, scrollView.ScrollViewSize.x, scrollView.ScrollViewSize.y);

        // The top-left and bottom-right corners are projected through the GUI camera, giving the
        // screen bounds that the two IsInScrollArea checks use.
        leftTop = GUIManager.I.GUICamera.WorldToScreenPoint(new Vector3(scrollRect.xMin, scrollRect.yMax));
        rightBottom = GUIManager.I.GUICamera.WorldToScreenPoint(new Vector3(scrollRect.xMax, scrollRect.yMin));
    }

    public void UpdateClipper()
    {
        scrollView.Helper.UpdateClipper(true);
        listItemCreator.RepositionItems();
    }

    public void ResizeViews()
    {
        ResizeViews(scrollView);
    }
    /// <summary>
    /// The parameter is not read; every size and position comes from the scrollView field.
    /// </summary>
    private void ResizeViews(EX2D_ScrollView s)
    {
        Vector2 scrollViewSize = scrollView.ScrollViewSize;

        if (collisionMaskHeader != null)
        {
            var headerPos = collisionMaskHeader.transform.localPosition;
            var headerSize = collisionMaskHeader.size;
            // Puts the header directly above the view. For example, view y 0, height 600 and
            // header height 40 give header y = 0 + 300 + 20 = 320; the footer below mirrors this
            // at -320.
            collisionMaskHeader.transform.localPosition = new Vector3(headerPos.x, scrollView.transform.localPosition.y + scrollViewSize.y / 2 + headerSize.y / 2, headerPos.z);
        }

        if (collisionMaskFooter != null)
        {
            var footerPos = collisionMaskFooter.transform.localPosition;
            var footerSize = collisionMaskFooter.size;
            collisionMaskFooter.transform.localPosition = new Vector3(footerPos.x, scrollView.transform.localPosition.y - scrollViewSize.y / 2 - footerSize.y / 2, footerPos.z);
        }

        // The background is the view plus a border on each side, so a width of 424 becomes 424 + 4
        // * 2 = 432.
        float width = scrollView.ScrollViewSize.x + borderWidth * 2;
        float height = scrollView.ScrollViewSize.y + borderWidth * 2;

        if (backgroundBorder != null)
        {
            backgroundBorder.width = width;
            backgroundBorder.height = height;
            backgroundBorder.Commit();

            Vector3 pos = backgroundBorder.transform.localPosition;
            backgroundBorder.transform.localPosition = new Vector3(pos.x, scrollView.transform.localPosition.y, pos.z);
        }

        foreach (var sprite in backgroundSprites)
        {
            sprite.width = width;
            sprite.height = height;
            sprite.Commit();
        }

        if (scrollViewSorter != null)
        {
            // Sorter controls are sized to the same bordered width.
            this.scrollViewSorter.UpdateSize(width);
        }

        if (buttonContainer != null)
        {
            // The button row is centred horizontally at the bottom edge of the bordered
            // background.
            buttonContainer.transform.localPosition = new Vector3(0.0f, -height / 2, buttonContainer.transform.localPosition.z);
        }

        // The clipper is refreshed last so that it reflects the final layout.
        scrollView.Helper.UpdateClipper(false);
    }

    /// <summary>
    /// Handed to the sorter in SetEquipments and uses the same weapon, head and body id match as
    /// ApplyEquipmentModelToListItem.
    /// </summary>
    private bool IsEquiped(EquipmentModel equip, List<CharaModel> charas){
        foreach(var c in charas){
            if (c.weapon != null && c.weapon.id == equip.id) return true;
            if (c.head != null && c.head.id == equip.id) return true;
            if (c.body != null && c.body.id == equip.id) return true;
        }
        return false;
    }
}
