/*
 * Runs a menu screen where the player picks an equipment, chooses one of its slots and attaches or
 * removes an element in that slot. On load it fetches the user, character, equipment, element and
 * element-category lists through a chain of nested HTTP requests and caches them in fields. Touch,
 * back and selection events are passed to the current ViewState object, which ChangeState swaps
 * out and which reads and writes the shared selection (equipment, slot index, element) through the
 * public properties. Equipping goes through RequestElementEquipAPI, which may send one or two
 * server requests and then updates the cached models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 要素装着UI
/// </summary>
public class Menu_ElementEquip : EX2D_GUIController
{
    [SerializeField]
    private PrefabLocator _slotEquipmentScrollViewLocator;
    [SerializeField]
    private PrefabLocator _equipmentElementSlotViewLocator;
    [SerializeField]
    private PrefabLocator _elementScrollViewLocator;
    [SerializeField]
    private PrefabLocator _elementCategoryScrollViewLocator;
    [SerializeField]
    private PrefabLocator _uIAdviceCharacterWindowLocator;
    [SerializeField]
    private GameObject m_SelectedEquipmentBgGroup;
    [SerializeField]
    private PrefabLocator _cursorElementLocator;

    /// <summary>
    /// Base for the screen's modes. ChangeState builds states with new T(), so subclasses need a
    /// parameterless constructor. The owner is assigned only after construction and before
    /// OnOpened, so _owner cannot be used in a constructor. Only OnOpened and OnClosed must be
    /// overridden; the input and selection hooks do nothing by default.
    /// </summary>
    public abstract class ViewState
    {
        protected Menu_ElementEquip _owner;
        public Menu_ElementEquip owner
        {
            set { _owner = value; }
        } 
        public abstract void OnOpened();
        public abstract void OnClosed();
        public virtual void OnTouchBegan(Vector3 inputPosition) { }
        public virtual void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) { }
        public virtual void OnTouchEnded(Vector3 inputPosition) { }
        public virtual void OnBackButtonPressed() { }
        public virtual void OnBaseEquipmentSelected(EquipmentModel equipmentModel) { }
        public virtual void OnElementCategorySelected(ElementCategoryModel elementCategoryModel) { }
        public virtual void OnElementSelected(EX2D_Button btn, ElementModel elementModel) { }
        public virtual void OnElementSelectedLong(EX2D_Button btn, ElementModel elementModel) { }
        public virtual void OnSlotSelected(int index) { }

        /// <summary>
        /// Forwards to the menu's ChangeState. That call runs this state's OnClosed before
        /// returning, so any code after it in a handler runs on a state that has already been
        /// closed.
        /// </summary>
        protected void ChangeState<T>() where T : ViewState, new()
        {
            _owner.ChangeState<T>();
        }
        protected ViewState() { }
    }

    /// <summary>
    /// Each of these view properties asks its locator for the instance on every access instead of
    /// storing it in a field.
    /// </summary>
    public SlotEquipmentScrollView slotEquipmentScrollView
    {
        get { return _slotEquipmentScrollViewLocator.GetInstance<SlotEquipmentScrollView>(); }
    }

    public EquipmentElementSlotView equipmentElementSlotView
    {
        get { return _equipmentElementSlotViewLocator.GetInstance<EquipmentElementSlotView>(); }
    }

    public Element_ScrollView elementScrollView
    {
        get { return _elementScrollViewLocator.GetInstance<Element_ScrollView>(); }
    }

    public ElementCategory_ScrollView elementCategoryScrollView
    {
        get { return _elementCategoryScrollViewLocator.GetInstance<ElementCategory_ScrollView>(); }
    }

    public UIAdviceCharacterWindow uIAdviceCharacterWindow
    {
        get { return _uIAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>(); }
    }
    public GameObject SelectedBg
    {
        get { return m_SelectedEquipmentBgGroup; }
    }
    public CursorElement CursorElement
    {
        get { return _cursorElementLocator.GetInstance<CursorElement>(); }
    }
    
    public EquipmentModel SelectedEquipmentModel
    {
        get { return m_SelectedBaseEquipmentModel; }
    }
    public ElementModel SelectedElementModel
    {
        get { return m_SelectedElementModel; }
    }
    /// <summary>
    /// A value of -1 means no slot is selected. CanEquip and ShowAdviceWindow treat any index
    /// outside 0 to slotList.Count - 1 as invalid.
    /// </summary>
    public int SelectedSlotIndex
    {
        get { return m_SelectedSlotIndex; }
        set { m_SelectedSlotIndex = value; }
    }
    /// <summary>
    /// If this is set before the menu opens, OnOpened skips equipment selection and goes straight
    /// to changing elements on this equipment. OnClosed clears it, so the next open starts from
    /// equipment selection again.
    /// </summary>
    public EquipmentModel InitialEquipmentModel
    {
        get { return m_initialEquipmentModel; }
        set { m_initialEquipmentModel = value; }
    }
    /// <summary>
    /// The two most recent earlier states, moved along by ChangeState. PrevState is the state just
    /// before the current one and PrevState2 is the one before that. Both are cleared in OnClosed.
    /// </summary>
    public ViewState PrevState
    {
        get { return _prevState; }
    }
    public ViewState PrevState2
    {
        get { return _prevState2; }
    }

    /// <summary>
    /// Used both as the request path and as the key for generating and clearing the cached login
    /// token.
    /// </summary>
    private readonly string EQUIP_API_PATH = "/element/equip";
    private MyModel m_MyModel;
    private CharaModels m_CharaModels;
    private EquipmentsModel m_EquipmentsModel;
    private ElementModels m_ElementModels;
    private ElementCategoryModels m_ElementCategoryModels;
    private EquipmentModel m_SelectedBaseEquipmentModel;
    private ElementModel m_SelectedElementModel;
    private ElementCategoryModel m_SelectedElementCategoryModel;
    private int m_SelectedSlotIndex = -1;
    private EquipmentModel m_initialEquipmentModel;
    private ViewState _currentState;
    private ViewState _prevState;
    private ViewState _prevState2;
    /// <summary>
    /// MAX means no sort or filter is waiting. SetSortType stores a value here, and
    /// UpdateSlotEquipmentScrollView applies it once and then resets it to MAX.
    /// </summary>
    private EQUIPMENT_FILTER_TYPE m_PrevEquipFilterType = EQUIPMENT_FILTER_TYPE.MAX;
    private EQUIPMENT_SORT_TYPE m_PrevEquipSortType = EQUIPMENT_SORT_TYPE.MAX;

    /// <summary>
    /// RequestAndCacheModels only starts the asynchronous requests, so Initialize runs at once
    /// without waiting for the models. That is why Initialize touches only the advice window, the
    /// cursor and the orientation layout, and none of the model fields.
    /// </summary>
    protected override void LoadAPIData()
    {
        //モデルの取得開始
        RequestAndCacheModels();
        //モデルが揃わないと表示処理を進めていけないため、初期化を先に行う
        Initialize();
        //チュートリアルUIチェック
        Singleton<UITutorialManager>.I.CheckUserState(this);
    }

    /// <summary>
    /// A load failure is handled like a back press, so the current state decides where to go.
    /// Returning true reports the failure as handled.
    /// </summary>
    protected override bool OnLoadDataFailed()
    {
        OnBackButtonPressed();
        return true;
    }

    protected override void OnLoadedData()
    {
        // Menu_Titles を上に上げる
        GUIManager.GetMenu<Menu_Title>().SetPositionUpper();
    }

    /// <summary>
    /// When an initial equipment is set, it becomes the selection, the element-change state opens,
    /// and the slot view is shown. The slot is then highlighted with update false, so the element
    /// list is not rebuilt at this point. When a tutorial is active, the element-equip tutorial
    /// flag is posted, and the returned flag is cached only if the error code is ERR_NONE.
    /// </summary>
    public override void OnOpened()
    {
        base.OnOpened();
        PrepareViews();
        if (m_initialEquipmentModel != null)
        {
            m_SelectedBaseEquipmentModel = m_initialEquipmentModel;
            ChangeState<Menu_ElementEquip_ViewState_ElementChange>();
            EnableElementSlotView(true);
            SelectSlot(false);
        }
        else
        {
            ChangeState<Menu_ElementEquip_ViewState_EquipmentSelection>();
        }

        if (Singleton<UITutorialManager>.I.Current != null)
        {
            Singleton<UITutorialManager>.I.OpenTutObjects(this);
            Singleton<HTTPRequest2>.I.RequestAPI<TutorialFlagModel>("/user/updatetutorialflag", new Dictionary<string, string> { { "flag", ((int)TUTORIAL_FLAG.ELEMENT_EQUIP).ToString() } }, result =>
            {
                if (result.GetErrorCode() == ErrorCode.ERR_NONE) Singleton<LocalCacheManager>.I.TutorialFlag = result.tutorialFlag;
            });
        }

        Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
    }

    /// <summary>
    /// The current state's OnClosed runs before the state references are dropped. State history and
    /// the initial equipment are cleared so that a later open starts fresh.
    /// </summary>
    public override void OnClosed()
    {
        Debug.Log("[ElementEquip]Clear Elements");
        slotEquipmentScrollView.ScrollView.Helper.Clear();
        elementScrollView.scrollView.Helper.Clear();
        _currentState.OnClosed();
        _currentState = null;
        _prevState = null;
        _prevState2 = null;
        m_initialEquipmentModel = null;
        base.OnClosed();
    }

    protected override bool OnTouchBegan(Vector3 inputPosition)
    {
        _currentState.OnTouchBegan(inputPosition);
        return true;
    }

    /// <summary>
    /// Small moves are ignored and reported as not handled. A squared length under 5 means a delta
    /// shorter than about 2.24 units; for example, a delta of (2, 1) has sqrMagnitude 5 and is
    /// passed on.
    /// </summary>
    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        if (deltaPosition.sqrMagnitude < 5f)
        {
            return false;
        }
        _currentState.OnTouchMoved(inputPosition, deltaPosition);
        return true;
    }

    protected override bool OnTouchEnded(Vector3 inputPosition)
    {
        _currentState.OnTouchEnded(inputPosition);
        return true;
    }

    public override void OnEscape()
    {
        OnBackButtonPressed();
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        slotEquipmentScrollView.ResizeViews();
        slotEquipmentScrollView.UpdateClipper();
        elementScrollView.ResizeViews();
        elementScrollView.UpdateClipper(false);

        base.OnOrientationChanged(orientation);
    }

    /// <summary>
    /// Each view that is enabled is rebuilt from the cached models through its Update method. Each
    /// view that is disabled is only deactivated.
    /// </summary>
    public void EnableAllViews(bool enable)
    {
        EnableSlotEquipmentScrollView(enable, true);
        EnableEquipmentElementScrollView(enable);
        EnableElementSlotView(enable);
        EnableElementCateoryScrollView(enable);
    }

    /// <summary>
    /// With isUpdate false, the existing list items are kept and only resized and clipped. With
    /// true, the whole list is rebuilt from the equipment cache.
    /// </summary>
    public void EnableSlotEquipmentScrollView(bool enable, bool isUpdate = true)
    {
        slotEquipmentScrollView.gameObject.SetActive(enable);
        if (enable)
        {
            if (isUpdate)
                UpdateSlotEquipmentScrollView();
            else
            {
                slotEquipmentScrollView.ResizeViews();
                slotEquipmentScrollView.UpdateClipper();
            }
        }
    }

    public void EnableEquipmentElementScrollView(bool enable)
    {
        elementScrollView.gameObject.SetActive(enable);
        if (enable)
            UpdateElementScrollView();
    }

    public void EnableElementSlotView(bool enable)
    {
        equipmentElementSlotView.gameObject.SetActive(enable);
        if (enable)
            UpdateEquipmentElementSlotView();
    }

    public void EnableElementCateoryScrollView(bool enable)
    {
        elementCategoryScrollView.gameObject.SetActive(enable);
        if (enable)
            UpdateElementCategoryScrollView();
    }

    /// <summary>
    /// When the selected slot is covered by an element that spans several slots, every slot it
    /// occupies is highlighted, counted from the element's starting slot. For example, an element
    /// at slotIndex 2 with 3 pieces highlights slots 2, 3 and 4. Otherwise only the selected index
    /// is highlighted, which may be -1. Passing update false skips rebuilding the element list.
    /// </summary>
    public void SelectSlot(bool update = true)
    {
        var target = new List<int>();
        //設置済みの要素がある場合、全スロットを選択する
        var usedElement = ElementHelper.UsedElementSlot(m_SelectedBaseEquipmentModel, m_SelectedSlotIndex);
        if (usedElement != null)
        {
            for (int i = 0; i < usedElement.pieces.Count; i++)
            {
                target.Add(usedElement.slotIndex+i);
            }
        }
        else
        {
            target = new List<int>() { m_SelectedSlotIndex };
        }
        equipmentElementSlotView.SelectAt(target);
        UpdateElementNameText();
        if (update==true)
        {
            UpdateElementScrollView();
        }
    }

    /// <summary>
    /// Clears the slot and tells the current state with -1. Unlike OnSlotSelected, this does not
    /// check whether a scroll view is moving.
    /// </summary>
    public void ResetSelectedSlot()
    {
        m_SelectedSlotIndex = -1;
        _currentState.OnSlotSelected(-1);
    }

    /// <summary>
    /// Switches to the equipment menu on the "bg_party" background. The first callback closes this
    /// menu with no fade, empties the GUI stack, lowers the title bar and reopens the face panel.
    /// </summary>
    public void TransitionToMenuEquipment()
    {
        Singleton<GUIBgManager>.I.Transition(
        this,                               //Menu_ElementEquip を閉じる
        GUIManager.GetMenu<Menu_Equipment>(),         //Menu_Equipment を開く
        () =>
        {
            Close("None");//フェードはこのメニューのCloseが始まってから行って欲しい！！
            Singleton<GUIManager>.I.ClearStack();
            GUIManager.GetMenu<Menu_Title>().SetPositionLower();
            GUIManager.GetMenu<Menu_Face>().OpenPanel("None", true);
        },
        () => { },
        "bg_party"
        );
    }

    /// <summary>
    /// Needs a selected equipment and a slot index in the range 0 to slotList.Count - 1. For
    /// example, with 3 slots, index 3 or -1 returns false. If no element is chosen, a valid slot is
    /// enough. Otherwise ElementHelper decides whether that element fits that slot.
    /// </summary>
    public bool CanEquip()
    {
        if (m_SelectedSlotIndex < 0 || m_SelectedBaseEquipmentModel == null || m_SelectedBaseEquipmentModel.slotList.Count <= m_SelectedSlotIndex)
        {
            return false;
        }
        if (m_SelectedElementModel != null)
        {
            var pos = ElementHelper.CanSetElementToSpecifiedSlot(m_SelectedElementModel, m_SelectedBaseEquipmentModel, m_SelectedSlotIndex);
            if (pos == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Finds the list item whose cached equipment has the same id as the selection. It then
    /// refreshes that item from the matching entry in the cached equipment list, which
    /// RequestElementEquipAPI replaces after a successful equip.
    /// </summary>
    public void UpdateSelectedEquipItem()
    {
        if (m_SelectedBaseEquipmentModel==null)
        {
            return;
        }
        var selectedModel = m_SelectedBaseEquipmentModel;
        GameObject tgt = slotEquipmentScrollView.ScrollView.Helper.Items.Find((o) => {
            ListItemEquipElement itemH = o.GetComponent<ListItemEquipElement>();
            return (itemH != null && itemH.CachedEquipmentModel != null && itemH.CachedEquipmentModel.id == selectedModel.id);
        });
        EquipmentModel model = m_EquipmentsModel.equipments.Find((e) => { return (e.id == selectedModel.id); });
        if (tgt != null)
        {
            ListItemEquipElement itemH = tgt.GetComponent<ListItemEquipElement>();
            if (itemH != null)
            {
                itemH.SetEquipmentInfo(model);
            }
        }
    }
    #region Private Methods

    /// <summary>
    /// Calls OnOrientationChanged directly so the views are laid out for the current orientation
    /// even before any orientation event arrives.
    /// </summary>
    private void Initialize()
    {
        uIAdviceCharacterWindow.Init();
        CursorElement.gameObject.SetActive(false);

        // 画面の向き（デバイスの向き）に合わせてViewの表示を切り替える(Inspectorで設定しているため、ここで呼ぶ必要がある)
        OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);
    }

    /// <summary>
    /// The handler is removed before it is added so that repeated rebuilds do not subscribe it more
    /// than once. A stored filter or sort type is applied once, reset to MAX, and then the list is
    /// re-sorted.
    /// </summary>
    private void UpdateSlotEquipmentScrollView()
    {
        slotEquipmentScrollView.Init();
        slotEquipmentScrollView.SetParentController(this);
        slotEquipmentScrollView.SetEquipments(m_EquipmentsModel.equipments, null, this, m_CharaModels.charas);
        slotEquipmentScrollView.BaseEquipmentSelected -= OnBaseEquipmentSelected;
        slotEquipmentScrollView.BaseEquipmentSelected += OnBaseEquipmentSelected;
        slotEquipmentScrollView.ResizeViews();
        slotEquipmentScrollView.UpdateClipper();
        if (m_PrevEquipFilterType != EQUIPMENT_FILTER_TYPE.MAX || m_PrevEquipSortType != EQUIPMENT_SORT_TYPE.MAX)
        {
            if (m_PrevEquipFilterType != EQUIPMENT_FILTER_TYPE.MAX)
            {
                slotEquipmentScrollView.scrollViewSorter.SetFilterType(m_PrevEquipFilterType);
                m_PrevEquipFilterType = EQUIPMENT_FILTER_TYPE.MAX;
            }
            if (m_PrevEquipSortType != EQUIPMENT_SORT_TYPE.MAX)
            {
                slotEquipmentScrollView.scrollViewSorter.SetSortType(m_PrevEquipSortType);
                m_PrevEquipSortType = EQUIPMENT_SORT_TYPE.MAX;
            }
            slotEquipmentScrollView.scrollViewSorter.SortByCurrentType();
        }
    }

    /// <summary>
    /// The list starts with the empty element so that removal can be offered, and it is then cut
    /// down to elements that ElementHelper allows in the selected slot. The same filtered list,
    /// which may still hold the empty entry, is passed to the advice window.
    /// </summary>
    private void UpdateElementScrollView()
    {
        elementScrollView.scrollView.Panel = this;
        elementScrollView.SetSelectedEquipment (m_SelectedBaseEquipmentModel, m_SelectedSlotIndex);

        var elements = new List<ElementModel>();
        elements.Add(ElementModel.EmptyElementModel);
        elements.AddRange(m_ElementModels.elements);
        var equippableElements = elements.FindAll(x=>ElementHelper.CanSetElementToSpecifiedSlot(x, m_SelectedBaseEquipmentModel, m_SelectedSlotIndex));
        elementScrollView.LoadElementForElementEquip(
            new ElementModels(equippableElements),
            this,
            OnElementSelected,
            OnElementSelectedLong);
        elementScrollView.ResizeViews();
        elementScrollView.UpdateClipper(false);
        ShowAdviceWindow(equippableElements);
    }

    /// <summary>
    /// When no list is passed, it builds one from the cached elements without the empty entry.
    /// Among the message cases, an invalid slot ends with an empty message, a fixed element in the
    /// slot that cannot be removed comes next, and then a list with nothing equippable. With an
    /// empty message the window is hidden if it is showing, or reset with Init if it is not.
    /// </summary>
    public void ShowAdviceWindow(List<ElementModel> equippable = null)
    {
        if(m_SelectedBaseEquipmentModel == null)
        {
            return;
        }
        List<ElementModel> equippableElements = equippable ?? new List<ElementModel>(m_ElementModels.elements).FindAll(x => ElementHelper.CanSetElementToSpecifiedSlot(x, m_SelectedBaseEquipmentModel, m_SelectedSlotIndex));
        ElementSlotModel selectedElmSlot = m_SelectedBaseEquipmentModel.usedList.Find(u => u.slotIndex == m_SelectedSlotIndex);
        string msg = string.Empty;
        if (m_SelectedBaseEquipmentModel == null)
        {
            msg = "Please select the equipment before.";
        }
        else if (m_SelectedSlotIndex < 0 || m_SelectedBaseEquipmentModel.slotList.Count <= m_SelectedSlotIndex)
        {
            msg = GameString.GetString(Message.Common_msg.MSG_SELECT_ELEMENT_SLOT, -1);
            msg = string.Empty;
        }
        else if (m_SelectedSlotIndex >= 0 && m_SelectedSlotIndex < m_SelectedBaseEquipmentModel.slotList.Count && selectedElmSlot != null && selectedElmSlot.canRemove == false)
        {
            msg = GameString.GetString(Message.Common_msg.MSG_CANNOT_REMOVE_ELEMENT, -1);
        }
        else if (equippableElements.Count == 0)
        {
            msg = GameString.GetString(Message.Common_msg.MSG_NOTHING_CANEQUIP_ELEMENT, -1);
        }

        //表示する文章が無いとき、最後に表示していたUIを非表示にする(updateされた時用)
        if (string.IsNullOrEmpty(msg) == false)
        {
            uIAdviceCharacterWindow.SetText(msg);
            uIAdviceCharacterWindow.Show();
        }
        // This runs after the branch above so that an advice message from an earlier update does
        // not stay on screen once the selection no longer needs it.
        if(string.IsNullOrEmpty(msg) == true)
        {
            if (uIAdviceCharacterWindow.IsShow == false)
            {
                uIAdviceCharacterWindow.Init();
            }
            else
            {
                uIAdviceCharacterWindow.Hide();
            }
        }
    }

    /// <summary>
    /// Passes OnSlotSelected as the tap callback, so slot taps come back through the scroll-guard
    /// handler below.
    /// </summary>
    private void UpdateEquipmentElementSlotView()
    {
        equipmentElementSlotView.SetEquipmentInfo(m_SelectedBaseEquipmentModel, OnSlotSelected);
        UpdateElementNameText();
    }

    /// <summary>
    /// Shows the name of the element that occupies the selected slot. When the slot is empty or
    /// none is selected, the name is an empty string.
    /// </summary>
    private void UpdateElementNameText()
    {
        var usedElementModel = ElementHelper.UsedElementSlot(m_SelectedBaseEquipmentModel, m_SelectedSlotIndex);
        var elementName = (usedElementModel == null) ? string.Empty : usedElementModel.elementName;
        equipmentElementSlotView.SetElementName(elementName);
    }

    /// <summary>
    /// Only the categories that ElementHelper extracts from the category list and the owned element
    /// list are offered.
    /// </summary>
    private void UpdateElementCategoryScrollView()
    {
        elementCategoryScrollView.Init ();
        elementCategoryScrollView.SetParentController(this);
        //カテゴリーモデルにインデックスがブレきっているので、
        //グループ検索なしでのデータ作成に対応している
        var availableCategories = ElementHelper.ExtractAvailableCategories(m_ElementCategoryModels.categorys, m_ElementModels.elements);
        elementCategoryScrollView.LoadItem(new ElementCategoryModels(availableCategories), this, OnElementCategorySelected);
        elementCategoryScrollView.ResizeViews();
        elementCategoryScrollView.UpdateClipper();
    }

    /// <summary>
    /// The footer's back button goes to the current state's back handling, and its home button
    /// calls ShowHome.
    /// </summary>
    private void PrepareViews()
    {
        ControllerEnabled = true;

        GUIManager.GetMenu<Menu_Face>().Close("None");

        GUIManager.OpenFooter(this, OnBackButtonPressed, () =>
        {
            ShowHome();
        });
        GUIManager.SetFooterKey("ElementEquip");
    }

    /// <summary>
    /// The five requests run one after another, each started from the success callback of the
    /// previous one. The first error calls LoadingErrorOccured and stops the chain. m_ConnectCount
    /// is raised before any request, but m_LoadSuccessCount is raised only after all five lists are
    /// stored.
    /// </summary>
    private void RequestAndCacheModels()
    {
        ++m_ConnectCount;

        //ユーザー情報
        Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", (UserMyModel mymodel) =>
        {
            if (mymodel.IsError())
            {
                LoadingErrorOccured(mymodel);
                return;
            }
            m_MyModel = mymodel.my;

            //キャラクター一覧
            Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/list", (CharaModels charas) =>
            {
                if (charas.IsError())
                {
                    LoadingErrorOccured(charas);
                    return;
                }
                m_CharaModels = charas;

                //装備一覧
                Singleton<HTTPRequest2>.I.RequestAPI<EquipmentsModel>("/equipment/list", (EquipmentsModel equipments) =>
                {
                    if (equipments.IsError())
                    {
                        LoadingErrorOccured(equipments);
                        return;
                    }
                    m_EquipmentsModel = equipments;

                    // 要素一覧
                    Singleton<HTTPRequest2>.I.RequestAPI<ElementModels>("/element/list", (ElementModels elements) =>
                    {
                        if (elements.IsError())
                        {
                            LoadingErrorOccured(elements);
                            return;
                        }
                        m_ElementModels = elements;

                        // 要素カテゴリ一覧
                        Singleton<HTTPRequest2>.I.RequestAPI<ElementCategoryModels>("/element/categorylist", (ElementCategoryModels elementCategories) =>
                        {
                            if (elementCategories.IsError())
                            {
                                LoadingErrorOccured(elementCategories);
                                return;
                            }
                            m_ElementCategoryModels = elementCategories;

                            //モデルの取得に成功したときだけカウントアップする
                            ++m_LoadSuccessCount;
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Both a selected equipment and a selected element must be set, because their ids are read
    /// directly. If the slot is occupied, the request targets that element's starting slot;
    /// otherwise ElementHelper.GetMinimumIndex chooses the slot. After each successful response the
    /// cached token is cleared, and a second request gets a new token.
    /// </summary>
    public void RequestElementEquipAPI(Action onReqestFinished)
    {
        Debug.Log("id :" + m_SelectedBaseEquipmentModel.id);
        Debug.Log("elementId :" + m_SelectedElementModel.id);
        Debug.Log("slotIndex :" + m_SelectedSlotIndex);

        int iSlot = m_SelectedSlotIndex;

        var usedElement = ElementHelper.UsedElementSlot(m_SelectedBaseEquipmentModel, m_SelectedSlotIndex);
        if (usedElement != null)
        {
            //青枠にのみ
            iSlot = usedElement.slotIndex;
        }
        else
        {
            //白枠にのみ or 赤枠に上書き
            iSlot = ElementHelper.GetMinimumIndex(m_SelectedElementModel, m_SelectedBaseEquipmentModel, m_SelectedSlotIndex);
        }
        var postParams = new Dictionary<string, string> {
            {"id" , m_SelectedBaseEquipmentModel.id.ToString()},
            {"elementId" , m_SelectedElementModel.id.ToString()},
            {"slotIndex" , iSlot.ToString()},
            { "token", Singleton<LoginManager>.I.GenerateCachedToken(EQUIP_API_PATH) }
        };

        // 青枠に要素を着脱したいなら、1段階目として、外す処理を実行する
        if (m_SelectedElementModel.id != ElementModel.EMPTY_ELEMENT_ID && usedElement != null && usedElement.pieces.Count > 1)
        {
            // When a different, non-empty element replaces one spanning more than one slot, the
            // first request only removes the old one. For example, a 2-piece element at slot 2
            // being replaced by element 15 first posts slotIndex 2 with the empty id, then posts
            // slotIndex 2 with id 15.
            postParams["elementId"] = ElementModel.EMPTY_ELEMENT_ID.ToString();
        }

        Singleton<HTTPRequest2>.I.RequestAPI<ElementEquipResultModel>(EQUIP_API_PATH, postParams,

            (ElementEquipResultModel result) =>
            {
                // On error, ERR_UNKNOWN sends the player back to the title. Any other code still
                // calls the finish callback, so the caller can restore its UI.
                if (result.IsError())
                {
                    Dialog.ErrorDialog(result, (errorCode) =>
                    {
                        switch (errorCode)
                        {
                            case ErrorCode.ERR_UNKNOWN:
                                ReturnTitle();
                                break;
                            default:
                                if (onReqestFinished != null)
                                {
                                    onReqestFinished();
                                }
                                break;
                        }
                    });
                    return;
                }

                //前のトークンを削除
                Singleton<LoginManager>.I.ClearCachedToken(EQUIP_API_PATH);

                // 結果処理(パラメータリスト再生成メソッドもコールする)
                Action<ElementEquipResultModel> onFinished = (resultModel) =>
                {
                    // Replaces the selected equipment, and its entry in the cached list found by
                    // id, with the server's copy, then writes it to the local cache. Returned
                    // elements replace cached ones with the same id; ids not in the cache are
                    // skipped.
                    m_SelectedBaseEquipmentModel = resultModel.equipment;

                    //最終受信値を保つ
                    var prevIndex = m_EquipmentsModel.equipments.FindIndex((e) => { return (e.id == resultModel.equipment.id); });
                    if (prevIndex != -1)
                    {
                        m_EquipmentsModel.equipments[prevIndex] = resultModel.equipment;
                        Singleton<LocalCacheManager>.I.Equipments.Update(m_EquipmentsModel);
                    }

                    foreach (var updatedElement in resultModel.elements)
                    {
                        int eqIndex = m_ElementModels.elements.FindIndex((e) => { return (e.id == updatedElement.id); });
                        if (eqIndex != -1)
                        {
                            m_ElementModels.elements[eqIndex] = updatedElement;
                        }
                    }
                    Singleton<LocalCacheManager>.I.Elements.Update(m_ElementModels);

                    // パーティをリロードするように指示
                    Singleton<LocalCacheManager>.I.UserChara.Clear();

                    //装備を外した時はEqiupOffを、付けた時はEqiupOnを流す
                    string Se = Singleton<Sounds>.I.UISE.EqiupOn;
                    // A negative id on the chosen element plays the unequip sound. Any other id
                    // plays the equip sound.
                    if (m_SelectedElementModel.id < 0)
                    {
                        Se = Singleton<Sounds>.I.UISE.EqiupOff;
                    }
                    Singleton<Sounds>.I.PlayUISE(Se);

                    //控え位置　現在表示用
                    m_SelectedElementModel = null;

                    // The callback runs after the selected element has been cleared, so it sees
                    // SelectedElementModel as null.
                    if (onReqestFinished != null)
                        onReqestFinished();

                };
                // 青枠に要素を装着し、かつ、要素の装着を希望していたなら、外すだけでなく、装着する
                if (postParams["elementId"].Equals(ElementModel.EMPTY_ELEMENT_ID.ToString()) && m_SelectedElementModel.id != ElementModel.EMPTY_ELEMENT_ID)
                {
                    // This is the second step of a replacement. The post was rewritten to the
                    // empty id while the chosen element is not empty, so the real element id is
                    // sent with a fresh token. m_SelectedElementModel is read here before
                    // onFinished clears it.
                    postParams["elementId"] = m_SelectedElementModel.id.ToString();
                    postParams["token"] = Singleton<LoginManager>.I.GenerateCachedToken(EQUIP_API_PATH);
                    Singleton<HTTPRequest2>.I.RequestAPI<ElementEquipResultModel>(EQUIP_API_PATH, postParams, (ElementEquipResultModel equipResult) =>
                    {
                        if (equipResult.IsError())
                        {
                            Dialog.ErrorDialog(equipResult, (errorCode) =>
                            {
                                switch (errorCode)
                                {
                                    case ErrorCode.ERR_UNKNOWN:
                                        ReturnTitle();
                                        break;
                                    default:
                                        if (onReqestFinished != null)
                                        {
                                            onReqestFinished();
                                        }
                                        break;
                                }
                            });
                            return;
                        }

                        //前のトークンを削除
                        Singleton<LoginManager>.I.ClearCachedToken(EQUIP_API_PATH);

                        onFinished(equipResult);
                    });
                }
                else
                {
                    // A single request was enough, for a plain equip, a removal or a one-slot
                    // replacement.
                    onFinished(result);
                }
            });
    }
    #endregion

    #region EventHandling

    private void OnBackButtonPressed()
    {
        _currentState.OnBackButtonPressed();
    }

    /// <summary>
    /// Taps that happen while any list is scrolling are ignored, so a drag is not taken as a
    /// selection. The selection is stored before the state is told about it.
    /// </summary>
    private void OnBaseEquipmentSelected(EquipmentModel equipmentModel)
    {
        if (IsAnyScrollViewScrolling()) 
            return;
        
        m_SelectedBaseEquipmentModel = equipmentModel;
        _currentState.OnBaseEquipmentSelected(equipmentModel);
    }

    private void OnElementCategorySelected(EX2D_Button btn)
    {
        if (IsAnyScrollViewScrolling()) 
            return;

        ElementCategoryModel model = btn.GetComponent<ListItemElementCategory>().CacheModel;
        m_SelectedElementCategoryModel = model;

        _currentState.OnElementCategorySelected(m_SelectedElementCategoryModel);
    }

    /// <summary>
    /// Always returns the element shown on the tapped button and leaves it stored as the selected
    /// element.
    /// </summary>
    private ElementModel GetChoiceElement(EX2D_Button btn)
    {
        var model = btn.GetComponent<ListItemShinkaElement>().GetElementInfo();
        //最初から装備している場合
        if (m_SelectedElementModel == model && m_SelectedSlotIndex > 0 && m_SelectedSlotIndex < m_SelectedBaseEquipmentModel.slotList.Count)
        {
        }
        //未装備状態から、他の要素を選択する場合
        else
        {
            m_SelectedElementModel = model;
        }
        return m_SelectedElementModel;
    }

    private void OnElementSelected(EX2D_Button btn)
    {
        if (IsAnyScrollViewScrolling()) 
            return;

        var element = GetChoiceElement(btn);
        _currentState.OnElementSelected(btn, element);
    }
    private void OnElementSelectedLong(EX2D_Button btn)
    {
        if (IsAnyScrollViewScrolling())
            return;

        var element = GetChoiceElement(btn);
        _currentState.OnElementSelected(btn, element);
    }

    /// <summary>
    /// Tapping the already selected slot again sets the field to -1, but the state still receives
    /// the tapped index. For example, with slot 2 selected, tapping 2 stores -1 and passes 2 to the
    /// state.
    /// </summary>
    private void OnSlotSelected(int index)
    {
        if (IsAnyScrollViewScrolling()) 
            return;

        if (m_SelectedSlotIndex != index)
        {
            m_SelectedSlotIndex = index;
        }
        else
        {
            //連続押下はスロットが空欄に設定される
            m_SelectedSlotIndex = -1;
        }
        _currentState.OnSlotSelected(index);
    }

    /// <summary>
    /// Nothing is applied at once. The values are used the next time the equipment list is rebuilt,
    /// and then reset.
    /// </summary>
    public void SetSortType(EQUIPMENT_SORT_TYPE sortType, EQUIPMENT_FILTER_TYPE filterType)
    {
        m_PrevEquipSortType = sortType;
        m_PrevEquipFilterType = filterType;
    }

    #endregion

    /// <summary>
    /// The category list is checked through its inner ScrollView, while the other two lists report
    /// scrolling themselves.
    /// </summary>
    private bool IsAnyScrollViewScrolling()
    {
        return (slotEquipmentScrollView.IsScroll()
            || elementScrollView.IsScroll()
            || elementCategoryScrollView.ScrollView.IsScrolling());
    }

    /// <summary>
    /// The old state is closed before the history moves back by one, so PrevState2 receives the
    /// former PrevState. The new state gets its owner before OnOpened, because its handlers reach
    /// the menu through _owner.
    /// </summary>
    public void ChangeState<T>() where T : ViewState, new()
    {
        if (_currentState != null)
        {
            _currentState.OnClosed();
            _prevState2 = _prevState;
            _prevState = _currentState;
        }
        _currentState = new T();
        _currentState.owner = this;
        _currentState.OnOpened();
    }
}
