/*
 * Generic base for a filter and sort bar over a scroll view. It keeps ordered lists of the
 * available filter and sort enum values, with a current index into each, and cycles them from
 * buttons. It applies them either through an optional list item creator, which also handles
 * paging, or directly through the scroll view's helper. Init must run first: it stores the scroll
 * view, wires the button delegates and the transform-modified event, then runs InitImpl and
 * SetupViews. SortByCurrentType is the central path, and subclasses supply the labels, predicate,
 * comparison and GameObject converter it uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class ScrollViewSorterBase<FilterEnum, SortEnum, ModelT> : MonoBehaviour
    where FilterEnum : struct, IConvertible, IComparable, IFormattable
    where SortEnum : struct, IConvertible, IComparable, IFormattable
{
    [SerializeField] protected EX2D_Button buttonFilter;
    [SerializeField] protected TextMeshHelper textFilterType;
    [SerializeField] protected EX2D_Button buttonSort;
    [SerializeField] protected TextMeshHelper textSortType;
    [SerializeField] protected GameObject backgroundSprite;

    /// <summary>
    /// When true, every transform change of the scroll view reruns the sort and jumps to the first
    /// page.
    /// </summary>
    [SerializeField] private bool resortOnScrollViewTransformModified = true;

    [SerializeField] protected TextMeshHelper textPage;
    [SerializeField] protected EX2D_Button changePageRight;
    [SerializeField] protected EX2D_Button changePageLeft;
    [SerializeField] protected EX2D_Button changePageMin;
    [SerializeField] protected EX2D_Button changePageMax;

    protected EX2D_ScrollView scrollView;
    private ScrollViewListItemCreatorBase<ModelT> listItemCreator;

    public bool showFilterButton = true;
    public bool showSortButton = true;

    /// <summary>
    /// List order is the order the buttons cycle through, and the current indexes point into these
    /// lists.
    /// </summary>
    private List<FilterEnum> availableFilterTypeList = new List<FilterEnum>();
    private List<SortEnum> availableSortTypeList = new List<SortEnum>();
    private int currentFilterTypeIndex = 0;
    private int currentSortTypeIndex = 0;

    /// <summary>
    /// Returns default(FilterEnum) when no filter types have been added, so it can be read before
    /// setup.
    /// </summary>
    public FilterEnum currentFilterType
    {
        get
        {
            if (availableFilterTypeList.Count <= 0)
            {
                return default(FilterEnum);
            }
            return availableFilterTypeList[currentFilterTypeIndex];
        }
    }

    public SortEnum currentSortType
    {
        get
        {
            if (availableSortTypeList.Count <= 0)
            {
                return default(SortEnum);
            }
            return availableSortTypeList[currentSortTypeIndex];
        }
    }

    /// <summary>
    /// With a null listItemCreator, filtering and sorting go straight through scrollView.Helper,
    /// and the paging methods do nothing.
    /// </summary>
    public void Init(EX2D_ScrollView scrollView, ScrollViewListItemCreatorBase<ModelT> listItemCreator = null)
    {
        this.scrollView = scrollView;
        this.listItemCreator = listItemCreator;

        if (buttonFilter != null)
        {
            buttonFilter.SetOnPressedDelegate(OnFilterButtonPressed);
        }
        if (buttonSort != null)
        {
            buttonSort.SetOnPressedDelegate(OnSortButtonPressed);
        }

        if (changePageLeft != null)
        {
            changePageLeft.SetOnPressedDelegate(OnPageBackButtonPressed);
        }
        if (changePageRight != null)
        {
            changePageRight.SetOnPressedDelegate(OnPageUpButtonPressed);
        }
        if (changePageMax != null)
        {
            changePageMax.SetOnPressedDelegate(OnPageMaxButtonPressed);
        }
        if (changePageMin != null)
        {
            changePageMin.SetOnPressedDelegate(OnPageMinButtonPressed);
        }

        // Removing the handler before adding it keeps repeated Init calls from subscribing twice.
        scrollView.ScrollViewTransformModified -= OnScrollViewSizeModified;
        scrollView.ScrollViewTransformModified += OnScrollViewSizeModified;

        // InitImpl runs before SetupViews, so any types the subclass adds there are reflected in
        // the visibility of the buttons and labels.
        InitImpl();
        SetupViews();
    }

    public void EnablePage(bool enable)
    {
        if (changePageMin != null)
        {
            changePageMin.gameObject.SetActive(enable);
        }
        if (changePageLeft != null)
        {
            changePageLeft.gameObject.SetActive(enable);
        }
        if (changePageRight != null)
        {
            changePageRight.gameObject.SetActive(enable);
        }
        if (changePageMax != null)
        {
            changePageMax.gameObject.SetActive(enable);
        }
        if (textPage != null)
        {
            textPage.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Calls the creator without a null check, so Init must have been given a non-null creator.
    /// </summary>
    public void SetlimitItemCountInOnePage(int limit)
    {
        listItemCreator.SetlimitItemCountInOnePage(limit);
    }

    /// <summary>
    /// The creator reports the page bounds through the first callback, which updates the arrows,
    /// and the page numbers through the second, which updates the page text.
    /// </summary>
    public void SetPage(PageActionType type)
    {
        if (listItemCreator != null)
        {
            listItemCreator.Page(type, delegate(int currentPage, int maxPage, int minPage)
                {
                    CheckArrowEnable(currentPage, maxPage, minPage);
                }, delegate(int nowPage, int totalPage, bool enable)
                {
                    SetText(nowPage, totalPage, enable);
                });
        }
    }

    /// <summary>
    /// Acts only when all four arrow buttons are assigned. Left and min are hidden at or below
    /// minPage, and right and max at or above maxPage. For example, current 1, min 1, max 3 hides
    /// left and min but shows right and max; a single page where min = max = current hides all
    /// four.
    /// </summary>
    public void CheckArrowEnable(int currentPage, int maxPage, int minPage)
    {
        if(changePageMin != null && changePageLeft != null && changePageRight != null && changePageMax != null)
        {
            bool minmax = false;
            if(currentPage <= minPage)
            {
                minmax = true;
            }
            changePageLeft.gameObject.SetActive(!minmax);
            changePageMin.gameObject.SetActive(!minmax);

            minmax = false;
            if(currentPage >= maxPage)
            {
                minmax = true;
            }
            changePageRight.gameObject.SetActive(!minmax);
            changePageMax.gameObject.SetActive(!minmax);
        }
    }

    /// <summary>
    /// When enable is true, the localized page message is formatted with nowPage and totalPage, for
    /// example 2 and 5, then decoded.
    /// </summary>
    public void SetText(int nowPage, int totalPage, bool enable)
    {
        if (textPage != null)
        {
            if (enable)
            {
                textPage.gameObject.SetActive(enable);
                textPage.SetText(GameString.DecodeString(String.Format(GameString.GetString(Message.Common_msg.EQUIP_PAGE), nowPage, totalPage)));
            }
            else
            {
                textPage.gameObject.SetActive(enable);
            }
        }
    }

    /// <summary>
    /// Resizes an exSprite if the background has one; otherwise it tries an exSpriteBorder. Only
    /// the first match is changed and committed.
    /// </summary>
    public void UpdateSize(float width)
    {
        exSprite sprite = backgroundSprite.GetComponent<exSprite>();
        if (sprite != null)
        {
            sprite.width = width;
            sprite.Commit();
            return;
        }

        exSpriteBorder spriteBorder = backgroundSprite.GetComponent<exSpriteBorder>();
        if (spriteBorder != null)
        {
            spriteBorder.width = width;
            spriteBorder.Commit();
            return;
        }
    }

    /// <summary>
    /// Clears both type lists and resets both indexes to 0. Visibility and labels are refreshed
    /// only when types are added again.
    /// </summary>
    public void ResetSorter()
    {
        currentFilterTypeIndex = 0;
        currentSortTypeIndex = 0;
        availableFilterTypeList.Clear();
        availableSortTypeList.Clear();
    }

    /// <summary>
    /// Each add refreshes the views. A value added twice appears twice in the cycle.
    /// </summary>
    public void AddAvailableFilterType(FilterEnum filterType)
    {
        availableFilterTypeList.Add(filterType);
        SetupViews();
    }

    public void AddAvailableSortType(SortEnum sortType)
    {
        availableSortTypeList.Add(sortType);
        SetupViews();
    }

    /// <summary>
    /// Selects the first entry that compares equal. If there is none, it logs an error and keeps
    /// the current index. It does not re-sort; call SortByCurrentType afterwards.
    /// </summary>
    public void SetFilterType(FilterEnum filterType)
    {
        int index = availableFilterTypeList.FindIndex(e => e.CompareTo(filterType) == 0);
        if (index < 0)
        {
            Debug.LogError("[ScrollViewSorterBase] " + filterType.ToString() + " is not available.");
            return;
        }
        currentFilterTypeIndex = index;
    }

    public void SetSortType(SortEnum sortType)
    {
        int index = availableSortTypeList.FindIndex(e => e.CompareTo(sortType) == 0);
        if (index < 0)
        {
            Debug.LogError("[ScrollViewSorterBase] " + sortType.ToString() + " is not available.");
            return;
        }
        currentSortTypeIndex = index;
    }

    public void SortByCurrentType()
    {
        SortByCurrentType(PageActionType.None);
    }

    /// <summary>
    /// Advances the sort type until the subclass accepts the filter and sort pair. When either list
    /// is empty the check passes at once, so SwitchSortType is never reached with a zero count
    /// here.
    /// </summary>
    public void SortByCurrentType(PageActionType type)
    {
        while (!IsAvailableCombination())
        {
            SwitchSortType();
        }

        // Labels are refreshed after the loop, because the loop may have changed the sort type.
        if (textSortType != null)
        {
            textSortType.SetKey(GetSortTypeText(currentSortType));
        }
        if (textFilterType != null)
        {
            textFilterType.SetKey(GetFilterTypeText(currentFilterType));
        }

        // The helper path needs GameObjectConverter to turn each item GameObject into a model for
        // the predicate and the comparison.
        if(listItemCreator != null)
        {
            listItemCreator.Filter(FilterPredicate);
            listItemCreator.Sort(SortComparison);
        }
        else
        {
            scrollView.Helper.Filter<ModelT>(FilterPredicate, GameObjectConverter);
            scrollView.Helper.Sort<ModelT>(SortComparison, GameObjectConverter);
        }

        // The parameterless overload passes None, which re-sorts without changing the page.
        if(type != PageActionType.None)
        {
            SetPage(type);
        }

        // After reordering, the content size and start position are recomputed and the scroll
        // position is reset, so the view starts from the top of the new order.
        scrollView.Helper.UpdateScrollContentSize(0, 0);
        scrollView.Helper.UpdateStartPosition();
        scrollView.ResetScrollPos();

        OnSorted();
    }

    protected abstract void InitImpl();
    protected abstract void SetupViewsImpl();
    protected abstract void OnSorted();
    protected abstract Message.Common_msg GetFilterTypeText(FilterEnum filterType);
    protected abstract Message.Common_msg GetSortTypeText(SortEnum sortType);
    protected abstract bool FilterPredicate(ModelT obj);
    protected abstract int SortComparison(ModelT x, ModelT y);
    protected abstract ModelT GameObjectConverter(GameObject obj);

    protected abstract bool IsAvailableCombinationImpl();

    public void EnableButton(bool filter, bool sort)
    {
        if (buttonFilter != null)
        {
            buttonFilter.gameObject.SetActive(filter);
        }
        if (buttonSort != null)
        {
            buttonSort.gameObject.SetActive(sort);
        }
    }

    private void OnScrollViewSizeModified(EX2D_ScrollView sv)
    {
        if (resortOnScrollViewTransformModified)
        {
            SortByCurrentType(PageActionType.Min);
        }
    }

    /// <summary>
    /// Changing the filter or the sort restarts at the first page, through Min.
    /// </summary>
    private void OnFilterButtonPressed(EX2D_Button btn)
    {
        SwitchFilterType();
        SortByCurrentType(PageActionType.Min);
    }

    private void OnSortButtonPressed(EX2D_Button btn)
    {
        SwitchSortType();
        SortByCurrentType(PageActionType.Min);
    }

    /// <summary>
    /// Wraps back to 0 after the last entry: with 3 types, index 2 becomes 0.
    /// </summary>
    private void SwitchFilterType()
    {
        currentFilterTypeIndex = (currentFilterTypeIndex + 1) % availableFilterTypeList.Count;
    }

    private void SwitchSortType()
    {
        currentSortTypeIndex = (currentSortTypeIndex + 1) % availableSortTypeList.Count;
    }

    /// <summary>
    /// The right arrow maps to Up and the left arrow to Down; each press re-runs the full sort
    /// before paging.
    /// </summary>
    public void OnPageUpButtonPressed(EX2D_Button bnt)
    {
        SortByCurrentType(PageActionType.Up);
    }

    public void OnPageBackButtonPressed(EX2D_Button bnt)
    {
        SortByCurrentType(PageActionType.Down);
    }

    public void OnPageMinButtonPressed(EX2D_Button bnt)
    {
        SortByCurrentType(PageActionType.Min);
    }

    public void OnPageMaxButtonPressed(EX2D_Button bnt)
    {
        SortByCurrentType(PageActionType.Max);
    }

    /// <summary>
    /// A button and its label are shown only when their show flag is set and at least one type is
    /// available. The background is shown if either one is.
    /// </summary>
    private void SetupViews()
    {
        bool filterNeeded = showFilterButton && NeedFilter();
        bool sortNeeded = showSortButton && NeedSort();

        if (backgroundSprite != null)
        {
            backgroundSprite.SetActive(filterNeeded || sortNeeded);
        }

        if (buttonFilter != null)
        {
            buttonFilter.gameObject.SetActive(filterNeeded);
        }
        if (textFilterType != null)
        {
            textFilterType.gameObject.SetActive(filterNeeded);
        }
        if (filterNeeded && textFilterType != null)
        {
            textFilterType.SetKey(GetFilterTypeText(currentFilterType));
        }

        if (buttonSort != null)
        {
            buttonSort.gameObject.SetActive(sortNeeded);
        }
        if (textSortType != null)
        {
            textSortType.gameObject.SetActive(sortNeeded);
        }
        if (sortNeeded && textSortType != null)
        {
            textSortType.SetKey(GetSortTypeText(currentSortType));
        }

        SetupViewsImpl();
    }

    /// <summary>
    /// With only one dimension present, every combination counts as valid, and the subclass is
    /// asked only when both lists have entries.
    /// </summary>
    private bool IsAvailableCombination()
    {
        if (!NeedFilter() || !NeedSort())
        {
            return true;
        }
        return IsAvailableCombinationImpl();
    }

    protected bool NeedFilter()
    {
        return availableFilterTypeList != null && availableFilterTypeList.Count > 0;
    }

    protected bool NeedSort()
    {
        return availableSortTypeList != null && availableSortTypeList.Count > 0;
    }
}
