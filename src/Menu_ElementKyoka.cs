/*
 * Drives the element evolution menu, where the player picks an element category, then a base
 * element, sees the materials and coins that base needs, and asks the server to evolve it. On
 * load, RequestAndCacheModels chains the user, owned-element, evolve-list and category requests,
 * and ShowViews then builds the category list from those results. Picking a category fills the
 * element list, picking an element fills the material slots and enables the start button, and a
 * successful RequestEvolve refreshes the cached models and redraws both. The selected base, its
 * evolve entry, the category filter and the isStarting lock are shared by these steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_ElementKyoka : EX2D_GUIController
{
    [SerializeField] PrefabLocator _elementScrollViewLocator;
    KyokaElementScrollView elementScrollView { get { return _elementScrollViewLocator.GetInstance<KyokaElementScrollView>(); } }

    [SerializeField] PrefabLocator _categoryScrollViewLocator;
    ElementCategory_ScrollView categoryScrollView { get { return _categoryScrollViewLocator.GetInstance<ElementCategory_ScrollView>(); } }

    [SerializeField] PrefabLocator _equipmentScrollViewLocator;
    Equip_ScrollView equipmentScrollView { get { return _equipmentScrollViewLocator.GetInstance<Equip_ScrollView>(); } }

    [SerializeField] PrefabLocator targetElementSelectionWindowLocator;
    ShinkaBaseEquipmentSelectionWindow TargetSelectionWindow { get { return targetElementSelectionWindowLocator.GetInstance<ShinkaBaseEquipmentSelectionWindow>(); } }
    /// <summary>
    /// Cached lazily by the property below. It is read from the locator's own GameObject rather
    /// than from the located instance, so it can be null, and every caller checks for that.
    /// </summary>
    ToggleTransformTweener m_CacheTargetWindowTweener;
    ToggleTransformTweener CacheTargetWindowTweener
    {
        get
        {
            if (m_CacheTargetWindowTweener == null)
            {
                m_CacheTargetWindowTweener = targetElementSelectionWindowLocator.GetComponent<ToggleTransformTweener>();
            }
            return m_CacheTargetWindowTweener;
        }
    }

    [SerializeField] PrefabLocator itemsSelectionScaleLocator;
    [SerializeField] TouchArea itemsSelectionScaleTouchArea;

    [SerializeField] PrefabLocator expCoinWindowLocator;

    [SerializeField] ToggleTransformTweener itemNecessaryWindowTween;

    [SerializeField] PrefabLocator[] _listItemShinkaItemLocators;
    /// <summary>
    /// Resolves every slot locator to its instance on first use and keeps the array, so the slot
    /// count always equals the number of configured locators.
    /// </summary>
    ListItemShinkaItem[] listItemShinkaItems
    {
        get
        {
            if (_listItemShinkaItems == null)
            {
                _listItemShinkaItems = System.Array.ConvertAll(
                    _listItemShinkaItemLocators, (l) => l.GetInstance<ListItemShinkaItem>());
            }
            return _listItemShinkaItems;
        }
    }
    ListItemShinkaItem[] _listItemShinkaItems;

    [SerializeField] PrefabLocator _uIAdviceCharacterWindowLocator;
    UIAdviceCharacterWindow uIAdviceCharacterWindow { get { return _uIAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>(); } }

    [SerializeField] PrefabLocator _elementDataDialogLocator;
    ElementDataDialog elementDataDialog { get { return _elementDataDialogLocator.GetInstance<ElementDataDialog>(); } }

    [SerializeField] EX2D_Button buttonStartShinka;
    [SerializeField] EX2D_Button buttonTouchToAdvice;
    MyModel m_MyModel;
    ItemModels m_Items;
    ElementModels m_Elements;
    EvolveElementModels m_EvolveElements;
    ElementCategoryModels m_ElementCategories;

    ElementModel selectedBaseModel;
    EvolveElementModel selectedEvolveModel;
    ElementCategoryModel selectedCategory;
    List<ElementModel> selectedListInCategory;

    ElementModel m_initialModel = null;
    /// <summary>
    /// Write-only hand-off from another menu. OnOpened selects this element once and then clears
    /// it, so reopening the menu does not reselect it.
    /// </summary>
    public ElementModel InitialModel
    {
        set
        {
            m_initialModel = value;
        }
    }

    bool isStarting;

    #region Initialize
    /// <summary>
    /// Resets every sub-view to its empty state. The dialog is scaled to (0,0,1) so it is invisible
    /// until TweenElementDialog grows it, and the start button is greyed out until a base with
    /// enough materials is chosen.
    /// </summary>
    void Initialize()
    {
        // Called first so the element scroll view is sized for the current orientation before it
        // is initialised.
        OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);

        var selectionWindow = TargetSelectionWindow;
        selectionWindow.Init();
        selectionWindow.SetOnBaseWindowSelectedDelegate(this, OnBaseEquipmentWindowPressed);

        if (CacheTargetWindowTweener != null)
        {
            CacheTargetWindowTweener.Init();
        }

        itemNecessaryWindowTween.Init();

        elementScrollView.Init();
        elementScrollView.SetParentController(this);
        // Paging is switched off so the element list scrolls freely via OnTouchMoved.
        elementScrollView.applyPage = false;
        elementScrollView.EnablePage(false);

        categoryScrollView.Init();
        categoryScrollView.SetParentController(this);

        for (int i = 0; i < listItemShinkaItems.Length; i++)
        {
            var item = listItemShinkaItems[i];
            item.Init();
            item.SetNoItem();
        }
        {
            var item = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
            item.Reset();
        }
        uIAdviceCharacterWindow.Init();
        elementDataDialog.transform.localScale = new Vector3(0, 0, 1);

        buttonStartShinka.Disable();
        buttonStartShinka.SetGrayScale(true);

        isStarting = false;
    }

    /// <summary>
    /// Must run only after RequestAndCacheModels succeeded, because SetupCategoryScrollView reads
    /// m_EvolveElements and the coin window reads m_MyModel. The menu starts on the category list
    /// with the element list hidden.
    /// </summary>
    void ShowViews()
    {
        _elementScrollViewLocator.gameObject.SetActive(false);
        _categoryScrollViewLocator.gameObject.SetActive(true);

        SetupCategoryScrollView(m_ElementCategories, () =>
        {
            // Runs when the category list has finished loading. During a tutorial it reveals the
            // tutorial objects and reports the element-evolve flag; the local flag cache changes
            // only when the server answers SUCCESS.
            if (Singleton<UITutorialManager>.I.Current != null)
            {
                Singleton<UITutorialManager>.I.OpenTutObjects(this);

                var postDatas = new Dictionary<string, string>
                {
                    {"flag", ((int)TUTORIAL_FLAG.ELEMENT_EVOLVE).ToString()},
                };

                Singleton<HTTPRequest2>.I.RequestAPI<TutorialFlagModel>("/user/updatetutorialflag", postDatas,
                    (result) =>
                    {
                        if (result.GetErrorCode() == ErrorCode.SUCCESS)
                        {
                            Singleton<LocalCacheManager>.I.TutorialFlag = result.tutorialFlag;
                        }
                    });
            }
        });

        var gouseiExpCoinInfo = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
        // No base is chosen yet, so the cost shown is 0 against the current money.
        gouseiExpCoinInfo.SetCoin(0, m_MyModel.money);

        ControllerEnabled = true;
        GUIManager.GetMenu<Menu_Face>().Close();
        // The back key and the footer back button share OnBackButtonPressed; the footer's other
        // action leads home.
        GUIManager.OpenFooter(this, OnBackButtonPressed, () => ShowHome());
        GUIManager.SetFooterKey("ElementEvolve");
    }

    /// <summary>
    /// Each step starts only after the previous one returned. An error at the user, element or
    /// evolve-list step calls LoadingErrorOccured and stops the chain, so onReqestAPIFinished runs
    /// only when all four results are stored. The category result is stored without an error check.
    /// </summary>
    void RequestAndCacheModels(System.Action onReqestAPIFinished = null, System.Action<ErrorCode> onReqestAPIFailed = null)
    {
        m_ConnectCount++;

        Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", mymodel =>
        {
            if (mymodel.IsError())
            {
                LoadingErrorOccured(mymodel);
                return;
            }
            m_MyModel = mymodel.my;
            Singleton<LocalCacheManager>.I.Elements.Get(models =>
            {
                if (models.IsError())
                {
                    LoadingErrorOccured(models);
                    return;
                }
                m_Elements = models;
                // The freshly fetched owned elements are written back into the local cache.
                Singleton<LocalCacheManager>.I.Elements.Update(models);

                Singleton<HTTPRequest2>.I.RequestAPI<EvolveElementModels>("/element/evolvelist", evolveModels =>
                {
                    if (evolveModels.IsError())
                    {
                        LoadingErrorOccured(evolveModels);
                        return;
                    }
                    m_EvolveElements = evolveModels;
                    Singleton<LocalCacheManager>.I.ElementCategories.Get(categories =>
                    {
                        m_ElementCategories = categories;

                        m_LoadSuccessCount++;
                        if (onReqestAPIFinished != null) onReqestAPIFinished();
                    });
                });
            });
        });
    }

    void GoHome()
    {
        ShowHome(() =>
        {
            if (CacheTargetWindowTweener != null)
            {
                CacheTargetWindowTweener.Init();
            }

            itemNecessaryWindowTween.Init();
        });
    }

    void UpdateScrollView()
    {
    }
    #endregion

    #region UI Events
    /// <summary>
    /// Resets the views, shows only the category list, then starts loading without a completion
    /// callback.
    /// </summary>
    protected override void LoadAPIData()
    {
        Initialize();
        _elementScrollViewLocator.gameObject.SetActive(false);
        _categoryScrollViewLocator.gameObject.SetActive(true);
        _equipmentScrollViewLocator.gameObject.SetActive(false);


        RequestAndCacheModels();

        Singleton<UITutorialManager>.I.CheckUserState(this);
    }

    protected override bool OnLoadDataFailed()
    {
        // Passing true makes the background transition start from full black.
        GoEquipment(true);

        return true;
    }

    protected override void OnLoadedData()
    {
        GUIManager.GetMenu<Menu_Face>().Close();
        GUIManager.GetMenu<Menu_Title>().SetPositionUpper();
        UpdateScrollView();
        ShowViews();
    }

    public override void OnOpened()
    {
        base.OnOpened();

        _categoryScrollViewLocator.gameObject.SetActive(true);

        categoryScrollView.ResizeViews();
        categoryScrollView.UpdateClipper();

        if (m_initialModel != null)
        {
            OnBaseEquipmentSelected(m_initialModel);
            m_initialModel = null;
        }

        elementDataDialog.gameObject.SetActive(false);
    }

    protected override void OnPreClose()
    {
        GUIManager.GetMenu<Menu_Title>().SetPositionLower();
        base.OnPreClose();
    }

    /// <summary>
    /// Buttons are told apart by GameObject name. The start button is ignored while the element
    /// list is open, because no base is selected in that state.
    /// </summary>
    public override void OnButtonPressed(EX2D_Button iButton)
    {
        switch (iButton.name)
        {
            case "ButtonStartShinka":
                if (_elementScrollViewLocator.gameObject.activeSelf) return;
                OnButtonStartShinkaPressed();
                break;
            case "ButtonTouchToAdvice":
                OnButtonTouchToAdvicePressed();
                break;
            case "ButtonClose":
                TweenElementDialog(false, () => elementDataDialog.gameObject.SetActive(false));
                break;
        }
    }

    /// <summary>
    /// Touch begin and release are forwarded only to the element list, and returning true marks the
    /// touch as handled.
    /// </summary>
    protected override bool OnTouchBegan(Vector3 inputPosition)
    {
        if (elementScrollView.gameObject.activeSelf)
        {
            elementScrollView.TouchBegan(inputPosition);
        }

        return true;
    }

    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        // Moves with a squared length under 5 are ignored, for example a delta of (2,0) gives 4
        // and is dropped while (2,1) gives 5 and scrolls. Only the visible list scrolls, and the
        // category list takes priority.
        if (deltaPosition.sqrMagnitude < 5) return false;// ムーブ判定

        if (_categoryScrollViewLocator.gameObject.activeSelf)
        {
            categoryScrollView.ScrollView.Scroll(inputPosition, deltaPosition);
        }
        else if (_elementScrollViewLocator.gameObject.activeSelf)
        {
            elementScrollView.Scroll(inputPosition, deltaPosition);
        }

        return base.OnTouchMoved(inputPosition, deltaPosition);
    }

    protected override bool OnTouchEnded(Vector3 inputPosition)
    {
        if (elementScrollView.gameObject.activeSelf)
        {
            elementScrollView.TouchRelease(inputPosition);
        }
        return true;
    }

    public override void OnEscape()
    {
        OnBackButtonPressed();
    }

    /// <summary>
    /// Walks back one level each press: an open detail dialog closes first, then the element list
    /// goes back to the categories, then the categories leave for the equipment menu after clearing
    /// all three lists. When none is visible, the element list is reopened.
    /// </summary>
    void OnBackButtonPressed()
    {
        if (elementDataDialog.gameObject.activeSelf)
        {
            // iTween adds a component to the object while a tween runs, so the press is ignored
            // until the dialog's open or close animation has finished.
            if (elementDataDialog.GetComponent<iTween>() != null)
            {
                return;
            }
            TweenElementDialog(false, () => elementDataDialog.gameObject.SetActive(false));
        }
        else if (_elementScrollViewLocator.gameObject.activeSelf)
        {
            _categoryScrollViewLocator.gameObject.SetActive(true);
            categoryScrollView.ResizeViews();
            categoryScrollView.UpdateClipper();

            _elementScrollViewLocator.gameObject.SetActive(false);
        }
        else if (_categoryScrollViewLocator.gameObject.activeSelf)
        {
            elementScrollView.ClearElements();
            categoryScrollView.ClearElements();
            equipmentScrollView.scrollView.Helper.Clear(true);

            GoEquipment(false);
        }
        else
        {
            OnBaseEquipmentWindowPressed();
        }
    }

    void GoEquipment(bool startFadeFromBlack)
    {
        // The first argument after the menus is the starting fade level, so 1 starts from black
        // and 0 from clear. The transition uses the "bg_party" background.
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Equipment>(),
            startFadeFromBlack ? 1f : 0f, () =>
             {
             }, () =>
             {
             },
            "bg_party");
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        // The element list is resized before the base class handles the orientation change.
        elementScrollView.ResizeViews();
        base.OnOrientationChanged(orientation);
    }
    #endregion

    #region Combine Elements
    /// <summary>
    /// Goes back to choosing a base. The list is shown and resized, the selection window returns to
    /// its "Initial" tween state, and the materials window slides to "Right". Starting is disabled
    /// because no base is being shown.
    /// </summary>
    void OnBaseEquipmentWindowPressed()
    {
        if (_elementScrollViewLocator.gameObject.activeSelf) return;

        _elementScrollViewLocator.gameObject.SetActive(true);
        elementScrollView.ResizeViews();
        elementScrollView.UpdateClipper();

        BaseSelectionWindowTween("Initial");
        itemNecessaryWindowTween.PlayTween("Right");

        uIAdviceCharacterWindow.Hide();

        buttonStartShinka.Disable();
        buttonStartShinka.SetGrayScale(true);
    }

    /// <summary>
    /// Fills the selection window, the material slots, the coin window and the start button for one
    /// base. Starting needs three things: every material is owned in the required count, the evolve
    /// price is no more than the player's money, and the evolve entry has isEvolve 1.
    /// </summary>
    private void OnBaseEquipmentSelected(ElementModel model)
    {
        selectedBaseModel = model;
        // The evolve entry is matched by element id, not by reference, so a model from the list or
        // the initial model both work.
        var evolvement = m_EvolveElements.elements.Find(e => e.element.id == model.id);
        selectedEvolveModel = evolvement;

        _elementScrollViewLocator.gameObject.SetActive(false);

        var selectionWindow = TargetSelectionWindow;
        float progression = CalculateProgression(model, m_Elements);

        bool enableStart = CheckHasEnoughItems(selectedBaseModel) && selectedBaseModel.evolvePrice <= m_MyModel.money && selectedEvolveModel.isEvolve == 1;
        selectionWindow.SetTargetElementInfo(model, enableStart);
        BaseSelectionWindowTween("Show");

        itemNecessaryWindowTween.PlayTween("Show");

        // Slot i shows material i. Slots beyond the material count are emptied and made
        // untouchable, and materials beyond the slot count are not shown.
        for (int i = 0; i < listItemShinkaItems.Length; i++)
        {
            var item = listItemShinkaItems[i];
            if (i < model.evolves.Count)
            {
                var evolveModel = model.evolves[i];
                var ownedModel = m_Elements.elements.Find(e =>
                    {
                        return e.id == evolveModel.id;
                    });
                // A material the player has never owned is shown with 0 owned.
                var ownedCount = ownedModel != null ? ownedModel.count : 0;
                item.SetElementInfo(evolveModel.ToElementModel(), ownedCount, evolveModel.evolveCount);

                // 足りてなくても合成できるように
                var btn = item.listItemEquipment.GetComponent<EX2D_Button>();
                btn.ButtonEnable = true;
                btn.collider.enabled = true;
                // Tapping a filled slot opens that material's details through OnPressShinkaItem.
                btn.SetOnPressedDelegate(OnPressShinkaItem);
            }
            else
            {
                item.SetNoItem();
                var btn = item.listItemEquipment.GetComponent<EX2D_Button>();
                btn.ButtonEnable = false;
                btn.collider.enabled = false;
            }
        }

        var gouseiExpCoinInfo = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
        gouseiExpCoinInfo.SetCoin(selectedBaseModel.evolvePrice, m_MyModel.money);

        buttonStartShinka.Enable(enableStart);
        buttonStartShinka.SetGrayScale(!enableStart);
        if (enableStart)
        {
            // The punch tween plays only when starting is allowed, to draw attention to the
            // button.
            buttonStartShinka.GetComponent<PunchScaleTween>().Play();
        }
    }

    /// <summary>
    /// The guards run in this order: no base, a request already in flight, too little money (with a
    /// dialog), and an evolve entry marked 3. Only after all of them pass does isStarting lock
    /// further presses.
    /// </summary>
    void OnButtonStartShinkaPressed()
    {
        if (selectedBaseModel == null)
        {
            return;
        }
        if (isStarting)
        {
            return;
        }
        if (selectedBaseModel.evolvePrice > m_MyModel.money)
        {
            Dialog.Open("None", GameString.GetString(Message.Common_msg.MSG_EVOLVE_COST_SHORT),
                EX2D_DialogType.OK, null, null);
            return;
        }
        if (selectedEvolveModel.isEvolve == 3)
        {
            return;
        }

        isStarting = true;
        var necessaries = new Dictionary<ElementModel, int>();
        // Checks only that each material exists among owned elements, not its count; a missing one
        // is logged by id and stops the request.
        foreach (var necessary in selectedBaseModel.evolves)
        {
            var element = m_Elements.elements.Find(e =>
            {
                return e.id == necessary.id;
            });
            if (element == null)
            {
                Debug.LogError("Item is short! itemId:" + necessary.id);
                return;
            }
        }

        RequestEvolve(selectedBaseModel, necessaries, (evolveModel) =>
        {
            // The result dialog shows the evolved element with the localized "evolved" text
            // appended to its name and only an OK button.
            elementDataDialog.SetElementData(evolveModel, evolveModel.name + GameString.GetString(Message.Common_msg.EVOLVED), true);
            elementDataDialog.ButtonActive("OK");
            elementDataDialog.gameObject.SetActive(true);
            TweenElementDialog(true, () =>
            {

                // Recomputes each evolve entry locally once the dialog has opened. An entry gets 1
                // when every material is owned in the required count and the player can pay its
                // price, and 3 otherwise. The money test sits inside the material loop, so an
                // entry with no materials always gets 1.
                m_EvolveElements.elements.ForEach(evel =>
                {
                    if (m_Elements.elements.Find(e => e.id == evel.element.id) != null)
                    {
                        evel.isOwned = true;
                    }

                    int isEvolve = 1;

                    foreach (var necessary in evel.element.evolves)
                    {
                        var owned = m_Elements.elements.Find(e => e.id == necessary.id);

                        if (owned == null)
                        {
                            isEvolve = 3;
                            break;
                        }

                        if (owned.count < necessary.evolveCount)
                        {
                            isEvolve = 3;
                            break;
                        }

                        if (m_MyModel.money < evel.element.evolvePrice)
                        {
                            isEvolve = 3;
                            break;
                        }
                    }

                    evel.isEvolve = isEvolve;
                });
                // The element list and the current base are redrawn from the updated counts and
                // flags, so the slots and start button match the new inventory.
                SetupScrollView(m_EvolveElements, m_Elements);
                OnBaseEquipmentSelected(selectedBaseModel);
            });
            // isStarting is cleared as soon as the evolve callback runs, while the result dialog
            // is still opening. It is not cleared when a material is missing,
            // so in that case the start button stays locked until Initialize runs again.
            isStarting = false;
        });
    }

    private void GoShinkaResult()
    {
        var nextMenu =
            GUIManager.GetMenu<Menu_GouseiMain>();
        Singleton<GUIBgManager>.I.TransitionWhiteOut(this, nextMenu, () =>
        {
            GUIManager.CloseFooter();
            nextMenu.HideUI();

            isStarting = false;
            Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Evolve_DL);

            if (Singleton<UITutorialManager>.I.Current != null)  // チュートリアル用
            {
                Singleton<UITutorialManager>.I.Next();
            }
        }, 
        () =>
        {
            nextMenu.DispEvolveResult();
        }, 
        GUIBgManager.GachaScene);
    }
    #endregion

    #region UI Action
    /// <summary>
    /// Toggles the advice window. When opening, materials are checked before coins, so only the
    /// first shortage is explained. If nothing is short, the window stays hidden.
    /// </summary>
    void OnButtonTouchToAdvicePressed()
    {
        if (uIAdviceCharacterWindow.IsShow == false)
        {
            if (!CheckHasEnoughItems(selectedBaseModel))
            {
                uIAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.MSG_COMPO_NOT_ENOUGH_EVOLVE_ITEM)
                    + "\n" + GameString.GetString(Message.Common_msg.MSG_COMPO_GO_QUEST), false);
                uIAdviceCharacterWindow.Show();
            }
            else if (selectedBaseModel.evolvePrice > m_MyModel.money)
            {
                uIAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.MSG_COMPO_EVOLVE_COIN_SHORT), false);
                uIAdviceCharacterWindow.Show();
            }
        }
        else
        {
            uIAdviceCharacterWindow.Hide();
        }
    }
    #endregion

    #region Select Shinka Helper
    /// <summary>
    /// Taps that end a scroll are ignored so a drag is not taken as a choice. The category filter
    /// is then rebuilt from the evolve list by category id before the element list is filled.
    /// </summary>
    void OnPressCategory(EX2D_Button btn)
    {
        if (categoryScrollView.ScrollView.IsScrolling())
        {
            return;
        }

        if (Singleton<UITutorialManager>.I.Current != null
            && Singleton<UITutorialManager>.I.IsMatchMenu(GetType()))
        {
            Singleton<UITutorialManager>.I.Next();
            Singleton<UITutorialManager>.I.OpenTutObjects(this);
        }

        var listItem = btn.GetComponent<ListItemElementCategory>();
        int select_id = listItem.CacheModel.id;
        selectedListInCategory = new List<ElementModel>();
        m_EvolveElements.elements.ForEach(e =>
        {
            if (e.element.categoryId == select_id)
            {
                selectedListInCategory.Add(e.element);
            }
        });

        // The element list is made active before SetupScrollView so its resize and clipper update
        // run on a visible object. The category list is hidden afterwards.
        _elementScrollViewLocator.gameObject.SetActive(true);

        SetupScrollView(m_EvolveElements, m_Elements);

        _categoryScrollViewLocator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the element list from the evolve entries. Entries without materials are skipped. When
    /// a category filter exists, only elements whose category matches an element in that filter are
    /// kept, and an empty filter keeps none. The dictionaries use Dictionary.Add, so the same
    /// ElementModel object appearing twice would throw.
    /// </summary>
    void SetupScrollView(EvolveElementModels elementModels, ElementModels ownElements)
    {
        var displayModels = new List<ElementModel>();
        var evolveDict = new Dictionary<ElementModel, int>();
        var availableDict = new Dictionary<ElementModel, bool>();
        var ownDict = new Dictionary<ElementModel, int>();

        var selectedModels = selectedListInCategory;

        foreach (var m in elementModels.elements)
        {
            var element = m.element;

            if (element.evolves == null || element.evolves.Count <= 0) 
                continue;

            if (selectedModels != null)
            {
                var consoMaterial = selectedModels.Find(sei => sei.categoryId == element.categoryId);
                if (consoMaterial == null){
                    continue;
                }
            }

            displayModels.Add(element);
            evolveDict.Add(element, m.isEvolve);
            // The available flag is true for every entry whose isEvolve is not 1.
            availableDict.Add(element, m.isEvolve != 1);

            var ownedModel = ownElements.elements.Find(em => em.id == element.id);
            ownDict.Add(element, ownedModel == null ? 0 : ownedModel.count);
        }

        elementScrollView.SetElements(displayModels, ownElements, evolveDict, availableDict, ownDict, this);

        // Removing before adding keeps exactly one subscription, however often the list is
        // rebuilt.
        elementScrollView.BaseSelected -= OnBaseEquipmentSelected;
        elementScrollView.BaseSelected += OnBaseEquipmentSelected;

        elementScrollView.ResizeViews();

        elementScrollView.UpdateClipper();
    }

    /// <summary>
    /// Only categories that ElementHelper finds among the evolve entries are listed. onComplete
    /// runs once the category list has loaded its items.
    /// </summary>
    void SetupCategoryScrollView(ElementCategoryModels categoryModels, System.Action onComplete)
    {

        var availableCategories =
            ElementHelper.ExtractAvailableCategories(categoryModels.categorys, m_EvolveElements.elements);
        var models = new ElementCategoryModels(availableCategories);

        categoryScrollView.LoadItem(models, this, OnPressCategory, onComplete);

        categoryScrollView.ResizeViews();
        categoryScrollView.UpdateClipper();
    }

    /// <summary>
    /// Each material counts toward progress only up to its requirement, so surplus does not inflate
    /// the ratio. For example, needing 3 of A and 2 of B while owning 5 A and no B gives min(5,3)=3
    /// collected out of 5 needed, which is 0.6. A base with no materials logs an error and returns
    /// 0.
    /// </summary>
    float CalculateProgression(ElementModel targetModel, ElementModels elementModels)
    {
        int totalNecessaryCount = 0;
        int totalCollectedCount = 0;
        foreach (var necessaryItem in targetModel.evolves)
        {
            totalNecessaryCount += necessaryItem.evolveCount;
            var collectedItem = elementModels.elements.Find(e => e.id == necessaryItem.id);
            if (collectedItem == null) continue;
            totalCollectedCount += Mathf.Min(collectedItem.count, necessaryItem.evolveCount);
        }
        if (totalNecessaryCount == 0) // ここでこの状態になることは仕様上ありえない
        {
            Debug.LogError("totalNecessaryCount is zero. " + targetModel.name + " might not be able to evolve.");
            return 0f;
        }

        return Mathf.Clamp01((float)totalCollectedCount / (float)totalNecessaryCount);
    }

    /// <summary>
    /// Returns false at the first material owned in a smaller count than needed, and returns true
    /// when the base has no materials.
    /// </summary>
    bool CheckHasEnoughItems(ElementModel model)
    {
        foreach (var evolveModel in model.evolves)
        {
            var elementModel = m_Elements.elements.Find(e => e.id == evolveModel.id);
            int hasCount = elementModel != null ? elementModel.count : 0;
            // This compares against evolveCount, as CalculateProgression and the material
            // slots do. A material the player does not own counts as 0.
            if (hasCount < evolveModel.evolveCount)
            {
                return false;
            }
        }
        return true;
    }

    void BaseSelectionWindowTween(string key)
    {
        if (CacheTargetWindowTweener != null)
        {
            CacheTargetWindowTweener.PlayTween(key);
        }
    }

    /// <summary>
    /// Opens the detail dialog for a tapped material slot. Only the first skill is shown, and only
    /// when the element has any.
    /// </summary>
    void OnPressShinkaItem(EX2D_Button btn)
    {
        var listItem = btn.GetComponent<ListItemEquipment>();
        elementDataDialog.SetElementData(listItem.element);
        if (listItem.element.skills != null && listItem.element.skills.Count > 0)
        {
            elementDataDialog.SetSkillData(listItem.element.skills[0]);
        }
        elementDataDialog.gameObject.SetActive(true);
        TweenElementDialog(true,
            () =>
            {
            });
    }

    /// <summary>
    /// Scales the dialog between (0,0,1) and (1,1,1) in 0.3 seconds with easeInOutQuart. Keeping z
    /// at 1 leaves the dialog flat but invisible when closed. The starting scale is set first, so a
    /// new tween always begins from the fully open or fully closed size.
    /// </summary>
    void TweenElementDialog(bool open, System.Action onComplete)
    {
        var startScale = open ? Vector3.forward : Vector3.one;
        var endScale = open ? Vector3.one : Vector3.forward;
        elementDataDialog.transform.localScale = startScale;
        iTween.ScaleTo(elementDataDialog.gameObject, iTween.Hash(
            "scale", endScale,
            "islocal", true,
            "easetype", iTween.EaseType.easeInOutQuart,
            "time", 0.3f,
            "oncomplete", (System.Action)(() =>
                    {
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    })
                ));
    }
    #endregion

    /// <summary>
    /// Posts the base id with a per-API token and shows the connecting indicator until the server
    /// answers. On SUCCESS, the token is cleared and the element cache is emptied and fetched
    /// again, so counts reflect consumed materials before the user, element, equipment and
    /// evolve-list data are replaced. The callback receives the evolved element, or the base when
    /// the server sent none.
    /// </summary>
    public void RequestEvolve(ElementModel baseModel, Dictionary<ElementModel,int> selectedItems, System.Action<ElementModel> onRequestCompleted)
    {
        var target_api = "/element/evolve";

        m_ConnectCount++;
        Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
        var postDatas = new Dictionary<string, string>();
        postDatas.Add("token", Singleton<LoginManager>.I.GenerateCachedToken(target_api));
        postDatas.Add("id", baseModel.id.ToString());
        Singleton<HTTPRequest2>.I.RequestAPI<ElementEvolveResultModel>(target_api, postDatas,
            evolveModel =>
            {
                Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);

                var errorCode = evolveModel.GetErrorCode();
                switch (errorCode)
                {
                    case ErrorCode.SUCCESS:
                        Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.RewardGet);
                        Singleton<LoginManager>.I.ClearCachedToken(target_api);

                        Singleton<LocalCacheManager>.I.Elements.Clear();
                        Singleton<LocalCacheManager>.I.Elements.Get(elementModels =>
                        {
                            m_LoadSuccessCount++;

                            m_MyModel = evolveModel.my;
                            Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(evolveModel.my));

                            Singleton<LocalCacheManager>.I.Elements.Update(elementModels);
                            m_Elements = elementModels;
                            if (evolveModel.equipments != null)
                                Singleton<LocalCacheManager>.I.Equipments.Update(evolveModel.equipments);

                            if (evolveModel.elements != null)
                                m_EvolveElements.elements = evolveModel.elements;

                            if (evolveModel.achievement != null)
                            {
                                NetworkNative.unlockAchievement(evolveModel.achievement);
                            }

                            if (onRequestCompleted != null)
                            {
                                onRequestCompleted(evolveModel.evolved == null? baseModel : evolveModel.evolved);
                            }
                        });
                        break;
                    default:
                        // Any error unlocks the start button before the error dialog is shown. An
                        // unknown error sends the player back to the title.
                        isStarting = false;
                        Dialog.ErrorDialog(evolveModel, code =>
                            {
                                if (code == ErrorCode.ERR_UNKNOWN)
                                {
                                    ReturnTitle(null);
                                }
                            });
                        break;
                }
            });
    }
}
