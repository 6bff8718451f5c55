/*
 * Drives a menu where the player picks one piece of equipment as a base and sends it to the server
 * to be broken down into items. LoadAPIData fetches the player, character, equipment and item
 * lists in a nested chain of requests. OnLoadedData then builds the base selection window and the
 * equipment scroll view from those results. Picking an equipment fills the info pane and lays out
 * the base's items in SelectedArea. StartEvolve asks for confirmation and posts the reduce
 * request. On success it merges those items into the cached item list and drops physics-driven
 * copies into the scene.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Message;

public class Menu_Disintegration : EX2D_GUIController {
  /// <summary>
  /// Name given to the base equipment icon that SetupItemIcon creates in Awake and OnLoadedData.
  /// </summary>
  private const string BASE_ITEM_NAME = "ListItemBase";
  private const int MAX_SELECTABLE_KIND_NUM = 5;

  /// <summary>
  /// Group of labels and one equipment icon shown for the chosen base; being serializable lets its
  /// fields be set in the inspector as part of the menu. Each setter checks its label for null, so
  /// a pane with an unset label just skips it.
  /// </summary>
  [System.Serializable]
  public class EquipmentInfoPane {
    [SerializeField]
    private TextMesh textLevel;

    [SerializeField]
    private TextMesh textCost;

    [SerializeField]
    private TextMesh textParameterCaption;

    [SerializeField]
    private TextMesh textParameter;

    [SerializeField]
    private TextMesh textSkillLevel;

    /// <summary>
    /// Parent under which SetupItemIcon places a new icon when listItemEquipment is not yet set.
    /// </summary>
    [SerializeField]
    private Transform listItemLocator;

    [SerializeField]
    private ListItemEquipment listItemEquipment;

    public ListItemEquipment ListItem { get { return listItemEquipment; } }

    public TextMesh GetLevelLabel() {
      return textLevel;
    }

    public void SetLevel(string level) {
      if (textLevel != null) {
        textLevel.text = level;
      }
    }

    public void SetCost(string cost) {
      if (textCost != null) {
        textCost.text = cost;
      }
    }

    public void SetParameterCaption(string parameterCaption) {
      if (textParameterCaption != null) {
        textParameterCaption.text = parameterCaption;
      }
    }

    public void SetParameter(string parameter) {
      if (textParameter != null) {
        textParameter.text = parameter;
      }
    }

    public void SetSkillLevel(string skillLevel) {
      if (textSkillLevel != null) {
        textSkillLevel.text = skillLevel;
      }
    }

    public void SetItemIconCaption(string caption) {
    }

    public void SetItemIconScale(Vector3 localScale) {
      if (listItemEquipment != null) {
        listItemEquipment.transform.localScale = localScale;
      }
    }

    /// <summary>
    /// Passing null resets the icon and labels to an empty placeholder; any other model fills them
    /// from its values. Returns at once when no icon exists, so SetupItemIcon must have run for
    /// anything to show.
    /// </summary>
    public void SetEquipmentItemInfo(EquipmentModel equipmentModel) {
      if (listItemEquipment == null) {
        return;
      }
      
      if (equipmentModel == null) {
        // 表示の初期化
        listItemEquipment.DeactivateAllCaption();
        listItemEquipment.Reset();
        listItemEquipment.LoadingAnimation.SetActive(false);
        listItemEquipment.texture.gameObject.SetActive(false);

        listItemEquipment.equipment = null;
        // The icon's equipment is replaced by a fresh empty model rather than left null.
        listItemEquipment.equipment = new EquipmentModel();
        SetLevel(string.Empty);
        SetParameter(string.Empty);
        SetCost(string.Empty);
        exSprite sprite = null;
        sprite = listItemEquipment.GetComponent<exSprite>();
        if (sprite != null) {
          // Switches the icon and its background to placeholder sprites looked up by name in their
          // current atlases.
          sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("thumb_common_010"), false);
        }
        sprite = listItemEquipment.Background.GetComponent<exSprite>();
        if (sprite != null) {
          sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("thumb_bg_c_010"), false);
        }
      } else {
        listItemEquipment.SetEquipmentData(null, equipmentModel, null, false, true);
        listItemEquipment.SetNoText();
        listItemEquipment.ButtonEnable(false);
        listItemEquipment.Mask.SetActive(false);
        // Level is shown as current over maximum, e.g. level 3 of 10 becomes "3/10".
        SetLevel(equipmentModel.level.ToString() + "/" + equipmentModel.maxLevel.ToString());
        SetCost(equipmentModel.cost.ToString());
        SetSkillLevel(equipmentModel.skillLevel.ToString());
        // A value above -1 marks the stat that applies: attack wins when both are set, and when
        // both are -1 the caption and parameter keep whatever text they had before.
        if (equipmentModel.atk > -1) {
          SetParameterCaption(GameString.GetString(Common_msg.GOUSEI_ATTACK));
          SetParameter(equipmentModel.atk.ToString());
        } else if (equipmentModel.def > -1) {
          SetParameterCaption(GameString.GetString(Common_msg.GOUSEI_DEFENCE));
          SetParameter(equipmentModel.def.ToString());
        }
        SetItemIconCaption("Lv " + equipmentModel.level.ToString());
      }
    }

    /// <summary>
    /// Creates the icon only once; when one already exists, the prefab, controller and name are
    /// ignored. The new instance sits at the locator's origin at unit scale, and its button reports
    /// to the controller's game object.
    /// </summary>
    public void SetupItemIcon(GameObject ListItemPrefab, EX2D_GUIController controller, string itemName = "") {
      if (listItemEquipment != null) {
        return;
      }

      GameObject go = null;
      go = GameObject.Instantiate(ListItemPrefab) as GameObject;
      go.transform.parent = listItemLocator;
      go.transform.localPosition = Vector3.zero;
      go.transform.localScale = Vector3.one;
      if (!string.IsNullOrEmpty(itemName)) {
        go.transform.name = itemName;
      }
      listItemEquipment = go.GetComponent<ListItemEquipment>();
      var btn = go.GetComponent<EX2D_Button>();
      btn.CallBackClass = controller.gameObject;
    }
  }

  [SerializeField]
  private EX2D_ScrollView_Helper m_ScrollViewHelper;

  // ベース装備選択UI
  [SerializeField]
  private PrefabLocator baseEquipmentSelectionWindowLocator;

  // 合成素材選択UIに追加したアイテムの設置場所
  [SerializeField]
  private PrefabLocator itemsSelectionScaleLocator;
  
  // Compo素材のアイテムがドラッグされた時のビューの表示文言
  [SerializeField]
  private GameObject groupCompo;

  // 下にある、 Okボタンのオブジェクト
  [SerializeField]
  private GameObject buttonOk;

  [SerializeField]
  private exSprite plusSprite;

  [SerializeField]
  private Transform perspectiveCameraLocator;

  [SerializeField]
  private EquipmentInfoPane m_BaseCompoEquipmentInfoPane;

  [SerializeField]
  private GameObject m_GroupListView;
  public TextMesh TextNextExpCaption;
  public TextMesh TextNextExp;
  public TextMesh TextCompo;
  public GaugeController GaugeExp;
  public TextMesh TextMoney;
  public TextMesh TextCompoDescription;
  public GameObject ListItemPrefab;
  public GameObject MinusButtonPrefab;
  private GOUSEI_MODE Mode;
  private GOUSEI_ITEM ItemMode;
  public Transform SelectedArea;
  /// <summary>
  /// Item icons shown in SelectedArea, one per distinct item id, in slot order; each icon's
  /// position is derived from its index in this list.
  /// </summary>
  public List<GameObject> SelectedListItems = new List<GameObject>();
  /// <summary>
  /// Looked up by item id in RemoveSelectedListItem and destroyed and cleared together with
  /// SelectedListItems.
  /// </summary>
  public List<GameObject> ListItems = new List<GameObject>();
  public List<GameObject> EvolveListItems = new List<GameObject>();

  /// <summary>
  /// Resolved through the locator on every access, so each use asks _scrollViewLocator again.
  /// </summary>
  private Equip_ScrollView m_ScrollViewInstance {
    get {
      return _scrollViewLocator.GetInstance<Equip_ScrollView>();
    }
  }

  // プレート用のプレハブ
  [SerializeField]
  private GameObject m_PlatePrefab;
  // プレートのオブジェクト
  private GameObject m_PlateObject;
  // プレートを置く位置
  [SerializeField]
  private Transform m_PlateLocator;

  /// <summary>
  /// Null means no base is chosen; RefreshCompoUI, GetTotalAddExp and StartEvolve each check for
  /// that case, and it goes back to null after a successful reduce and in Reset.
  /// </summary>
  private EquipmentModel m_BaseEquipment;
  public EquipmentModel BaseEquipment {
    get {
      return m_BaseEquipment;
    }

    set {
      m_BaseEquipment = value;
    }
  }

  // 選択しているベース装備のゲームオブジェクト
  private GameObject m_SelectEquipItem;

  private EquipmentsModel m_EquipmentsModel;
  private ItemModels m_ItemModels;
  private CharaModels m_CharaModels;
  private MyModel m_MyModel;
  private CompoModel m_CompoModel;

  public ItemModels ItemModels {
    get {
      return m_ItemModels;
    }
  }

  // 素材アイテムのプレハブ
  [SerializeField]
  private PrefabLocator _scrollViewLocator;
  [SerializeField]
  private ItemMaterial DisintItemPrefab;
  [SerializeField]
  private Transform ModelsLocator;
  [SerializeField]
  private Transform ItemFallLocatorL;
  [SerializeField]
  private Transform ItemFallLocatorR;
  /// <summary>
  /// Falling item objects spawned by the last successful reduce; StartEvolve destroys them before
  /// each new attempt.
  /// </summary>
  private List<ItemMaterial> m_DisintItemList = new List<ItemMaterial>();

  /// <summary>
  /// Ids of the weapon, head and body worn by every character from /chara/list; an equipment whose
  /// id appears here can't be chosen as the base. Duplicates do no harm since the list is only
  /// searched.
  /// </summary>
  private List<int> m_EquipedIdList = new List<int>();

  private enum State {
    Menu,
    Gousei,
    GouseiUpdate,
    Sinka,
    Idle,
    Max,
  }

  /// <summary>
  /// Prepares the blank base icon, creates the plate once under its locator on the GUI model layer,
  /// and hides the scroll view until the base icon is pressed.
  /// </summary>
  private void Awake() {
    m_BaseCompoEquipmentInfoPane.SetupItemIcon(ListItemPrefab, this, BASE_ITEM_NAME);
    m_BaseCompoEquipmentInfoPane.SetEquipmentItemInfo(null);

    if (m_PlateObject == null && m_PlatePrefab != null) {
      GameObject go = GameObject.Instantiate(m_PlatePrefab) as GameObject;
      go.SetLayer(LayerMaskDef.GUIModel);
      go.transform.parent = m_PlateLocator;
      go.transform.ClearLocal();
      m_PlateObject = go;
    }

    m_ScrollViewInstance.gameObject.SetActive(false);
  }

  private void AddItemToScale(ItemModel selectedItem) {
    GouseiItemSelectionScale gis = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
    gis.AddItem(selectedItem);
  }

  /// <summary>
  /// The four requests run one inside another's callback, so each starts only after the previous
  /// one succeeded, and an error at any step stops the chain. m_LoadSuccessCount is incremented
  /// only at the end of the innermost callback, after all four models are stored; OnLoadedData
  /// reads every one of them.
  /// </summary>
  protected override void LoadAPIData() {
    var baseEquipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<SingleEquipmentSelectionWindow>();
    baseEquipmentSelectionWindowLocator.GetComponent<ToggleTransformTweener>().Init();
    baseEquipmentSelectionWindow.Init();
    var gis = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
    gis.Init();

    plusSprite.gameObject.SetActive(false);
    groupCompo.SetActive(false);
    buttonOk.SetActive(false);
    
    GUIManager.GetMenu<Menu_Title>().SetPositionUpper();
    GUIManager.GetMenu<Menu_Face>().Close();
    GUIManager.OpenFooter(
      this,
      OnEscape,
      () => {
        ShowHome(OnReturnHome, false);
      }
    );

    m_GroupListView.SetActive(false);

    // Incremented once for the whole chain of requests started below.
    m_ConnectCount++;

    Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>(
      "/user/my",
      (mymodel) => {
        // A failed step hands off to the shared helper and leaves the later requests unsent.
        if (ReturnTitleWhenErrorOccured<UserMyModel>(mymodel, null)) {
          return;
        }
        m_MyModel = mymodel.my;
        Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>(
          "/chara/list",
          (chara_model) => {
            // Unlike the other steps, a character list error shows an error dialog, returns to the
            // title only for ERR_UNKNOWN, and counts as a failed load.
            if (chara_model.IsError()) {
              Dialog.ErrorDialog(
                chara_model,
                (errorCode) => {
                  switch (errorCode) {
                    case ErrorCode.ERR_UNKNOWN:
                      { ReturnTitle(); break; }
                  }
                }
              );
              m_LoadFailedCount++;
              return;
            }

            m_CharaModels = chara_model;

            // Rebuilt from scratch on every load so ids of equipment no longer worn do not linger.
            m_EquipedIdList.Clear();
            foreach (var chara in m_CharaModels.charas) {
              m_EquipedIdList.Add(chara.weapon.id);
              m_EquipedIdList.Add(chara.head.id);
              m_EquipedIdList.Add(chara.body.id);
            }
            
            Singleton<HTTPRequest2>.I.RequestAPI<EquipmentsModel>(
              "/equipment/list",
              (equipments) => {
                if (ReturnTitleWhenErrorOccured<EquipmentsModel>(equipments, null)) {
                  return;
                }
                
                m_EquipmentsModel = equipments;

                Singleton<HTTPRequest2>.I.RequestAPI<ItemModels>(
                  "/item/list",
                  (items) => {
                    if (ReturnTitleWhenErrorOccured<ItemModels>(items, null)) {
                      return;
                    }
                    
                    m_ItemModels = items;
                    
                    m_LoadSuccessCount++;
                  }
                );
              }
            );
          }
        );
      }
    );
    base.LoadAPIData();
    // This menu draws with its own perspective camera in place of the shared GUI one; CloseUI and
    // OnClosed swap them back.
    this.perspectiveCameraLocator.camera.enabled = true;
    GUIManager.I.GUIPerspectiveCamera.enabled = false;
  }
  /// <summary>
  /// Resets the screen to the no-base state. The base selection window is shown with its attraction
  /// animation, the info pane is emptied, and the scroll view is hidden but loaded with the
  /// equipment list and its sort and filter choices.
  /// </summary>
  protected override void OnLoadedData() {
    baseEquipmentSelectionWindowLocator.gameObject.SetActive(true);
    var baseEquipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<SingleEquipmentSelectionWindow>();
    baseEquipmentSelectionWindow.SetOnIconTappedDelegate(this, OnBaseEquipmentIconPressed);
    baseEquipmentSelectionWindow.SetDescription(GameString.GetString(Common_msg.TITLE_GOUSEI_BASE));
    baseEquipmentSelectionWindow.StartAttractionAnimation();

    TextMoney.text = m_MyModel.money.ToString();

    BaseEquipment = null;
    // The icon may not exist yet, and SetEquipmentItemInfo does nothing without it.
    if (m_BaseCompoEquipmentInfoPane.ListItem == null) {
      m_BaseCompoEquipmentInfoPane.SetupItemIcon(ListItemPrefab, this, BASE_ITEM_NAME);
    }
    m_BaseCompoEquipmentInfoPane.SetEquipmentItemInfo(BaseEquipment);
    m_BaseCompoEquipmentInfoPane.ListItem.ButtonEnable(true);

    CreateItemScrollView();

    ShowUI();
    RefreshCompoUI();

    m_ScrollViewInstance.gameObject.SetActive(false);
    if (m_ScrollViewInstance != null) {
      m_ScrollViewInstance.ResetSorter();
      m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.ATK);
      m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.DEF);
      m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.HP);
      m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.LEVEL);
      m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.RARITY);
      m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.GENDER);
      m_ScrollViewInstance.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.ALL);
      m_ScrollViewInstance.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.WEAPON);
      m_ScrollViewInstance.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.BODY);
      m_ScrollViewInstance.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.HEAD);
      // Lists every equipment with all filters open; the inline lambda only logs, while
      // OnBaseEquipmentSelected handles a chosen entry.
      m_ScrollViewInstance.LoadEquip(
        m_EquipmentsModel.equipments,
        m_CharaModels,
        this,
        (e, b) => { Debug.Log("Selected"); },
        OnBaseEquipmentSelected,
        EQUIPMENT_FILTER_TYPE.ALL,
        GENDER_FILTER_TYPE.ALL);
    }

    base.OnLoadedData();
  }
  
  private void CreateItemScrollView() {
  }

  protected override void OnPreClose() {
    CloseUI();
    GUIManager.CloseFooter();
    GUIManager.GetMenu<Menu_Title>().SetPositionLower();
  }

  /// <summary>
  /// Opens the equipment scroll view when the base icon is tapped; a tap while it is already active
  /// does nothing. Also stops the window's attraction animation and hides the plus sprite.
  /// </summary>
  private void OnBaseEquipmentIconPressed() {
    if (m_ScrollViewInstance.gameObject.activeSelf) {
      return;
    }
    m_ScrollViewInstance.gameObject.SetActive(true);
    m_ScrollViewInstance.enabled = true;
    m_ScrollViewInstance.Open(this);
    m_ScrollViewInstance.ResizeViews();
    var baseEquipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<SingleEquipmentSelectionWindow>();
    baseEquipmentSelectionWindow.StopAttractionAnimation();
    plusSprite.gameObject.SetActive(false);
  }
  
  // ベース装備選択時のコールバック
  private void OnBaseEquipmentSelected(EX2D_Button btn) {
    // Any equipment worn by a character is refused with an OK dialog, and the screen is left
    // unchanged.
    EquipmentModel selected = btn.GetComponent<ListItemEquipment>().equipment;
    foreach (var equip in m_EquipedIdList) {
      if (equip == selected.id) {
        Dialog.Open(
          "ScaleIn",
          "In Equiped",
          EX2D_DialogType.OK
        );
        return;
      }
    }
    // Otherwise the list closes, the item area, drag caption and OK button appear, and the base
    // window gives way to the info pane.
    CloseListView();
    SetActiveItemList(true);
    groupCompo.SetActive(true);
    buttonOk.SetActive(true);
    
    // ベース装備選択ウィンドウを非表示にする
    baseEquipmentSelectionWindowLocator.gameObject.SetActive(false);
    
    // 選択された装備を保持しておく
    m_SelectEquipItem = btn.gameObject;
    
    // ベース選択の表示用ウィンドウに描画
    BaseEquipment = selected;
    m_BaseCompoEquipmentInfoPane.SetEquipmentItemInfo(BaseEquipment);
    m_BaseCompoEquipmentInfoPane.ListItem.ButtonEnable(true);
    
    RefreshCompoUI();
    // CompoRecommend clears the area and re-adds the base's items; the scale is then reset with
    // Init.
    CompoRecommend();
    var gis = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
    gis.Init();
  }
  
  /// <summary>
  /// Destroys every icon in the three lists and clears them, then gives drawing back to the shared
  /// GUI camera.
  /// </summary>
  private void CloseUI() {
    foreach (var i in SelectedListItems) {
      Destroy(i);
    }
    foreach (var i in ListItems) {
      Destroy(i);
    }
    foreach (var i in EvolveListItems) {
      Destroy(i);
    }
    EvolveListItems.Clear();
    ListItems.Clear();
    SelectedListItems.Clear();

    this.perspectiveCameraLocator.camera.enabled = false;
    GUIManager.I.GUIPerspectiveCamera.enabled = true;
  }

  /// <summary>
  /// Returns to the no-base state and closes the footer; the pane check allows a call on a menu
  /// whose pane is unset.
  /// </summary>
  public void Reset() {
    BaseEquipment = null;
    if (m_BaseCompoEquipmentInfoPane != null) {
      m_BaseCompoEquipmentInfoPane.SetEquipmentItemInfo(null);
    }
    GUIManager.CloseFooter();
  }

  // 素材の推奨機能
  public void CompoRecommend() {
    // Shows the base equipment's own items, so the selection mirrors BaseEquipment.items;
    // BaseEquipment must be set before this is called.
    RemoveAllSelectedListItem();
    List<ItemModel> lews = null;
    lews = BaseEquipment.items;
    foreach (ItemModel ld in lews) {
      AddListItem(ld);
    }
  }

  /// <summary>
  /// Items with a count of zero or less are skipped. Each call makes a fresh icon. Only an id not
  /// yet in SelectedListItems takes a new slot and joins the list. A repeated id is placed over the
  /// slot of its first match.
  /// </summary>
  public void AddListItem(ItemModel itemModel) {
    if (itemModel.count <= 0) {
      return;
    }

    bool is_new_item = SelectedListItems.Where(c => c.GetComponent<ListItemEquipment>().item.id == itemModel.id).Count() == 0;

    GameObject go = GameObject.Instantiate(ListItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
    ListItemEquipment li = go.GetComponent<ListItemEquipment>();
    li.name = "SelectedListItem";
    li.SetItemData(itemModel, true);
    li.SetNoText();
    li.SetCountText();
    // 消す。enableで制御する方針に
    GameObject.Destroy(li.GetComponent<EX2D_Button>());
    li.transform.localScale = Vector3.one * 0.8f;
    li.transform.parent = SelectedArea;
    li.gameObject.SetLayer(LayerMaskDef.GUIOverClip);
    // ハイライトは無効とする
    li.SetSynergy(false);

    Vector3 position;
    if (is_new_item) {
      // Slots are 80 units apart starting at -160: slot 0 at -160, slot 2 at 0, slot 4 at 160. The
      // count is read before the Add, so the new item takes the next free slot.
      position = new Vector3((SelectedListItems.Count * 80) - 160, 0, -1);
      SelectedListItems.Add(li.gameObject);
      li.gameObject.SetActive(true);
    } else {
      int index = 0;
      for (int i = 0; i < SelectedListItems.Count; ++i) {
        if (SelectedListItems[i].GetComponent<ListItemEquipment>().item.id == itemModel.id) {
          index = i;
          break;
        }
      }
      position = new Vector3((index * 80) - 160, 0, -1);
    }
    li.gameObject.SetLayer(LayerMaskDef.GUIOverClip);
    li.transform.localPosition = position;

    RefreshCompoUI();
  }

  /// <summary>
  /// Sums experience, or skill experience when isSkill is true, over all selected items. An item of
  /// the base's material gets its value times sameMaterialCompoBonus. The product is cut to an int
  /// before being multiplied by the count, e.g. 25 experience with bonus 1.5 and count 3 gives 37 *
  /// 3 = 111.
  /// </summary>
  private int GetTotalAddExp(bool isSkill = false) {
    int Material = -1;
    float bonus = 1.0f;
    // With no base, Material stays -1 and bonus stays 1.0, so every item counts at its plain
    // value.
    if (BaseEquipment != null) {
      Material = BaseEquipment.material;
      bonus = BaseEquipment.sameMaterialCompoBonus;
    }
    int ret = 0;
    foreach (var obj in SelectedListItems) {
      var li = obj.GetComponent<ListItemEquipment>();
      float materialBonus = 1.0f;
      if (Material == li.item.material) {
        materialBonus = bonus;
      }
      if (!isSkill) {
        ret += (int)(li.item.experience * materialBonus) * li.item.count;
      } else {
        ret += (int)(li.item.skillExperience * materialBonus) * li.item.count;
      }
    }

    return ret;
  }

  /// <summary>
  /// With no base or no player model, only hides the next-exp labels and shows the selection
  /// prompt. Otherwise it shows the summed price, e.g. count 2 at price 100 plus count 1 at 50
  /// gives 250. The level label blinks at max level, and the price blinks when money is below the
  /// base's evolvePrice, e.g. 500 against 800.
  /// </summary>
  private void RefreshCompoUI() {
    if (BaseEquipment == null || m_MyModel == null) {
      TextNextExpCaption.gameObject.SetActive(false);
      TextNextExp.gameObject.SetActive(false);
      TextCompoDescription.text = GameString.GetString(Common_msg.DISINT_MSG_SELECT);
      return;
    }
    // 画面を再描画
    // 選択された素材の合計金額を表示
    int cost = SelectedListItems.Sum(c => c.GetComponent<ListItemEquipment>().item.compoPrice * c.GetComponent<ListItemEquipment>().item.count);
    TextCompo.text = cost.ToString();
    bool isMaxLevel = BaseEquipment.maxLevel <= BaseEquipment.level;
    bool isNotReachExchangeLimit = m_MyModel.money >= BaseEquipment.evolvePrice;

    BlinkLabelIfNeeded(m_BaseCompoEquipmentInfoPane.GetLevelLabel(), Color.white, isMaxLevel);
    BlinkLabelIfNeeded(TextCompo, Color.black, !isNotReachExchangeLimit);

    int nextLevelExp = BaseEquipment.GetNecessaryExpForNextLevel();
    // Next-level labels are hidden at max level, though their text is still set.
    TextNextExpCaption.gameObject.SetActive(!isMaxLevel);
    TextNextExp.gameObject.SetActive(!isMaxLevel);
    TextNextExp.text = nextLevelExp.ToString();
    TextCompoDescription.text = string.Empty;
    BlinkLabelIfNeeded(TextCompoDescription, Color.white, isMaxLevel);
  }

  /// <summary>
  /// While blink is true, pulses the label's colour between baseColor and red in a looping linear
  /// tween; otherwise stops the tween and restores baseColor.
  /// </summary>
  private void BlinkLabelIfNeeded(TextMesh label, Color baseColor, bool blink) {
    if (blink) {
      // An iTween component on the label means a tween is already running, so it is left alone
      // instead of restarting.
      if (label.GetComponent<iTween>() != null) {
        return;
      }
      iTween.Stop(label.gameObject);
      iTween.ValueTo(
        label.gameObject,
        iTween.Hash(
          "from", baseColor,
          "to", Color.red,
          "easetype", iTween.EaseType.linear,
          "looptype", iTween.LoopType.pingPong,
          "onupdate", (Action<Color>)((c) => { label.color = c; })));
    }
    else {
      // 止めてから色を戻す
      iTween.Stop(label.gameObject);
      label.color = baseColor;
    }
  }


  /// <summary>
  /// The minus button is a child of the selected item icon, so the icon is taken from its parent.
  /// </summary>
  public void RemoveSelectedListItem(EX2D_Button minusButton) {
    ListItemEquipment li = minusButton.transform.parent.GetComponent<ListItemEquipment>();
    RemoveSelectedListItem(li);
  }

  /// <summary>
  /// Moves one unit back: the selected count drops by one and the ListItems entry with the same id
  /// gains one. At zero the icon and its tween are destroyed, and the rest close the gap. For
  /// example, removing slot 1 of three moves the last icon from 0 to -80.
  /// </summary>
  public void RemoveSelectedListItem(ListItemEquipment listItem) {
    listItem.AddItemCount(-1);
    ListItemEquipment selectedItem = ListItems.First(c => c.GetComponent<ListItemEquipment>().item.id == listItem.item.id).GetComponent<ListItemEquipment>();
    selectedItem.AddItemCount(1);
    if (listItem.item.count == 0) {
      GameObject.Destroy(listItem.GetComponent<iTween>());
      SelectedListItems.Remove(listItem.gameObject);
      GameObject.Destroy(listItem.gameObject);
      for (int i = 0; i < SelectedListItems.Count; i++) {
        SelectedListItems[i].transform.localPosition = new Vector3((i * 80) - 160, 0, -1);
      }
    }
    RefreshCompoUI();
  }

  /// <summary>
  /// Destroys and clears both the selected icons and ListItems, then refreshes the labels into
  /// their current state.
  /// </summary>
  public void RemoveAllSelectedListItem() {
    foreach (var i in SelectedListItems) {
      Destroy(i);
    }
    foreach (var i in ListItems) {
      Destroy(i);
    }
    ListItems.Clear();
    SelectedListItems.Clear();
    CreateItemScrollView();
    RefreshCompoUI();
  }

  /// <summary>
  /// Both act only when GetMenu returns the title menu.
  /// </summary>
  private void HideUI() {
    Menu_Title menu_title = GUIManager.GetMenu<Menu_Title>(false);
    if (menu_title != null) {
      menu_title.ClosePanel();
    }
  }

  private void ShowUI() {
    Menu_Title menu_title = GUIManager.GetMenu<Menu_Title>(false);
    if (menu_title != null) {
      menu_title.OpenPanel();
    }
  }

  protected override void OnUpdateSub() {
    base.OnUpdateSub();
  }

  // 分解の実行
  public void StartEvolve() {
    // Objects dropped by the previous reduce are removed first, so only the latest result stays on
    // screen.
    if (m_DisintItemList.Count > 0)
    {
      foreach (var item in m_DisintItemList)
      {
        if (item != null)
        {
          Destroy(item.gameObject);
        }
      }
      m_DisintItemList.Clear();
    }

    // Without a base, input is off while a prompt dialog is open and comes back when it closes.
    if (BaseEquipment == null) {
      ControllerEnabled = false;
      Dialog.Open(
        "ScaleIn",
        GameString.GetString(Common_msg.DISINT_MSG_SELECT),
        EX2D_DialogType.OK,
        (EX2D_DialogButtonType buttonType) => { ControllerEnabled = true; }
      );
      return;
    }

    // The id is copied here so the request and the later lookup use the equipment chosen when OK
    // was pressed, whatever BaseEquipment holds afterwards.
    int baseEquip_id = BaseEquipment.id;
    var post_param = new Dictionary<string, string>();
    post_param.Add("token", LoginManager.I.GenerateToken());
    post_param.Add("ids", baseEquip_id.ToString());

    // Input stays off from here until the player answers no or the server replies.
    ControllerEnabled = false;
    Dialog.Open(
      "ScaleIn",
      GameString.GetString(Common_msg.DISINT_MSG_START),
      EX2D_DialogType.YESNO,
      (button_type) => {
        if (button_type != EX2D_DialogButtonType.YES) {
          ControllerEnabled = true;
          return;
        }

        Singleton<HTTPRequest2>.I.RequestAPI<EquipmentReduceModel>(
          "/equipment/reduce",
          post_param,
          (result) => {
            // Input is restored as soon as any reply arrives, before the result is checked.
            ControllerEnabled = true;
            ErrorCode errorCode = result.GetErrorCode();
            // Every code other than ERR_OK falls into default and shows an error dialog; only
            // ERR_UNKNOWN then returns to the title.
            switch (errorCode) {
              default:
                {
                  Dialog.ErrorDialog(
                    result,
                    (error_code) => {
                      switch (error_code) {
                        case ErrorCode.ERR_UNKNOWN:
                          {
                            ReturnTitle();
                            break;
                          }
                      }
                    });
                  break;
                }
              // On success the equipment leaves the model, the scroll view and the local cache,
              // and each selected item is credited to m_ItemModels.
              case ErrorCode.ERR_OK:
                {
                  // 装備を削除
                  m_EquipmentsModel.equipments.Remove(
                    m_EquipmentsModel.equipments.
                    Where(c =>
                      c.id == baseEquip_id)
                    .FirstOrDefault()
                  );

                  // リストから削除
                  m_ScrollViewInstance.RemoveItem(m_SelectEquipItem);

                  // LocalCachedeをアップデート
                  Singleton<LocalCacheManager>.I.Equipments.Update(m_EquipmentsModel);

                  // 手に入ったアイテムのリスト
                  // 使用した素材のリストを更新する
                  foreach (var obj in SelectedListItems) {
                    // An id already in the player's list has its count raised by the selected
                    // count; a new id appends the selected item's model itself.
                    ItemModel itemData = obj.GetComponent<ListItemEquipment>().item;
                    ItemModel sil = m_ItemModels.items.Find(
                      (c) => {
                        return c.id == itemData.id;
                      });
                    if (sil != null) {
                      m_ItemModels.items.Find(
                        (c) => {
                          return c.id == itemData.id;
                        }).count += itemData.count;
                    } else {
                      m_ItemModels.items.Add(itemData);
                    }
                    
                    // 落ちるオブジェクトを生成
                    for (int i = 0; i < itemData.count; ++i)
                    {
                      // Each unit gets one scale entry and one falling object, so a count of 3
                      // drops three objects.
                      AddItemToScale(itemData);

                      var item = GameObject.Instantiate(DisintItemPrefab.gameObject) as GameObject;
                      if(item != null)
                      {
                        item.transform.parent = ModelsLocator;
                        // x is random between the left and right fall locators, and each further
                        // unit starts 10 units higher, e.g. the third at y + 20, so copies don't
                        // start on top of each other.
                        item.transform.localPosition = new Vector3(
                          UnityEngine.Random.Range(ItemFallLocatorL.localPosition.x, ItemFallLocatorR.localPosition.x),
                          ItemFallLocatorL.localPosition.y + (i * 10f),
                          ItemFallLocatorL.localPosition.z
                        );

                        item.transform.localScale = Vector3.one * 50f;

                        // A light Rigidbody pushed downward with a small random spin makes each
                        // object tumble as it falls.
                        item.AddComponent<Rigidbody>();
                        item.GetComponent<Rigidbody>().mass= 0.1f;
                        item.rigidbody.AddForce(Vector3.down * 100f, ForceMode.VelocityChange);
                        item.rigidbody.angularVelocity = new Vector3(UnityEngine.Random.value / 2, UnityEngine.Random.value / 2, UnityEngine.Random.value / 2);

                        var itemMaterial = item.GetComponent<ItemMaterial>();
                        itemMaterial.SetParam(itemData);
                        itemMaterial.RegistLayer(LayerMaskDef.GUIModel);
                        // Kept so the next StartEvolve can destroy it.
                        m_DisintItemList.Add(itemMaterial);
                      }
                    }
                  }
                  // The item cache is written once, after all selected items are merged.
                  Singleton<LocalCacheManager>.I.Items.Update(m_ItemModels);
                  // ベースに設定していたオブジェクトの削除
                  m_SelectEquipItem = null;

                  // 念の為初期化
                  BaseEquipment = null;
                  // The pane goes back to its placeholder since the reduced equipment no longer
                  // exists.
                  m_BaseCompoEquipmentInfoPane.SetEquipmentItemInfo(BaseEquipment);

                  // 素材選択リストの再描画
                  RefreshCompoUI();
                  // Clears the selected icons now that their items have been credited.
                  RemoveAllSelectedListItem();

                  break;
                }
            }
          });
      },
      null
    );
  }

  /// <summary>
  /// Both runs the base behaviour and then plays the named transition on this menu's object.
  /// </summary>
  protected override void PlayOpenAnimation(string animationName) {
    base.PlayOpenAnimation(animationName);
    EX2D_GUITransition.ExecAnimation(gameObject, animationName);
  }

  protected override void PlayCloseAnimation(string animationName) {
    base.PlayCloseAnimation(animationName);
    EX2D_GUITransition.ExecAnimation(gameObject, animationName);
  }

  /// <summary>
  /// Lets the tutorial manager show its objects for this menu before the base open handling.
  /// </summary>
  public override void OnOpened() {
    Singleton<UITutorialManager>.I.OpenTutObjects(this);

    base.OnOpened();
  }

  /// <summary>
  /// Gives drawing back to the shared GUI camera, the same swap CloseUI makes.
  /// </summary>
  public override void OnClosed() {
    this.perspectiveCameraLocator.camera.enabled = false;
    GUIManager.I.GUIPerspectiveCamera.enabled = true;
    base.OnClosed();
  }

  /// <summary>
  /// While the list view is open, escape only closes it. Otherwise it moves to the equipment menu
  /// on the "bg_party" background. The scroll view is closed and the selected items are cleared in
  /// the transition's first callback.
  /// </summary>
  public override void OnEscape() {
    if (m_GroupListView.activeInHierarchy) {
      CloseListView();
      return;
    }

    GUIBgManager.I.Transition(
      this,
      GUIManager.GetMenu<Menu_Equipment>(),
      () => {
        if (m_ScrollViewInstance != null) {
          m_ScrollViewInstance.Close(true);
        }
        RemoveAllSelectedListItem();
      },
      () => {
      },
      "bg_party"
    );
  }

  private void OnReturnHome() {

  }

  /// <summary>
  /// Forwards every drag to the scroll view's scroller before the base handling.
  /// </summary>
  protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) {
    m_ScrollViewInstance.scrollView.Scroll(inputPosition, deltaPosition);
    return base.OnTouchMoved(inputPosition, deltaPosition);
  }

  public override void OnButtonLongPressed(EX2D_Button iButton) {
    base.OnButtonLongPressed(iButton);
  }

  /// <summary>
  /// Closes the scroll view and hides the list group; used by escape, the cancel button and base
  /// selection.
  /// </summary>
  private void CloseListView() {
    m_ScrollViewInstance.Close(true);
    m_GroupListView.SetActive(false);
  }

  /// <summary>
  /// Finds the selected icons by the name AddListItem gives them and shows or hides them.
  /// </summary>
  private void SetActiveItemList(bool state) {
    foreach (Transform t in SelectedArea) {
      if(t.name.Equals("SelectedListItem")) {
        t.gameObject.SetActive(state);
      }
    }
  }

  /// <summary>
  /// While the tutorial targets this menu, presses on any button but the expected one are ignored,
  /// and the expected one advances the tutorial before it is handled below.
  /// </summary>
  public override void OnButtonPressed(EX2D_Button iButton) {

    if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType(), string.Empty)) {

      if (!Singleton<UITutorialManager>.I.IsMatchButton(iButton.name)) {
        return;
      }

      Singleton<UITutorialManager>.I.Next();
    }

    switch (iButton.name) {
      // OK runs the reduce flow; Cancel closes the list and shows the selected items again.
      case "ButtonOK": {
          StartEvolve();
          break;
        }
      case "ButtonCancel": {
          CloseListView();
          SetActiveItemList(true);
          break;
        }
    }
  }
}
