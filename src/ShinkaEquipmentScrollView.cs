/*
 * Presents a paged, sortable and filterable scroll list of equipment for evolution, and reports a
 * tapped item as the chosen base equipment. Init hooks the resize handler and registers the sort
 * and filter types on the sorter. SetEquipments then builds list items through the item creator,
 * gives the sorter its evolve and equipped predicates, sorts, and starts loading. The touch
 * methods pass a drag to the scroll view only after a touch has begun and only while the pointer
 * is inside the view's on-screen rectangle. When the scroll view's transform changes, ResizeViews
 * realigns the collision masks, background, sorter width and button container to the new size.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ShinkaEquipmentScrollView : MonoBehaviour
{
    [SerializeField]
    private EX2D_ScrollView scrollView = null;
    public EX2D_ScrollView ScrollView { get { return scrollView; } }

    [SerializeField]
    private PrefabLocator _scrollViewSorterLocator = null;
    /// <summary>
    /// Resolved through the locator on every access rather than cached.
    /// </summary>
    private ShinkaEquipmentScrollViewSorter scrollViewSorter
    {
        get { return _scrollViewSorterLocator.GetInstance<ShinkaEquipmentScrollViewSorter>(); }
    }

    /// <summary>
    /// Raised by OnListItemSelected with the tapped item's base equipment, unless the view is
    /// scrolling at that moment.
    /// </summary>
    public event Action<EquipmentModel> BaseEquipmentSelected;

    [SerializeField]
    private EquipmentScrollViewListItemCreator listItemCreator = null;

    [SerializeField]
    private BoxCollider collisionMaskHeader = null;
    [SerializeField]
    private BoxCollider collisionMaskFooter = null;

    [SerializeField]
    private exSpriteBorder backgroundBorder = null;
    [SerializeField]
    private exSprite[] backgroundSprites = null;
    private const float defaultBgWidth = 432.0f;
    /// <summary>
    /// Added once on each side of the view, so a view 424 wide gets a background 432 wide.
    /// </summary>
    private const float borderWidth = 4.0f;

    [SerializeField]
    private GameObject buttonContainer = null;

    public int limitItemCountInOnePage
    {
        get { return m_limitItemCountInOnePage; }
        set { m_limitItemCountInOnePage = value; }
    }
    /// <summary>
    /// Passed to the sorter in SetEquipments as the maximum number of items on one page.
    /// </summary>
    [SerializeField] private int m_limitItemCountInOnePage = 30;		// 1ページ内に表示するアイテム数の上限
    public bool applyPage
    {
        get { return m_applyPage; }
        set { m_applyPage = value; }
    }
    /// <summary>
    /// Copied to the item creator only inside SetEquipments, so a change takes effect on the next
    /// SetEquipments call.
    /// </summary>
    private bool m_applyPage = true;			// ページ付けを適用するかどうか

    [SerializeField]
    private ListItemShinkaEquipment listItemShinkaEquipmentPrefab = null;

    /// <summary>
    /// Set by TouchBegan and cleared by TouchRelease; Scroll ignores drags while it is false.
    /// </summary>
    private bool isTouched;

    public void Init()
    {
        // Removing before adding keeps repeated Init calls from subscribing ResizeViews more than
        // once.
        scrollView.ScrollViewTransformModified -= ResizeViews;
        scrollView.ScrollViewTransformModified += ResizeViews;

        // Initialized here without an item creator; SetEquipments initializes it again with the
        // creator.
        scrollViewSorter.Init(scrollView, null);
        scrollViewSorter.ResetSorter();

        // Sort types offered in the sorter, in this order.
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.ATK);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.DEF);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.HP);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.LEVEL);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.RARITY);
        scrollViewSorter.AddAvailableSortType(EQUIPMENT_SORT_TYPE.GENDER);

        // CAN_EVOLVE is answered by the CanEvolve predicate, which SetEquipments installs.
        scrollViewSorter.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.ALL);
        scrollViewSorter.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.CAN_EVOLVE);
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

    #region Update ScrollView
    /// <summary>
    /// progressions needs an entry for every model in equipmentModels, because both the item binder
    /// and the CanEvolve predicate index it directly, and a missing key throws
    /// KeyNotFoundException.
    /// </summary>
    public void SetEquipments(
        List<EquipmentModel> equipmentModels,
        Dictionary<EquipmentModel, float> progressions,
        EX2D_GUIController controller,
        CharaModels charaModels)
    {
        // The first lambda binds an equipment to a list item; the second tells whether an item
        // already shows that equipment by comparing ids.
        listItemCreator.Init(
            equipmentModels,
            (item, equipment) =>
            {
                ApplyEquipmentModelToListItem(
                    equipment,
                    item.GetComponent<ListItemShinkaEquipment>(),
                    progressions[equipment],
                    controller
                    );
            },
            (item, equipment) => (item.GetComponent<ListItemShinkaEquipment>().GetBaseEquipmentInfo().id == equipment.id),
            listItemShinkaEquipmentPrefab.gameObject
            );
        listItemCreator.applyPage = m_applyPage;

        scrollViewSorter.Init(scrollView, listItemCreator);
        scrollViewSorter.SetlimitItemCountInOnePage(limitItemCountInOnePage);

        // These lambdas capture progressions and charaModels, so the filters use the data from the
        // latest SetEquipments call.
        scrollViewSorter.CanEvolve = (equipment) => CanEvolve(equipment, progressions[equipment]);
        scrollViewSorter.IsEquiped = (equip) => IsEquiped(equip, charaModels);

        scrollViewSorter.SortByCurrentType();
        listItemCreator.StartLoad();
    }

    private void ApplyEquipmentModelToListItem(
        EquipmentModel equipment,
        ListItemShinkaEquipment listItemShinkaEquipment,
        float progression,
        EX2D_GUIController controller)
    {
        // Dereferences nextEquipment, so every listed equipment needs one; the converted model is
        // shown as the evolution result next to the base.
        listItemShinkaEquipment.SetEquipmentInfo(equipment, equipment.nextEquipment.ToEquipmentModel());
        listItemShinkaEquipment.SetProgression(progression);
        listItemShinkaEquipment.SetGUIControllerToDelegate(controller);
        // Unsubscribing first keeps a reused item from calling OnListItemSelected twice.
        listItemShinkaEquipment.ShinkaEquipmentSelected -= OnListItemSelected;
        listItemShinkaEquipment.ShinkaEquipmentSelected += OnListItemSelected;
    }
    private void OnListItemSelected(EquipmentModel equipmentModel)
    {
        // A tap that arrives while the list is scrolling is dropped, so dragging the list does not
        // select an item.
        if (IsScroll()) return;

        if (BaseEquipmentSelected != null)
            BaseEquipmentSelected(equipmentModel);
    }
    private bool CanEvolve(EquipmentModel equipmentModel, float progression)
    {
        // Both conditions must hold: progression 1.0 at level 40 of max 50 gives false, and
        // progression 0.9 at max level also gives false.
        return progression >= 1.0f && equipmentModel.level >= equipmentModel.maxLevel;
    }

    private bool IsEquiped(EquipmentModel equip, CharaModels charas)
    {
        // Checks the weapon, head and body slots of every character and matches by id, not by
        // reference.
        foreach(var c in charas.charas)
        {
            if (c.weapon != null && c.weapon.id == equip.id) return true;
            if (c.head != null && c.head.id == equip.id) return true;
            if (c.body != null && c.body.id == equip.id) return true;
        }
        return false;
    }
    #endregion

    #region Scroll
    public bool IsScroll()
    {
        return scrollView.IsScrolling();
    }
    public void TouchBegan(Vector3 inputPosition)
    {
        isTouched = true;
    }

    public void Scroll(Vector3 inputPosition, Vector3 deltaPosition)
    {
        // Each move is tested at its own position, so only the parts of a drag that lie inside the
        // view scroll it.
        if ((isTouched) && (IsInScrollArea(inputPosition)))
        {
            scrollView.Scroll(inputPosition, deltaPosition);
        }
    }
    public void TouchRelease(Vector3 inputPosition)
    {
        isTouched = false;
    }
    #endregion
    #region Collsion
    public bool IsInScrollArea(Vector3 inputPosition)
    {
        return IsInScrollAreaWidth(inputPosition) && IsInScrollAreaHeight(inputPosition);
    }
    public bool IsInScrollAreaHeight(Vector3 inputPosition)
    {
        Vector3 leftTop, rightBottom;
        GetScrollAreaPositions(out leftTop, out rightBottom);
        // Screen y grows upward, so the bottom corner has the smaller y.
        return ((rightBottom.y <= inputPosition.y) && (inputPosition.y <= leftTop.y));
    }
    public bool IsInScrollAreaWidth(Vector3 inputPosition)
    {
        Vector3 leftTop, rightBottom;
        GetScrollAreaPositions(out leftTop, out rightBottom);
        return ((leftTop.x <= inputPosition.x) && (inputPosition.x <= rightBottom.x));
    }
    private void GetScrollAreaPositions(out Vector3 leftTop, out Vector3 rightBottom)
    {
        // The rectangle is centered on the view's world position: position (0, 100) with size
        // (400, 600) spans x -200 to 200 and y -200 to 400. Its corners are then projected to
        // screen pixels through the GUI camera.
        var currentRect = new Rect(scrollView.transform.position.x - scrollView.ScrollViewSize.x / 2, scrollView.transform.position.y - scrollView.ScrollViewSize.y / 2, scrollView.ScrollViewSize.x, scrollView.ScrollViewSize.y);
        leftTop = Singleton<GUIManager>.I.GUICamera.WorldToScreenPoint(new Vector3(currentRect.xMin, currentRect.yMax));
        rightBottom = Singleton<GUIManager>.I.GUICamera.WorldToScreenPoint(new Vector3(currentRect.xMax, currentRect.yMin));
    }
    #endregion

    public void UpdateClipper()
    {
        // Updateされた時に、Clipperも再設定。
        scrollView.Helper.UpdateClipper();
        listItemCreator.RepositionItems();
    }

    public void ResizeViews()
    {
        ResizeViews(scrollView);
    }

    private void ResizeViews(EX2D_ScrollView s)
    {
        Vector2 size = scrollView.ScrollViewSize;

        if (collisionMaskHeader != null)
        {
            var pos = collisionMaskHeader.transform.localPosition;
            var cSize = collisionMaskHeader.size;
            // Places the header mask so its lower edge meets the view's top edge. For a view at y
            // 0 with height 600 and a mask 80 high, the mask goes to y 340.
            collisionMaskHeader.transform.localPosition = new Vector3(pos.x, scrollView.transform.localPosition.y + (size.y / 2) + (cSize.y / 2), pos.z);
        }
        if (collisionMaskFooter != null)
        {
            var pos = collisionMaskFooter.transform.localPosition;
            var cSize = collisionMaskFooter.size;
            // Mirrors the header below the view, which gives y -340 in the same example.
            collisionMaskFooter.transform.localPosition = new Vector3(pos.x, scrollView.transform.localPosition.y - (size.y / 2) - (cSize.y / 2), pos.z);
        }

        Vector2 scrollSize = scrollView.ScrollViewSize;
        // The border is added on each side, so a 424 x 600 view gives a 432 x 608 background.
        var width = scrollSize.x + (borderWidth * 2);
        var height = scrollView.ScrollViewSize.y + (borderWidth * 2);

        if (backgroundBorder != null)
        {
            backgroundBorder.width = width;
            backgroundBorder.height = height;
            backgroundBorder.Commit();

            var pos = backgroundBorder.transform.localPosition;
            backgroundBorder.transform.localPosition = new Vector3(pos.x, scrollView.transform.localPosition.y, pos.z);
        }
        // Every sprite in the array gets the same bordered size as the border sprite.
        foreach (var sprite in backgroundSprites)
        {
            sprite.width = width;
            sprite.height = height;
            sprite.Commit();
        }

        scrollViewSorter.UpdateSize(width);

        if (buttonContainer != null)
        {
            // Centers the container horizontally and moves it down by half the bordered height, to
            // -304 in the example above.
            buttonContainer.transform.localPosition = new Vector3(0.0f, -height / 2, buttonContainer.transform.localPosition.z);
        }

        // The clipper is refreshed last, after every size-dependent element has moved.
        scrollView.Helper.UpdateClipper(false);
    }
}
