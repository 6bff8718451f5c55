/*
 * Runs the equipment enhancement screen, from loading the player's data to handing a chosen base
 * equipment and its material items to the shaker menu. LoadAPIData resets every sub-view and
 * starts a chain of five server requests that fill the model fields. OnLoadedData then fills the
 * base-equipment list and builds currentRemainingCount, the table of unplaced items. Picking a
 * base rebuilds the item list, and item taps, the count slider and events from the selection scale
 * keep the scale, the remaining counts, the experience and coin preview and the start button in
 * step. RequestEquipmentCompo loads the character's model bundles, posts the enhancement and
 * brings the local caches in line with the server's answer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Menu_Kyoka : EX2D_GUIController
{
    /// <summary>
    /// Growth curve for calcLevelParameter; the equipment's integer growth value is cast to it, so
    /// NORMAL is 1, EARLY 2 and LATELY 3, while ERROR and MAX_NUM reach the default branch, which
    /// logs an error and yields 0 unless an early return applies.
    /// </summary>
    public enum GROWTH_TYPE
    {
        ERROR = 0,
        NORMAL,           //直線
        EARLY,            //早熟
        LATELY,           //晩成
        MAX_NUM,
    };

    /// <summary>
    /// Holds the EquipPowerupWindow that shows the chosen base; its GetEquipmentInfo, not
    /// m_CurrentSelectEquipmentModel, is the base read by the preview, the cost, the start button
    /// and the start checks.
    /// </summary>
    [SerializeField]
    private PrefabLocator baseEquipmentSelectionWindowLocator;
    [SerializeField]
    private PrefabLocator itemsSelectionScaleLocator;
    /// <summary>
    /// Screen region OnTouchBegan tests before it forwards a touch to the selection scale.
    /// </summary>
    [SerializeField]
    private TouchArea itemsSelectionScaleTouchArea;
    [SerializeField]
    public GameObject plus;
    [SerializeField]
    public List<GameObject> itemScroll;
    [SerializeField]
    public GameObject scale;
    /// <summary>
    /// Shown with its Appear tween once the item list for a base is in place, and hidden whenever
    /// the base-equipment list opens.
    /// </summary>
    [SerializeField]
    private exSprite plusSprite;
    [SerializeField]
    private PrefabLocator itemsScrollViewLocator;
    [SerializeField]
    private PrefabLocator _equipmentScrollViewLocator;
    /// <summary>
    /// Resolved through the locator on every access; whether its object is active tells most touch
    /// handlers, OnButtonPressed and OnBackButtonPressed that the base-equipment list is open.
    /// </summary>
    private Equip_ScrollView m_EquipmentScrollView
    {
        get
        {
            return _equipmentScrollViewLocator.GetInstance<Equip_ScrollView>();
        }
    }
    /// <summary>
    /// Slider for the count of the scale's front item; its CountUpdated event drives
    /// OnItemCounterValueUpdated, and UpdateItemCountSelecter shows, fills or hides it.
    /// </summary>
    [SerializeField]
    private GouseiItemCountSelecter itemCountSelecter;
    /// <summary>
    /// Shows the synergy multiplier from ShowBonus; it is hidden when the front item has no
    /// positive compo rate or the scale's front is empty.
    /// </summary>
    [SerializeField]
    private GouseiSynergyBonus gouseiSynergyBonus;
    /// <summary>
    /// Holds the window that shows the coin cost against the player's money; it is reset and hidden
    /// while the base list is open and shown again on a reset selection.
    /// </summary>
    [SerializeField]
    private PrefabLocator expCoinWindowLocator;
    [SerializeField]
    private EX2D_Button buttonStartKyoka;

    private Vector3 defaultPerspectiveCameraPosition;
    private Vector3 defaultPerspectiveCameraScale;
    private Quaternion defaultPerspectiveCameraRotation;
    /// <summary>
    /// Camera used while the menu is open in place of the GUIManager perspective camera; Initialize
    /// enables it and disables the other, and OnClosed and the footer's home action swap them back.
    /// </summary>
    [SerializeField]
    private Transform perspectiveCameraLocator;

    /// <summary>
    /// How many of each owned item are still not on the scale, keyed by ItemModel instance. It is
    /// built in OnLoadedData, reset to full counts on each reset selection, lowered by
    /// AddItemToScale and SetItemToScale and restored by RemoveItemFromScale, so count minus this
    /// value is the number placed. Reading an item that isn't a key throws KeyNotFoundException.
    /// </summary>
    private Dictionary<ItemModel, int> currentRemainingCount;

    private MyModel m_MyModel;
    private CharaModels m_CharaModels;
    private EquipmentsModel m_EquipmentsModel;
    private ItemModels m_ItemModels;

    /// <summary>
    /// Base chosen from the list; GetCanSelectItemCount and the selectable-item filter read it, and
    /// OnBackButtonPressed reselects it without a reset. It is cleared on close and when moving to
    /// the shaker.
    /// </summary>
    private EquipmentModel m_CurrentSelectEquipmentModel;
    public EquipmentModel CurrentSelectEquipment
    {
        get { return m_CurrentSelectEquipmentModel; }
    }
    /// <summary>
    /// Set from outside before the menu opens; OnOpened selects it as the base once and clears it,
    /// and OnClosed clears it too.
    /// </summary>
    private EquipmentModel m_initialEquipmentModel;
    public EquipmentModel InitialEquipmentModel
    {
        set { m_initialEquipmentModel = value; }
    }

    /// <summary>
    /// Blocks OnButtonStartKyokaPressed while a transition to the shaker menu is under way;
    /// GoMenuShaker sets it, and the transition's second callback and Initialize clear it.
    /// </summary>
    private bool m_GoingNextScene = false;

    /// <summary>
    /// Catches button taps on release: mouse button 0 coming up or the first touch ending gives a
    /// screen point, and every other frame returns before any ray is cast, so the infinite starting
    /// position is never used.
    /// </summary>
    protected override void OnUpdateSub()
    {
        base.OnUpdateSub();

        Vector3 touchPosition = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
        if (Input.GetMouseButtonUp(0))
        {
            touchPosition = Input.mousePosition;
        }
        else if (Input.touchCount > 0)
        {
            Touch touch0 = Input.GetTouch(0);
            if (touch0.phase == TouchPhase.Ended)
            {
                touchPosition = Input.GetTouch(0).position;
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // The ray from the GUI perspective camera reaches 5000 units and hits only GUILayerMask
        // layers; a hit object without an EX2D_Button is ignored, otherwise the button goes to
        // OnButtonPressed.
        Ray ray = Singleton<GUIManager>.I.GUIPerspectiveCamera.ScreenPointToRay(touchPosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 5000, GUILayerMask.value))
        {
            EX2D_Button button = hit.collider.gameObject.GetComponent<EX2D_Button>();
            if (button == null)
            {
                return;
            }
            OnButtonPressed(button);
        }
    }

    /// <summary>
    /// Puts every sub-view in its hidden starting state before any data arrives. The orientation is
    /// applied first so the lists are sized, the equipment list is configured and hidden, and the
    /// base window, item list, scale, slider, bonus, coin window, plus sprite and start button are
    /// each reset or hidden.
    /// </summary>
    private void Initialize()
    {
        OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);

        CreateScrollView();
        m_EquipmentScrollView.gameObject.SetActive(false);

        EquipPowerupWindow equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();
        baseEquipmentSelectionWindowLocator.GetComponent<ToggleTransformTweener>().Init();
        equipmentSelectionWindow.Init();

        ItemsScrollView itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        itemsScrollViewLocator.GetComponent<ToggleTransformTweener>().Init();
        itemsScrollView.Init();
        itemsScrollView.SetParentController(this);
        itemsScrollView.gameObject.SetActive(false);

        GouseiItemSelectionScale itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        itemsSelectionScale.Init();
        // Removing each handler before adding it leaves exactly one subscription when Initialize
        // runs on a later load, so scale and slider events don't reach the handlers twice.
        itemsSelectionScale.FrontItemUpdated -= this.OnFrontItemUpdated;
        itemsSelectionScale.FrontItemUpdated += this.OnFrontItemUpdated;
        itemsSelectionScale.FrontItemChanged -= this.OnFrontItemChanged;
        itemsSelectionScale.FrontItemChanged += this.OnFrontItemChanged;
        itemsSelectionScale.AllPlatesOccupied -= this.OnSelectionScaleAllPlatesOccupied;
        itemsSelectionScale.AllPlatesOccupied += this.OnSelectionScaleAllPlatesOccupied;
        itemsSelectionScale.AvailablePlateExists -= this.OnSelectionScaleAvailablePlateExists;
        itemsSelectionScale.AvailablePlateExists += this.OnSelectionScaleAvailablePlateExists;

        itemCountSelecter.gameObject.SetActive(false);
        itemCountSelecter.Init();
        itemCountSelecter.CountUpdated -= OnItemCounterValueUpdated;
        itemCountSelecter.CountUpdated += OnItemCounterValueUpdated;

        gouseiSynergyBonus.gameObject.SetActive(false);

        GouseiExpCoinWindow expCoinWindow = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
        expCoinWindow.Reset();
        expCoinWindow.gameObject.SetActive(false);

        plusSprite.gameObject.SetActive(false);
        buttonStartKyoka.gameObject.SetActive(false);

        // The menu's own perspective camera replaces the GUIManager one for as long as the menu is
        // open.
        perspectiveCameraLocator.camera.enabled = true;
        Singleton<GUIManager>.I.GUIPerspectiveCamera.enabled = false;

        m_GoingNextScene = false;
    }

    /// <summary>
    /// Initialize runs before RequestAndCacheModels so the views are already reset when the request
    /// callbacks start filling the model fields.
    /// </summary>
    protected override void LoadAPIData()
    {
        Initialize();
        RequestAndCacheModels();
    }

    /// <summary>
    /// Uses the models filled by RequestAndCacheModels. The equipment list receives every equipment
    /// with the ALL filters, and a tapped row goes to OnBaseEquipmentSelected unless this menu's
    /// object is inactive.
    /// </summary>
    protected override void OnLoadedData()
    {
        var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();
        equipmentSelectionWindow.SetOnIconTappedDelegate(this, OnBaseEquipmentIconPressed);
        equipmentSelectionWindow.SetDescription(GameString.GetString(Message.Common_msg.TITLE_GOUSEI_BASE));

        m_EquipmentScrollView.LoadEquip(m_EquipmentsModel.equipments,
                                                m_CharaModels,
                                                this,
                                                null,
                                                (btn) =>
                                                {
                                                    if (gameObject.activeSelf == false)
                                                    {
                                                        return;
                                                    }

                                                    EquipmentModel equipmentModel = btn.GetComponent<ListItemEquipment>().equipment;
                                                    OnBaseEquipmentSelected(equipmentModel);
                                                },
                                                EQUIPMENT_FILTER_TYPE.ALL,
                                                GENDER_FILTER_TYPE.ALL,
                                                null);

        // Each item starts at its full count; the item list was filtered to counts above 0, so
        // only those items get keys.
        currentRemainingCount = new Dictionary<ItemModel, int>();
        foreach (ItemModel itemModel in m_ItemModels.items)
        {
            currentRemainingCount.Add(itemModel, itemModel.count);
        }

        ControllerEnabled = true;

        GUIManager.GetMenu<Menu_Face>(false).Close();
        GUIManager.GetMenu<Menu_Title>(false).SetPositionUpper();

        // The footer's back action is OnBackButtonPressed; its home action restores the GUIManager
        // perspective camera before ShowHome, undoing the swap made in Initialize.
        GUIManager.OpenFooter(this, OnBackButtonPressed, () =>
        {
            perspectiveCameraLocator.camera.enabled = false;
            Singleton<GUIManager>.I.GUIPerspectiveCamera.enabled = true;
            ShowHome(null, false);
        });

        GUIManager.SetFooterKey("Kyoka");
    }

    /// <summary>
    /// Tutorial state is refreshed only when none is running. A running tutorial is then dropped
    /// when the owned items add up to 0, since nothing could be placed on the scale; otherwise its
    /// objects are opened.
    /// </summary>
    public override void OnOpened()
    {
        base.OnOpened();

        Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);

        // チュートリアル更新
        if (Singleton<UITutorialManager>.I.Current == null)
        {
            Singleton<UITutorialManager>.I.CheckUserState(this, null, null, m_EquipmentsModel);
        }

        // チュートリアル開始
        if (Singleton<UITutorialManager>.I.Current != null)
        {
            int cnt_all = 0;
            m_ItemModels.items.ForEach((ItemModel item) => {
                cnt_all += item.count;
            });

            // カウントが0ならチュートリアル中断
            if (cnt_all <= 0)
            {
                Singleton<UITutorialManager>.I.Current = null;
            }
            else
            {
                Singleton<UITutorialManager>.I.OpenTutObjects(this);
            }
        }

        // A preset base opens the list and selects it at once, through the same tutorial and
        // max-level checks as a tap; without one the base window plays its attraction animation.
        if (m_initialEquipmentModel != null)
        {
            OnBaseEquipmentIconPressed();
            OnBaseEquipmentSelected(m_initialEquipmentModel);
            m_initialEquipmentModel = null;
        }
        else
        {
            var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();
            equipmentSelectionWindow.StartAttractionAnimation();
        }
    }


    /// <summary>
    /// Fetches the data as a fixed chain in which each request is sent only from the previous one's
    /// success callback: user, user ext, characters, equipment, then items. An error response goes
    /// to LoadingErrorOccured and stops the chain. The connect count rises once at the start, and
    /// the success count rises only after all five responses succeed.
    /// </summary>
    private void RequestAndCacheModels()
    {
        m_ConnectCount++;

        Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>(
            "/user/my", (mymodel) =>
            {
                if (mymodel.IsError())
                {
                    LoadingErrorOccured(mymodel);
                    return;
                }
                m_MyModel = mymodel.my;

                Singleton<HTTPRequest2>.I.RequestAPI<UserMyExtModel>("/user/myext", (myext) =>
                {
                    if (myext.IsError())
                    {
                        LoadingErrorOccured(myext);
                        return;
                    }
                    Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>(
                         "/chara/list", (chara_model) =>
                         {
                             if (chara_model.IsError())
                             {
                                 LoadingErrorOccured(chara_model);
                                 return;
                             }
                             m_CharaModels = chara_model;

                             Singleton<HTTPRequest2>.I.RequestAPI<EquipmentsModel>(
                                 "/equipment/list", (equipments) =>
                                 {
                                     if (equipments.IsError())
                                     {
                                         LoadingErrorOccured(equipments);
                                         return;
                                     }

                                     m_EquipmentsModel = equipments;

                                     Singleton<LocalCacheManager>.I.Items.Clear();

                                     Singleton<HTTPRequest2>.I.RequestAPI<ItemModels>(
                                         "/item/list", (items) =>
                                         {
                                             if (items.IsError())
                                             {
                                                 LoadingErrorOccured(items);
                                                 return;
                                             }
                                             m_ItemModels = items;

                                             // 強化に使用するアイテムは空でなければならない
                                             m_ItemModels.items = m_ItemModels.items.FindAll(e => e.count > 0);

                                             m_LoadSuccessCount++;
                                         });
                                 }
                                 );
                         }
                     );
                });
            });
    }


    /// <summary>
    /// A failed load leaves the menu by the same path as the back button.
    /// </summary>
    protected override bool OnLoadDataFailed()
    {
        OnBackButtonPressed();
        return true;
    }

    /// <summary>
    /// Receives buttons hit by OnUpdateSub's raycast. An item container hides the item list, unless
    /// the equipment list is open; the switch on the GameObject name then runs on its own, so the
    /// start button is recognised by the name ButtonStartKyoka.
    /// </summary>
    public override void OnButtonPressed(EX2D_Button iButton)
    {
        GouseiItemModelContainer itemModelContainer = iButton.GetComponent<GouseiItemModelContainer>();
        if (itemModelContainer != null)
        {
            if (m_EquipmentScrollView.gameObject.activeSelf)
            {
                return;
            }

            OnItemModelContainerSelected(itemModelContainer);
        }

        switch (iButton.name)
        {
            case "ButtonStartKyoka":
                OnButtonStartKyokaPressed();
                break;
            default:
                break;
        }

        return;
    }

    /// <summary>
    /// Offers a new touch in order of priority: nothing during a tutorial, then the open equipment
    /// list, then the count slider when the touch is inside its slider area. Otherwise the item
    /// list, if the touch is within its scroll band, and the selection scale, if inside its touch
    /// area, can both receive the same touch.
    /// </summary>
    protected override bool OnTouchBegan(Vector3 inputPosition)
    {
        if (Singleton<UITutorialManager>.I.Current != null)
        {
            return false;
        }

        if (m_EquipmentScrollView.gameObject.activeSelf)
        {
            return true;
        }

        if (itemCountSelecter.gameObject.activeSelf && itemCountSelecter.IsInSliderArea(inputPosition))
        {
            itemCountSelecter.TouchBegan(inputPosition);
            return true;
        }

        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        if (itemsScrollView.gameObject.activeSelf)
        {
            if (itemsScrollView.IsInScrollAreaHeight(inputPosition))
            {
                itemsScrollView.TouchBegan(inputPosition);
            }
        }

        if (itemsSelectionScaleTouchArea.IsInTouchArea(inputPosition, GUICamera))
        {
            var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
            itemsSelectionScale.OnTouchBegin(inputPosition);
        }

        return false; // console not appear
    }

    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        if (Singleton<UITutorialManager>.I.Current != null)
        {
            return false;
        }

        // The slider follows every move, including moves below the scroll threshold.
        if (itemCountSelecter.gameObject.activeSelf)
        {
            itemCountSelecter.TouchUpdated(inputPosition);
        }

        // A move whose squared length is under 5, about 2.2 units, is dropped before scrolling, so
        // the jitter of a tap doesn't scroll the lists or the scale.
        const float threshold = 5f;
        if (deltaPosition.sqrMagnitude < threshold)
        {
            return false;
        }

        // An open equipment list takes the scroll alone; otherwise the item list, when active, and
        // the scale both get it before the base handler.
        if (m_EquipmentScrollView.gameObject.activeSelf)
        {
            m_EquipmentScrollView.scrollView.Scroll(inputPosition, deltaPosition);
            return true;
        }

        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        if (itemsScrollView.gameObject.activeSelf)
        {
            itemsScrollView.Scroll(inputPosition, deltaPosition);
        }

        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        itemsSelectionScale.OnTouchMoved(inputPosition, deltaPosition);

        return base.OnTouchMoved(inputPosition, deltaPosition);
    }

    /// <summary>
    /// Not blocked during a tutorial, so releases still reach the views. The item list gets the
    /// release only while its tweener is in its Show state, and unless the equipment list is open
    /// the scale is released on every end, which ends any drag on it.
    /// </summary>
    protected override bool OnTouchEnded(Vector3 inputPosition)
    {
        if (m_EquipmentScrollView.gameObject.activeSelf)
        {
            return true;
        }

        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        if (itemsScrollViewLocator.GetComponent<ToggleTransformTweener>().CurrentTransformName == "Show")
        {
            itemsScrollView.TouchRelease(inputPosition);
        }
        if (itemCountSelecter.gameObject.activeSelf)
        {
            itemCountSelecter.TouchReleased(inputPosition);
        }
        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        itemsSelectionScale.Release();

        return true; // console not appear
    }

    public override void OnEscape()
    {
        OnBackButtonPressed();
    }

    /// <summary>
    /// Goes back one level. With the equipment list open, it reselects a previously chosen base
    /// with reset false, which reshows the item list and start button without clearing the scale,
    /// and then hides the list; the reselect passes the same checks as a tap, so a max-level base
    /// asks again. Otherwise it clears the item list and transitions to Menu_Equipment, closing
    /// this menu and clearing the GUI stack in the transition callback.
    /// </summary>
    private void OnBackButtonPressed()
    {
        if (m_EquipmentScrollView.gameObject.activeSelf)
        {
            if (m_CurrentSelectEquipmentModel != null)
            {
                OnBaseEquipmentSelected(m_CurrentSelectEquipmentModel, false);
            }

            m_EquipmentScrollView.scrollView.Helper.Clear(true, false);
            m_EquipmentScrollView.gameObject.SetActive(false);
        }
        else
        {
            var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
            itemsScrollView.ClearElements();

            Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Equipment>(), () =>
            {
                Close();
                Singleton<GUIManager>.I.ClearStack();
                GUIManager.GetMenu<Menu_Title>(false).SetPositionLower();
                GUIManager.GetMenu<Menu_Face>(false).OpenPanel("None", true);
            }, () =>
            {
            }, "bg_party", false, true);
        }
    }

    /// <summary>
    /// Undoes the camera swap and forgets both the chosen and the preset base, so the next opening
    /// begins with no selection.
    /// </summary>
    public override void OnClosed()
    {
        perspectiveCameraLocator.camera.enabled = false;
        Singleton<GUIManager>.I.GUIPerspectiveCamera.enabled = true;
        m_CurrentSelectEquipmentModel = null;

        GUIManager.GetMenu<Menu_Title>(false).SetPositionLower();

        m_initialEquipmentModel = null;

        base.OnClosed();
    }

    /// <summary>
    /// Resizes both lists and their clippers for the new orientation, and offsets the base window's
    /// UI when the locator yields a window.
    /// </summary>
    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        base.OnOrientationChanged(orientation);

        m_EquipmentScrollView.UpdateClipper(true);

        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        itemsScrollView.ResizeViews();
        itemsScrollView.UpdateClipper();

        var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();

        if (equipmentSelectionWindow != null)
        {
            equipmentSelectionWindow.OffsetUI();
        }
    }

    /// <summary>
    /// Opens the base-equipment list from the base window. During a tutorial the tap goes through
    /// only when the tutorial expects BaseListItemEquipment, and the tutorial advances before the
    /// list opens. Opening hides the item list, start button, slider, plus sprite and coin window
    /// and resets the coin window, so no preview of the previous selection stays on screen.
    /// </summary>
    private void OnBaseEquipmentIconPressed()
    {
        if (m_EquipmentScrollView.gameObject.activeSelf)
        {
            return;
        }

        // チュートリアルチェック
        if (Singleton<UITutorialManager>.I.Current != null)
        {
            if (Singleton<UITutorialManager>.I.CheckTutorialButton(this, "BaseListItemEquipment"))
            {
                Singleton<UITutorialManager>.I.Next();
            }
            else
            {
                return;
            }
        }

        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();

        itemsScrollView.gameObject.SetActive(false);
        m_EquipmentScrollView.gameObject.SetActive(true);
        m_EquipmentScrollView.enabled = true;
        m_EquipmentScrollView.Open(this, true, true);
        m_EquipmentScrollView.ResizeViews();
        m_EquipmentScrollView.UpdateClipper(true);

        buttonStartKyoka.gameObject.SetActive(false);
        itemCountSelecter.gameObject.SetActive(false);

        var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();
        equipmentSelectionWindow.StopAttractionAnimation();

        plusSprite.gameObject.SetActive(false);

        var expCoinWindow = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
        expCoinWindow.Reset();
        expCoinWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point for a base chosen from a list row, from OnOpened and from back. A tap that
    /// arrives while either list is scrolling is dropped, so a drag isn't read as a selection. A
    /// base already at max level needs YES in the dialog, and the selection then happens in the
    /// dialog callback; with NO the list stays open.
    /// </summary>
    private void OnBaseEquipmentSelected(EquipmentModel equipmentModel, bool reset = true)
    {
        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();

        if (m_EquipmentScrollView.IsScroll() || itemsScrollView.IsScroll())
        {
            return;
        }

        // チュートリアルチェック
        if (Singleton<UITutorialManager>.I.Current != null)
        {
            if (Singleton<UITutorialManager>.I.CheckTutorialButton(this, "ListItemEquipment"))
            {
                Singleton<UITutorialManager>.I.Next();
            }
            else
            {
                return;
            }
        }

        if (equipmentModel.level == equipmentModel.maxLevel)
        {
            Dialog.Open("None", GameString.GetString(Message.Common_msg.SELECTED_MAXLEV_EQUIP),
                EX2D_DialogType.YESNO,
                (ret) =>
                {
                    if (ret == EX2D_DialogButtonType.YES)
                    {
                        SelectBaseEquipment(equipmentModel, reset);
                    }
                }
            );
        }
        else
        {
            SelectBaseEquipment(equipmentModel, reset);
        }
    }

    /// <summary>
    /// Makes equipmentModel the base and hides the list. With reset it rebuilds the whole
    /// enhancement state: it clears the scale, lists only items usable on this base, restores full
    /// remaining counts, refreshes the base window and shows the coin window. Without reset it only
    /// reshows the item list, plus sprite and start button over the scale's current contents.
    /// </summary>
    private void SelectBaseEquipment(EquipmentModel equipmentModel, bool reset = true)
    {
        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();

        m_CurrentSelectEquipmentModel = equipmentModel;
        m_EquipmentScrollView.gameObject.SetActive(false);

        if (reset)
        {
            var itemSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
            itemSelectionScale.Init();

            bool has_linkskill = m_CurrentSelectEquipmentModel.skills.FindAll(s => s.GetSkillType() == SkillType.Link).Any();

            // get selectable item list for selected equipment model
            List<ItemModel> selectableItemList = m_ItemModels.items
                .Where(item => {
                    if (item.isAwakeItem() == false && item.isUpperItem() == false)
                    {
                        return item.compoFlag; // materialコンポ
                    }

                    if (item.isAwakeItem())
                    {
                        return item.canAwake(m_CurrentSelectEquipmentModel.rarity); // 目覚しコンポ
                    }

                    if (item.isUpperItem())
                    {
                        return equipmentModel.upperAwakeNum > 0 && item.canUpper(m_CurrentSelectEquipmentModel.rarity); // 限界突破コンポ
                    }

                    return (has_linkskill == false && !(item.skillExperience > 0));
                }).ToList();

            // The callback runs once the list is filled, so the Show tween, synergy marks, plus
            // sprite and start button wait for the items, and the button state is set for an empty
            // scale.
            itemsScrollView.SetItems(selectableItemList, this, OnItemSelected, () =>
            {
                itemsScrollViewLocator.GetComponent<ToggleTransformTweener>().PlayTween("Show");
                itemsScrollView.SetSynergy(equipmentModel.material, m_EquipmentsModel);
                plusSprite.gameObject.SetActive(true);
                iTweenEvent.GetEvent(plusSprite.gameObject, "Appear").Play();
                buttonStartKyoka.gameObject.SetActive(true);
                UpdateButtonStartKyoka();
            });

            itemCountSelecter.Init();
            itemCountSelecter.gameObject.SetActive(false);
            gouseiSynergyBonus.gameObject.SetActive(false);

            // Every owned item goes back to its full count, because Init has just emptied the
            // scale.
            foreach (ItemModel itemModel in m_ItemModels.items)
            {
                currentRemainingCount[itemModel] = itemModel.count;
            }

            var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();
            equipmentSelectionWindow.StopAttractionAnimation();
            equipmentSelectionWindow.Init();
            equipmentSelectionWindow.SetEquipmentInfo(this, equipmentModel);
            // A favorite toggled in the base window is copied to the equipment list's row with the
            // same id, if the list's helper holds such a row.
            equipmentSelectionWindow.SetOnFavorite((isFavorite) =>
            {
                GameObject currentSelectEquipmentObj = m_EquipmentScrollView.scrollView.Helper.Items.Find((o) =>
                {
                    ListItemEquipment listItemEquipment = o.GetComponent<ListItemEquipment>();
                    return (listItemEquipment != null && listItemEquipment.equipment.id == equipmentModel.id);
                });
                
                if (currentSelectEquipmentObj != null)
                {
                    var listItemEquipment = currentSelectEquipmentObj.GetComponent<ListItemEquipment>();
                    listItemEquipment.SetFavorite(isFavorite, false);
                }
            });

            // The base window marks synergy when the item list reports synergy for the base's
            // material type.
            bool hasSynergy = itemsScrollView.HasSynergy(equipmentModel.GetMaterialType());
            equipmentSelectionWindow.SetSynergy(hasSynergy);

            baseEquipmentSelectionWindowLocator.GetComponent<ToggleTransformTweener>().PlayTween("Show");

            var expCoinWindow = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
            expCoinWindow.gameObject.SetActive(true);
            UpdateExpCoinWindow();
        }
        else
        {
            itemsScrollView.gameObject.SetActive(true);
            plusSprite.gameObject.SetActive(true);
            iTweenEvent.GetEvent(plusSprite.gameObject, "Appear").Play();
            buttonStartKyoka.gameObject.SetActive(true);

            // ボタンの操作可能状況を更新
            UpdateButtonStartKyoka();
        }
    }

    /// <summary>
    /// Handles a tap on an item row. It does nothing while the tutorial expects the start button,
    /// while the item list isn't in its Show state, when the tapped item isn't displayed or when
    /// its remaining count is negative.
    /// </summary>
    private void OnItemSelected(ListItemItem listItemMaterial)
    {
        if (Singleton<UITutorialManager>.I.Current != null)
        {
            if (Singleton<UITutorialManager>.I.CheckTutorialButton(this, "ButtonStartKyoka"))
            {
                return;
            }
        }

        if (itemsScrollViewLocator.GetComponent<ToggleTransformTweener>().CurrentTransformName != "Show")
        {
            return;
        }

        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        if (!itemsScrollView.IsDisplayed(listItemMaterial.GetItemInfo()))
        {
            return;
        }

        ItemModel selectedItem = listItemMaterial.GetItemInfo();
        if (currentRemainingCount[selectedItem] < 0)
        {
            return;
        }

        // With none left, the tap adds nothing and instead brings the item to the scale's front,
        // unless the front already shows the same material type and rarity; the slider can then
        // change its count.
        if (currentRemainingCount[selectedItem] == 0)
        {
            var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
            ItemModel curFrontItem = itemsSelectionScale.GetCurrentFrontItem();

            if (curFrontItem == null
                || curFrontItem.GetMaterialType() != selectedItem.GetMaterialType()
                || curFrontItem.GetRarity() != selectedItem.GetRarity())
            {
                itemsSelectionScale.SetItemFront(selectedItem);
            }
        }
        else
        {
            // チュートリアルチェック
            if (Singleton<UITutorialManager>.I.Current != null)
            {
                // The tutorial advances when this tap brings the placed total to 3, or to the
                // number of items owned when that is lower: with 2 owned in total and 1 already
                // placed, the tap makes 2 and advances.
                int total_selected_cnt = 0;
                var selectedItems = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>().GetSelectedItems();

                foreach (ItemModel item in selectedItems.Keys)
                {
                    total_selected_cnt += selectedItems[item];
                }

                if (total_selected_cnt + 1 >= 3)
                {
                    Singleton<UITutorialManager>.I.Next();
                }
                else
                {
                    int cnt_all = 0;
                    m_ItemModels.items.ForEach((ItemModel item) =>
                    {
                        cnt_all += item.count;
                    });

                    if (total_selected_cnt + 1 >= cnt_all)
                    {
                        Singleton<UITutorialManager>.I.Next();
                    }
                }
            }

            AddItemToScale(selectedItem);
        }
    }

    /// <summary>
    /// Raised by the scale when the front item's count changes; it refreshes the slider, preview
    /// and start button and, for a positive count, updates the bonus without its appear animation.
    /// </summary>
    private void OnFrontItemUpdated(ItemModel itemModel, int count)
    {
        UpdateItemCountSelecter(itemModel, count);
        UpdateExpCoinWindow();
        UpdateButtonStartKyoka();

        if (count > 0)
        {
            ShowBonus(itemModel, false);
        }

    }

    /// <summary>
    /// Raised when a different item reaches the scale's front. An empty front or a count of 0 hides
    /// the slider and bonus and refreshes the preview and button. Otherwise the slider animates in,
    /// the bonus appears with animation, and unless isFirst the item list scrolls the item to the
    /// top when it isn't displayed.
    /// </summary>
    private void OnFrontItemChanged(ItemModel itemModel, int count, bool isFirst)
    {
        UpdateItemCountSelecter(itemModel, count);

        if (itemModel == null || count <= 0)
        {
            gouseiSynergyBonus.gameObject.SetActive(false);
            UpdateExpCoinWindow();
            UpdateButtonStartKyoka();
            return;
        }

        itemCountSelecter.StartAppearAnimation();

        if (count > 0)
        {
            ShowBonus(itemModel, true);
        }

        if (!isFirst)
        {
            var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();

            if (!itemsScrollView.IsDisplayed(itemModel))
            {
                itemsScrollView.SetItemTop(itemModel);
            }
        }

        UpdateExpCoinWindow();
        UpdateButtonStartKyoka();
    }

    /// <summary>
    /// Raised by the slider. The new count applies only when the slider's item matches the scale's
    /// front item by material type and rarity, and it is then applied to the front item itself; a
    /// count of 0 removes every copy of that item from the scale and hides the slider.
    /// </summary>
    private void OnItemCounterValueUpdated(ItemModel itemModel, int count)
    {
        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        ItemModel curFrontItem = itemsSelectionScale.GetCurrentFrontItem();

        if (itemModel == null)
        {
            Debug.LogError("[Menu_Kyoka] ItemCountSelecter does not have itemModel");
            return;
        }

        if (curFrontItem == null)
        {
            return;
        }

        if (curFrontItem.GetMaterialType() != itemModel.GetMaterialType()
            || curFrontItem.GetRarity() != itemModel.GetRarity())
        {
            return;
        }

        if (count > 0)
        {
            SetItemToScale(curFrontItem, count);
            itemCountSelecter.StartCountUpAnimation();
        }
        else
        {
            RemoveItemFromScale(curFrontItem);
            itemCountSelecter.ResetTween();
            itemCountSelecter.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When every plate on the scale is filled, every item row is disabled; when a plate frees up,
    /// SetItemScrollViewSelection enables them again.
    /// </summary>
    private void OnSelectionScaleAllPlatesOccupied()
    {
        SetItemScrollViewSelection(true);
    }

    private void OnSelectionScaleAvailablePlateExists()
    {
        SetItemScrollViewSelection(false);
    }

    /// <summary>
    /// A container that holds an item hides the item list; one without an item is ignored.
    /// </summary>
    private void OnItemModelContainerSelected(GouseiItemModelContainer container)
    {
        ItemModel itemModel = container.GetItemInfo();
        if (itemModel == null)
        {
            return;
        }

        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();

        itemsScrollView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks before leaving for the shaker menu, in this order: no transition under way, a base in
    /// the base window, at least one placed item, enough money for the cost, and a base not fully
    /// maxed. Fully maxed means level, awakening and skill level all at their maximum with no
    /// upperAwakeNum left; each failed check shows its dialog and the menu stays.
    /// </summary>
    private void OnButtonStartKyokaPressed()
    {
        if (m_GoingNextScene)
        {
            return;
        }

        var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();

        EquipmentModel baseModel = equipmentSelectionWindow.GetEquipmentInfo();
        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        Dictionary<ItemModel, int> selectedItems = itemsSelectionScale.GetSelectedItems();

        if (baseModel == null)
        {
            Dialog.Open("None", GameString.GetString(Message.error_msg.ERR_UNKNOWN)[0], EX2D_DialogType.OK, null);
            return;
        }

        if (selectedItems.Count == 0)
        {
            Dialog.Open("None", GameString.GetString(Message.Common_msg.MSG_UNSELECT_COMPO_ITEM), EX2D_DialogType.OK, null);
            return;
        }

        if (CalculateTotalCostCoin(baseModel, selectedItems) > m_MyModel.money)
        {
            Dialog.ErrorDialog(Message.error_msg.ERR_EQUIPMENT_COMPO_LACK_MONEY, () =>
            {
            });
            return;
        }

        if (baseModel.level >= baseModel.maxLevel &&
            baseModel.awake >= baseModel.maxAwakeNum &&
            baseModel.upperAwakeNum == 0 &&
            baseModel.skillLevel >= baseModel.maxSkillLevel)

        {
            Dialog.OKDialog(GameString.GetString(Message.Common_msg.MSG_COMPO_LEVEL_MAX), () =>
            {
            });
            return;
        }

        GoMenuShaker(baseModel, selectedItems);
     }

    /// <summary>
    /// Shows the connecting indicator and loads the model bundles for the character that displays
    /// the base; the enhancement is posted only in the load callback. The caller receives the
    /// CompoModel through onRequestCompleted on success or onRequestFailed on any error code.
    /// </summary>
    public void RequestEquipmentCompo(EquipmentModel baseEquipmentModel,
                                      Dictionary<ItemModel, int> selectedItems,
                                      int shakeCount,
                                      System.Action<CompoModel> onRequestCompleted,
                                      System.Action<CompoModel> onRequestFailed)
    {
        Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUIClip);

        RequestAssetBundles(m_CharaModels, baseEquipmentModel, (charaModel) =>
        {
            RequestEquipmentCompoImpl(baseEquipmentModel, selectedItems, shakeCount, onRequestCompleted, onRequestFailed);
        });
    }

    private void RequestEquipmentCompoImpl(EquipmentModel baseEquipmentModel,
                                            Dictionary<ItemModel, int> selectedItems,
                                            int shakeCount,
                                            System.Action<CompoModel> onRequestCompleted,
                                            System.Action<CompoModel> onRequestFailed)
    {
        // The items parameter is a list of id:count pairs joined by commas, in the dictionary's
        // enumeration order: item 12 with 3 and item 40 with 1 give 12:3,40:1.
        List<string> itemStrings = new List<string>();
        foreach (ItemModel itemModel in selectedItems.Keys)
        {
            int count = selectedItems[itemModel];
            itemStrings.Add(itemModel.id + ":" + count);
        }
        string itemString = string.Join(",", itemStrings.ToArray());

        Singleton<GUIManager>.I.DispConnecting(true, false);

        Dictionary<string, string> query_dic = new Dictionary<string, string>();
        // A token for /equipment/compo is generated for the request and cleared in the response
        // callback before the error code is examined.
        query_dic.Add("token", Singleton<LoginManager>.I.GenerateCachedToken("/equipment/compo"));
        query_dic.Add("baseId", baseEquipmentModel.id.ToString());
        query_dic.Add("items", itemString);
        query_dic.Add("shakeCt", shakeCount.ToString());

        Singleton<HTTPRequest2>.I.RequestAPI<CompoModel>(
            "/equipment/compo", query_dic, (compoModel) =>
            {
                Singleton<GUIManager>.I.DispConnecting(false, false);
                Singleton<LoginManager>.I.ClearCachedToken("/equipment/compo");

                // On success, the local state and caches are updated before onRequestCompleted
                // runs: the user's money, the base equipment replaced by compoModel.compo, the
                // result passed to Menu_GouseiMain when it exists, item counts lowered by the
                // amounts used, and the character replaced when one is returned. Any other error
                // code skips every update and calls only onRequestFailed.
                switch (compoModel.GetErrorCode())
                {
                    case ErrorCode.NONE:
                        m_MyModel = compoModel.my;
                        Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(compoModel.my));

                        // ベースアイテムのモデルは浄化でXP増減している
                        int baseEquipIndex = m_EquipmentsModel.equipments.FindIndex(e => e.id == baseEquipmentModel.id);

                        // A base that isn't found in the cached list leaves the equipment cache as
                        // it was.
                        if (baseEquipIndex != -1)
                        {
                            m_EquipmentsModel.equipments[baseEquipIndex] = compoModel.compo;
                            Singleton<LocalCacheManager>.I.Equipments.Update(m_EquipmentsModel);
                        }

                        // キャッシュ更新
                        var menu_equip_compo = GUIManager.GetMenu<Menu_GouseiMain>();
						if(menu_equip_compo)
						{
	                        menu_equip_compo.BaseEquipment = baseEquipmentModel;
	                        menu_equip_compo.CharaModels = m_CharaModels;
	                        menu_equip_compo.CompoModel = compoModel;
						}

                        foreach (ItemModel selectedItem in selectedItems.Keys)
                        {
                            int count = selectedItems[selectedItem];

                            // Each used item is found by id in the cached list and lowered by its
                            // count: 5 owned and 3 used leave 2, and an item that reaches 0 stays
                            // in the list.
                            var item = m_ItemModels.items.Find(c => c.id == selectedItem.id);
                            item.count -= count;
                        }

                        Singleton<LocalCacheManager>.I.Items.Update(m_ItemModels);

                        // The character cache changes only when the response carries a character,
                        // which is matched by charaId.
                        if (compoModel.chara != null)
                        {
                            int charaIndex = m_CharaModels.charas.FindIndex(c => c.charaId == compoModel.chara.charaId);
                            m_CharaModels.charas[charaIndex] = compoModel.chara;
                            Singleton<LocalCacheManager>.I.UserChara.Update(m_CharaModels);
                        }

                        // The COMPO tutorial flag is turned on after the first successful
                        // enhancement.
                        if (false == Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.COMPO))
                        {
                            Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.COMPO);
                        }

                        if (onRequestCompleted != null)
                        {
                            onRequestCompleted(compoModel);
                        }
                        break;
                    default:
                        if (onRequestFailed != null)
                        {
                            onRequestFailed(compoModel);
                        }
                        break;
                }
            });
    }

    /// <summary>
    /// Takes the character that displays the base, puts the base equipment in the matching slot of
    /// the Clone result and loads the model bundles for its weapon, head and body, skipping any
    /// slot with an empty model path. The dressed character goes to onLoadCompleted in the resource
    /// manager's load callback; an equipment type other than weapon, head or body leaves every slot
    /// unchanged.
    /// </summary>
    private void RequestAssetBundles(CharaModels charaModels,
                                     EquipmentModel equipmentModel,
                                     System.Action<CharaModel> onLoadCompleted)
    {
        CharaModel displayChara = charaModels.GetCharaForEquipmentDetail(equipmentModel).Clone();

        switch (equipmentModel.GetEquipmentType())
        {
            case EQUIPMENT_TYPE.WEAPON:
                displayChara.weapon = equipmentModel.ToWeaponModel();
                break;
            case EQUIPMENT_TYPE.HEAD:
                displayChara.head = equipmentModel.ToHeadModel();
                break;
            case EQUIPMENT_TYPE.BODY:
                displayChara.body = equipmentModel.ToBodyModel();
                break;
            default:
                break;
        }

        string weaponPath = displayChara.GetWeaponModelPath();
        string headPath = displayChara.GetHeadModelPath();
        string bodyPath = displayChara.GetBodyModelPath();

        List<LoadCommand> loadCommands = new List<LoadCommand>();
        if (string.IsNullOrEmpty(weaponPath)==false)
        {
            loadCommands.Add(new LoadCommand(weaponPath, displayChara.weapon.modelVersion, false));
        }

        if (string.IsNullOrEmpty(headPath)==false)
        {
            loadCommands.Add(new LoadCommand(headPath, displayChara.head.modelVersion, false));
        }

        if (string.IsNullOrEmpty(bodyPath)==false)
        {
            loadCommands.Add(new LoadCommand(bodyPath, displayChara.body.modelVersion, false));
        }

        Singleton<ResourceManager>.I.Load(loadCommands,
            (holders) =>
            {
                if (onLoadCompleted != null)
                {
                    onLoadCompleted(displayChara);
                }
            });

    }

    /// <summary>
    /// Hands the base and the selected items to Menu_GouseiShaker in ENHANCE mode and starts the
    /// transition. m_GoingNextScene stays set until the transition's second callback, so repeated
    /// start taps are refused, while the current base is cleared at once.
    /// </summary>
    private void GoMenuShaker(EquipmentModel baseEquipmentModel, Dictionary<ItemModel, int> selectedItems)
    {
        m_GoingNextScene = true;

        var menuShaker = GUIManager.GetMenu<Menu_GouseiShaker>();
        menuShaker.SetBaseEquipmentModel(baseEquipmentModel);
        menuShaker.SetSelectedItems(selectedItems);
        menuShaker.SetGouseiMode(GOUSEI_MODE.ENHANCE);

        Singleton<GUIBgManager>.I.Transition(this, menuShaker, () =>
        {
            GUIManager.CloseFooter();

            // チュートリアル用TALKウィンドウを閉じる
            if (Singleton<UITutorialManager>.I.Current != null)
            {
                Singleton<UITutorialManager>.I.CacheTalk.gameObject.SetActive(false);
            }
        }, () =>
        {
            m_GoingNextScene = false;
        });

        m_CurrentSelectEquipmentModel = null;
    }

    /// <summary>
    /// Sets the sort and filter options the base-equipment list offers and leaves the list hidden;
    /// OnLoadedData loads the equipment into it later.
    /// </summary>
    private void CreateScrollView()
    {
        m_EquipmentScrollView.ResetSorter();
        m_EquipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.ATK);
        m_EquipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.DEF);
        m_EquipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.HP);
        m_EquipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.LEVEL);
        m_EquipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.RARITY);
        m_EquipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.GENDER);

        m_EquipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.ALL);
        m_EquipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.WEAPON);
        m_EquipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.BODY);
        m_EquipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.HEAD);
        m_EquipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.FAVORITE);
        m_EquipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.EQUIPED);

        m_EquipmentScrollView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Places one more of the item on the scale, within the cap from GetCanSelectItemCount; the
    /// scale is asked to add before the remaining count is checked.
    /// </summary>
    private void AddItemToScale(ItemModel selectedItem)
    {
        int canSelectItemCount = GetCanSelectItemCount(selectedItem);
        // The number already placed is count minus remaining: with 5 owned, 2 remaining and a cap
        // of 3, 3 are placed and the tap is refused.
        if (selectedItem.count - currentRemainingCount[selectedItem] >= canSelectItemCount)
        {
            return;
        }

        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        itemsSelectionScale.AddItem(selectedItem);

        // The remaining count, the list label and the count-up animation change only while some of
        // the item remain.
        if (currentRemainingCount[selectedItem] <= 0)
        {
            return;
        }

        currentRemainingCount[selectedItem]--;
        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        itemsScrollView.SetCount(selectedItem, currentRemainingCount[selectedItem]);
        itemCountSelecter.StartCountUpAnimation();
    }

    /// <summary>
    /// Sets the slider's count on the scale. Then, when count lies between 0 and the owned count,
    /// remaining becomes owned minus count: 5 owned and a slider at 2 leave 3, and the list label
    /// follows.
    /// </summary>
    private void SetItemToScale(ItemModel selectedItem, int count)
    {
        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        itemsSelectionScale.SetItem(selectedItem, count, false);

        if (selectedItem.count < count || count < 0)
        {
            return;
        }

        currentRemainingCount[selectedItem] = selectedItem.count - count;
        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        itemsScrollView.SetCount(selectedItem, currentRemainingCount[selectedItem]);
        itemCountSelecter.StartCountUpAnimation();
    }

    /// <summary>
    /// Takes every copy of the item off the scale and gives back its full owned count.
    /// </summary>
    private void RemoveItemFromScale(ItemModel selectedItem)
    {
        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        itemsSelectionScale.RemoveAllItems(selectedItem);
        currentRemainingCount[selectedItem] = selectedItem.count;
        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();
        itemsScrollView.SetCount(selectedItem, currentRemainingCount[selectedItem]);
    }

    /// <summary>
    /// Cap on how many of one item may go on the scale for the current base, never above the owned
    /// count, and it requires m_CurrentSelectEquipmentModel to be set. An awake item that fits the
    /// rarity is capped at the awakenings left: maxAwakeNum 5 and awake 3 give 2. An upper item
    /// that fits is capped at upperAwakeNum divided by upc, rounded up: 3 and 2 give 2. Any other
    /// item is capped at its owned count.
    /// </summary>
    private int GetCanSelectItemCount(ItemModel itemModel)
    {
        int selectableCount = itemModel.count;
        if (itemModel.isAwakeItem() && itemModel.canAwake(m_CurrentSelectEquipmentModel.rarity))
        {
            selectableCount = m_CurrentSelectEquipmentModel.maxAwakeNum - m_CurrentSelectEquipmentModel.awake;
        }
        else if (itemModel.isUpperItem() && itemModel.canUpper(m_CurrentSelectEquipmentModel.rarity))
        {
            selectableCount = Mathf.CeilToInt((float)m_CurrentSelectEquipmentModel.upperAwakeNum / (float)itemModel.upc);
        }

        return Mathf.Min(selectableCount, itemModel.count);
    }

    /// <summary>
    /// An empty front or a count of 0 resets and hides the slider; otherwise it is shown with the
    /// current count and the cap from GetCanSelectItemCount.
    /// </summary>
    private void UpdateItemCountSelecter(ItemModel itemModel, int count)
    {
        if ((itemModel == null) || (count <= 0))
        {
            itemCountSelecter.Init();
            itemCountSelecter.gameObject.SetActive(false);
            return;
        }

        itemCountSelecter.gameObject.SetActive(true);
        itemCountSelecter.SetItemInfo(itemModel, count, GetCanSelectItemCount(itemModel));
    }

    /// <summary>
    /// Recomputes the preview for the base in the base window and the items on the scale: the coin
    /// cost against money, the added experience and skill experience, the level, skill level and
    /// parameter they lead to, the awakening count and maximum, and the parameter gained by
    /// awakening. Nothing changes while the window has no base.
    /// </summary>
    private void UpdateExpCoinWindow()
    {
        var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();
        EquipmentModel equipmentModel = equipmentSelectionWindow.GetEquipmentInfo();
        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        Dictionary<ItemModel, int> selectedItems = itemsSelectionScale.GetSelectedItems();

        if (equipmentModel != null)
        {
            int totalCoin = CalculateTotalCostCoin(equipmentModel, selectedItems);
            int addingExp = CalculateTotalAddingExp(equipmentModel, selectedItems);
            int addingSkillExp = CalculateTotalAddingExp(equipmentModel, selectedItems, true);
            int totalAwake = CalcAwakeNum(equipmentModel, selectedItems);
            int totalAwakeMax = CalcAwakeMax(equipmentModel, selectedItems);
            var expCoinWindow = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
            expCoinWindow.SetCoin(totalCoin, m_MyModel.money);
            equipmentSelectionWindow.SetExpectedExp(addingExp);
            equipmentSelectionWindow.SetExpectedSkillExp(addingSkillExp);

            // Added experience goes on top of the base's current total, so currentExperience 3
            // plus 10 added gives 13, which calcLevel turns into level 2.
            int exp = equipmentModel.currentExperience + addingExp;
            int sp = equipmentModel.currentSkillExperience + addingSkillExp;
            int nextLevel = calcLevel(equipmentModel.rarity, exp, equipmentModel.maxLevel);
            int nextSkillLevel = calcSkillLevel(equipmentModel.rarity, sp, equipmentModel.maxSkillLevel);
            int nextParam = calcLevelParameter(equipmentModel.minValue, equipmentModel.maxValue, nextLevel, equipmentModel.maxLevel, (GROWTH_TYPE)equipmentModel.growth);
            int addedParamByAwake = CalcAddedParamByAwake(equipmentModel, totalAwake);

            // Each flag compares the preview with the base's current value, so the window can mark
            // what would rise.
            bool skillLevelup = (equipmentModel.skillLevel < nextSkillLevel);
            bool levelup = (equipmentModel.level < nextLevel);
            bool awakeup = (equipmentModel.awake < totalAwake);

            equipmentSelectionWindow.SetNextLevelAndValue(
                nextLevel, equipmentModel.maxLevel,
                nextSkillLevel, equipmentModel.maxSkillLevel,
                skillLevelup,
                nextParam, levelup,
                totalAwake, totalAwakeMax, equipmentModel.maxAwakeNum, addedParamByAwake, awakeup, equipmentModel.rarity);
        }
    }

    /// <summary>
    /// Awakening after enhancement: every selected item that can awaken the base's rarity adds its
    /// count, and the sum is clamped to 0..maxAwakeNum. With awake 2, a max of 5 and 4 such items,
    /// 6 clamps to 5.
    /// </summary>
    private int CalcAwakeNum(EquipmentModel baseEquipment, Dictionary<ItemModel, int> currentSelectedItems)
    {
        int awakeNum = baseEquipment.awake;

        foreach (var item in currentSelectedItems)
        {
            if (item.Key.canAwake(baseEquipment.rarity))
            {
                awakeNum += item.Value;
            }
        }

        return Mathf.Clamp(awakeNum, 0, baseEquipment.maxAwakeNum);
    }

    /// <summary>
    /// Awakening maximum after enhancement. With no upperAwakeNum left it is maxAwakeNum; otherwise
    /// each selected item that can upper the rarity adds upc times its count, clamped to
    /// maxAwakeNum plus upperAwakeNum. With a max of 5, upperAwakeNum 2 and 3 items of upc 1, 8
    /// clamps to 7.
    /// </summary>
    private int CalcAwakeMax(EquipmentModel baseEquipment, Dictionary<ItemModel, int> currentSelectedItems)
    {
        int upc = baseEquipment.upperAwakeNum; // べース覚醒レベルが開放済みかどうかを判定する
        int maxAwake = baseEquipment.maxAwakeNum;

        if (upc == 0)
        {
            return maxAwake;
        }

        foreach (var item in currentSelectedItems)
        {
            if (item.Key.canUpper(baseEquipment.rarity))
            {
                maxAwake += (item.Key.upc * item.Value);
            }
        }

        return Mathf.Clamp(maxAwake, 0, baseEquipment.maxAwakeNum + upc);
    }

    /// <summary>
    /// Parameter gained by awakening is awakeRate times the awakening count times maxValue,
    /// rounded: 0.05, 3 and 200 give 30.
    /// </summary>
    private int CalcAddedParamByAwake(EquipmentModel equipment, int awake_num)
    {
        return Mathf.RoundToInt(equipment.awakeRate * awake_num * equipment.maxValue);
    }

    /// <summary>
    /// Enables the start button and removes its gray only when at least one item is placed and
    /// money covers the cost; when the tutorial manager matches this menu the cost is 0, so only
    /// the item check matters.
    /// </summary>
    private void UpdateButtonStartKyoka()
    {
        var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();
        EquipmentModel equipmentModel = equipmentSelectionWindow.GetEquipmentInfo();
        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        Dictionary<ItemModel, int> selectedItems = itemsSelectionScale.GetSelectedItems();

        var totalCost = CalculateTotalCostCoin(equipmentModel, selectedItems);

        var IsBtnEnabled = selectedItems.Count > 0 && !(m_MyModel.money < totalCost);
        buttonStartKyoka.Enable(IsBtnEnabled);
        buttonStartKyoka.SetGrayScale(!IsBtnEnabled);
    }

    /// <summary>
    /// Shows the synergy multiplier for the item's material against the base's material when the
    /// compo rate is positive, as (rate + 100) / 100, so rate 20 shows 1.2; any other rate hides
    /// it. appear picks whether the bonus animates in.
    /// </summary>
    void ShowBonus(ItemModel itemModel, bool appear)
    {
        var equipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<EquipPowerupWindow>();
        EquipmentModel equipmentModel = equipmentSelectionWindow.GetEquipmentInfo();

        int rate = m_EquipmentsModel.GetCompoRate(equipmentModel.material, itemModel.material);

        if (0 < rate)
        {
            gouseiSynergyBonus.gameObject.SetActive(true);
            gouseiSynergyBonus.SetBonus((rate + 100) / 100.0f, appear);
        }
        else
        {
            gouseiSynergyBonus.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the start button and plays its punch-scale tween.
    /// </summary>
    private void StartButtonAppearAnimation()
    {
        buttonStartKyoka.gameObject.SetActive(true);
        buttonStartKyoka.GetComponent<PunchScaleTween>().Play();
    }

    /// <summary>
    /// A full scale disables every item row and a free plate enables them all; rows for items
    /// already on the scale are marked selected either way.
    /// </summary>
    private void SetItemScrollViewSelection(bool fullState)
    {
        var itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
        Dictionary<ItemModel, int> selectedItems = itemsSelectionScale.GetSelectedItems();

        var itemsScrollView = itemsScrollViewLocator.GetInstance<ItemsScrollView>();

        itemsScrollView.SetEnable(m_ItemModels.items, !fullState);
        itemsScrollView.SetSelected(selectedItems.Keys, true);
    }

    /// <summary>
    /// Parameter at a level on the growth curve between min_param and max_param; equal bounds or
    /// the max level return at once. With min 100, max 200 and max level 10, level 5 gives 140 for
    /// NORMAL, linear in level - 1 over max_Level. EARLY uses log base max_Level of level, 100 +
    /// 100 × 0.699 ≈ 170. LATELY uses 1 minus log base max_Level of (max_Level - level + 1), 100 +
    /// 100 × 0.222 ≈ 122.
    /// </summary>
    public int calcLevelParameter(int min_param, int max_param, int level, int max_Level, GROWTH_TYPE growth_type)
    {
        if (min_param == max_param) return min_param;
        if (level == max_Level) return max_param;

        float result = 0;

        switch (growth_type)
        {
            case GROWTH_TYPE.NORMAL:
                result = ((float)(max_param - min_param) / (float)max_Level * (float)(level - 1)) + min_param;
                break;
            case GROWTH_TYPE.EARLY:
                float earlyBase = Mathf.Abs(Mathf.Log((float)level, (float)(max_Level)) - Mathf.Log(1, (float)(max_Level)));
                result = min_param + (max_param - min_param) * earlyBase;
                break;
            case GROWTH_TYPE.LATELY:
                float latelyBase = Mathf.Abs(Mathf.Log((float)((max_Level - level) + 1), (float)(max_Level)) - Mathf.Log(max_Level, (float)(max_Level)));
                result = min_param + (max_param - min_param) * latelyBase;
                break;
            default:
                Debug.LogError("Growth Type is not exited : " + growth_type);
                break;
        }

        return Mathf.RoundToInt(result);
    }

    /// <summary>
    /// Level for total_exp: level L needs the sum of floor(1.2 × (k - 1)^1.65) × 5 for k from 2 to
    /// L, and the first total above total_exp gives the level below it. The first steps are 5 and
    /// 15, so the totals are 5 and 20: 4 experience is level 1 and 13 is level 2. Reaching every
    /// total returns max_level.
    /// </summary>
    public int calcLevel(int rare, int total_exp, int max_level)
    {
        float target_exp = 0;
        for (int level = 2; level <= max_level; level++)
        {
            target_exp += Mathf.Floor(1.2f * Mathf.Pow(level - 1, 1.65f)) * 5;
            if (total_exp < target_exp)
            {
                return level - 1;
            }
        }
        return max_level;
    }

    /// <summary>
    /// Skill level by the same scheme with steps of floor(75 × (k - 1)^1.1) × 500, which are 37500
    /// for level 2 and 80000 more for level 3: 50000 skill experience is skill level 2, and 117500
    /// reaches 3.
    /// </summary>
    public int calcSkillLevel(int rare, int total_exp, int max_level)
    {
        float target_exp = 0;
        for (int level = 2; level <= max_level; level++)
        {
            target_exp += Mathf.Floor(75 * Mathf.Pow(level - 1, 1.1f)) * 500;
            if (total_exp < target_exp)
            {
                return level - 1;
            }
        }
        return max_level;
    }
}
