/*
 * Runs the quest menu: a rotating world map of dungeons, a town view with balloons per dungeon, a
 * quest list and a party confirm screen that starts a battle. LoadAPIData chains requests for
 * equipment, characters, dungeons, the tower event, friends, face parameters and world data, then
 * opens the map and restores the last dungeon from the static PreviousDungeonInfo or handles a
 * first-clear reward. Navigation lives in m_CurrentPage and m_CurrentMode: button handlers move
 * forward through the pages, BackButtonLogic walks back, and SetBgMask follows each switch. A
 * quest start runs OnPressButtonQuestStart, GetBattleData, optional stamina recovery,
 * RequestQuestBattle, GetParameterIndex, capture and the battle scene. ResetValues tears down
 * lists, map and textures when the menu closes or goes home.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class Menu_Quest : EX2D_GUIController
{
    /// <summary>
    /// Page values drive input routing in OnTouchMoved, the background mask in SetBgMask and the
    /// back button in BackButtonLogic; MOVING marks an animation or request in progress, during
    /// which the back button does nothing and special quest start is refused.
    /// </summary>
    public enum Page
    {
        TOP,					// TOP
        WORLDSELECT,			// ワールド選択
        DUNGEONSELECTMAP,		// ダンジョン選択
        SPECIAL_DUNGEONS,       // 特殊ダンジョン選択
        QUESTSELECT,			// クエスト選択
        CONFIRM,				// 確認
        BALLOON_SELECT,         // 風船選択
        MOVING,                 // 移動
    }

    /// <summary>
    /// NORMAL finds quests through m_NormalQuest by dungeon id and balloon index, SPECIAL through
    /// m_SpecialQuest by list position; SetBgMask shows the mask only for NORMAL and SPECIAL.
    /// </summary>
    public enum Mode
    {
        NORMAL,
        SPECIAL,
        MULTI
    }

    /// <summary>
    /// Quest backup
    /// </summary>
    public class CurrentDungeonInfo
    {
        /// <summary>
        /// In normal mode this is the dungeon's id; in special mode it is the position in
        /// m_SpecialQuest.dungeons, because OnPressButtonSpecialDungeon stores the button id that
        /// CreateSpecialDungeonScrollView set to the list index.
        /// </summary>
        public int dungeon_id;
        public string dungeon_name;
        public int quest_id;
        public string quest_name;
        /// <summary>
        /// Sent as partnerId with the battle request; both constructors leave it at 0.
        /// </summary>
        public int partner_id;
        /// <summary>
        /// Index into the dungeon's balloons list; special dungeons have no balloons, so
        /// OnPressButtonSpecialDungeon sets -1.
        /// </summary>
        public int balloon_id;
        /// <summary>
        /// Number of dungeons in the area when this was saved; LoadAPIData and OnLoadedData compare
        /// it with the current count to spot newly released dungeons and decide whether to restore
        /// the last dungeon and which routes to open.
        /// </summary>
        public int prev_dungeon_count;

        public CurrentDungeonInfo() { }

        /// <summary>
        /// prev_dungeon_count keeps its default of 0 here; OnPressButtonBalloon fills it when a
        /// balloon is chosen.
        /// </summary>
        public CurrentDungeonInfo(int _dungeon_id, string _dungeon_name, int _quest_id, string _quest_name, int _balloon_id)
        {
            dungeon_id = _dungeon_id;
            dungeon_name = _dungeon_name;
            quest_id = _quest_id;
            quest_name = _quest_name;
            balloon_id = _balloon_id;
            partner_id = 0;
        }
    }

    /// <summary>
    /// Root objects of the quest list, help list, confirm area, background, special button and
    /// special dungeon area; OnLoadedData hides the overlay roots and the page handlers switch them
    /// on and off as pages change.
    /// </summary>
    [HideInInspector]
    public UnityEngine.GameObject m_QuestSelect;						// クエストのセレクトエリア
    [HideInInspector]
    public UnityEngine.GameObject m_HelpSelect;							// ヘルプのセレクトエリア
    [HideInInspector]
    public UnityEngine.GameObject m_Confirm;							// 確認のセレクトエリア
    [HideInInspector]
    public UnityEngine.GameObject m_BackGround;							// 背景
    [HideInInspector]
    public UnityEngine.GameObject m_SpecialButton;                      // 特殊ボタン
    [HideInInspector]
    public UnityEngine.GameObject m_SpecialDungeon;                     // 特殊ダンジョン

    /// <summary>
    /// Event-tower entry button; shown only while an event is held and the QUEST tutorial flag is
    /// set, and popped in after its icon bundle loads.
    /// </summary>
    [SerializeField]
    private GameObject m_EventTowerButton;

    [SerializeField]
    private QuestCaption m_QuestTitle;								// クエストの難易度タイトル
    [SerializeField]
    private exSprite m_LabelSpriteClear;								// クリア表示
    [SerializeField]
    private QuestCaption m_SpecialQuestTitle; // 特殊ダンジョンのクエストタイトル

    public TextMesh m_QuestTitleText;								// クエストのダンジョン名
    /// <summary>
    /// Replaced in LoadAPIData by the scroll helper of the instantiated quest list dialog, which is
    /// then bound to this panel.
    /// </summary>
    public EX2D_ScrollView_Helper m_QuestScrollViewHelper;           // クエスト一覧のスクロールヘルパー
    public EX2D_ScrollView_Helper m_HelpScrollViewHelper;            // ヘルプ一覧のスクロールヘルパー
    public GameObject m_ListItemQuestPrefab;                         // リストクエストプレハブ
    public GameObject m_ListItemHelpPrefab;                          // リストヘルププレハブ
    public GameObject m_ListItemDungeonPrefab;                       // リストダンジョンプレハブ

    public GameObject m_ListItemDungeonMapPrefab;                    // リストダンジョンマッププレハブ

    /// <summary>
    /// Cells of the current lists; ResetValues and the page handlers destroy the GameObjects before
    /// clearing these lists.
    /// </summary>
    public List<GameObject> m_DungeonListItems = new List<GameObject>();
    public List<GameObject> m_QuestListItems = new List<GameObject>();
    public List<GameObject> m_HelpListItems = new List<GameObject>();

    /// <summary>クエストの現在位置</summary>
    [HideInInspector]
    public UserNormalQuestModel m_NormalQuest;

    /// <summary>特殊クエスト</summary>
    [HideInInspector]
    public UserSpecialQuestModel m_SpecialQuest;

    /// <summary>クエストフレンド</summary>
    [HideInInspector]
    public UserQuestFriendModel m_QuestFriend;

    /// <summary>エリア情報モデル</summary>
    [HideInInspector]
    public DungeonidsModel m_AreaModel;

    /// <summary>
    /// セレクトしているダンジョンといろいろ
    /// </summary>
    [HideInInspector]
    public NormalDungeonModel m_SelectDungeonModel;

    /// <summary>
    /// Page the player is on; handlers change it before animations run so OnTouchMoved and
    /// BackButtonLogic route input by the page being shown or entered.
    /// </summary>
    private Page m_CurrentPage;			// 現在いるページ
    private Mode m_CurrentMode;         // 現在のモード
    /// <summary>
    /// Page requested from outside before loading; see the TargetPage accessor.
    /// </summary>
    private Page m_TargetPage;
    /// <summary>
    /// Set while a /gold/use or /consumable/use request is in flight; both stamina methods log and
    /// refuse a second call until the response clears it.
    /// </summary>
    private bool m_StaminaReqLock;

    /// <summary>
    /// A QuestPartyConfirmSelectButton is instantiated under each of these the first time
    /// LoadAPIData runs; each button takes its locator's name, and that name is what
    /// OnPressButtonConfirmPlayerSelect parses into a slot number.
    /// </summary>
    [SerializeField]
    private UnityEngine.Transform[] m_ConfirmPlayers_Locator;
    private List<QuestPartyConfirmSelectButton> m_ConfirmPlayers = new List<QuestPartyConfirmSelectButton>();
    /// <summary>
    /// Three confirm-slot indexes in priority order: entry 0 is the first character, entry 1 the
    /// second, entry 2 the remaining one. RequestQuestBattle reorders the battle deck by this list
    /// and SetConfirmSelectionIcons draws it.
    /// </summary>
    private List<int> m_PartySelectedIndex = new List<int>() { 0, 1, 2 };

    [SerializeField]
    private QuestMapCharacter m_MapPlayer;                       // マップ上のプレイヤー

    [SerializeField]
    private QuestMapCharacter m_MapFriend;                       // マップ上のフレンド

    [SerializeField]
    private UnityEngine.Transform m_PlayersLocator_Map;				// マップ上のプレイヤーの位置
    [SerializeField]
    private UnityEngine.Transform m_PlayersLocator_Town;			// タウン上のプレイヤーの位置

    [SerializeField]
    private ListItemCharacterConfirm m_FriendLocator; // マップ上のフレンド

    /// <summary>
    /// Friend placed on the map by CreateFriendOnMap; null until that friend's resources finish
    /// loading, and passed to the map friend menu.
    /// </summary>
    private QuestFriendModel m_CurrentFriend;  // マップ上に配置しているフレンド

    /// <summary>
    /// Reward from the quest friend list; it controls the bonus effect and is cleared once the map
    /// friend menu closes.
    /// </summary>
    private QuestFriendRewardModel m_QuestFriendReward; // フレンド報酬

    private CurrentDungeonInfo m_SelectedDungeonInfo = new CurrentDungeonInfo();

    /// <summary>
    /// Empty means no battle request is outstanding; GetBattleData only checks stamina while it is
    /// empty, so a retry with a live token goes straight to RequestQuestBattle.
    /// </summary>
    private string m_QuestBattleToken = string.Empty;

    Vector3 m_LastMoveTarget;

    System.Action m_RecievedCallback;

    public GameObject ThumbnailCreator;

    [SerializeField]
    private GameObject bgMask = null;

    private GameObject m_CurrentHelpPlayer;

    private bool m_IsHelp = false;

    EquipmentsModel m_EquipmentsModel;

    /// <summary>
    /// Static so it outlives this menu instance; null makes LoadAPIData treat the visit as a first
    /// one.
    /// </summary>
    private static CurrentDungeonInfo m_PreviousDungeonInfo = null;
    /// <summary>
    /// Called through SetTargetPage for the pages that start navigation from the top.
    /// </summary>
    public static void ResetPreviousDungeonInfo()
    {
        m_PreviousDungeonInfo = null;
    }

    /// <summary>
    /// Remembers the id of the last pressed dungeon button so leaving the special list can put that
    /// dungeon id back into the selection.
    /// </summary>
    public EX2D_Button m_PrevButtonDungeon = new EX2D_Button();
    /// <summary>
    /// Character list from /chara/list; the map leader, the confirm party and the synergy lookup
    /// are all built from copies of it.
    /// </summary>
    CharaModels m_CharaModel;

    bool m_LockQuestBattleRequest = false;

    [SerializeField]
    private bool m_OpenDebug = false;

    [SerializeField]
    private QuestMapController m_MapCtrl = null;

    [SerializeField]
    private UIWorldPartsParam m_WorldPartsParam = null;

    [SerializeField]
    private UICharaFaceParam m_CharaFaceParam = null;

    [SerializeField]
    private EX2D_Draggable m_DragTown = null;

    [SerializeField]
    private exSprite m_TownBgSky = null;

    [SerializeField]
    private Vector3 m_PCameDefPos = Vector3.zero;

    [SerializeField]
    private Vector3 m_PCameOpenPos = Vector3.zero;

    [SerializeField]
    private Pinch m_Pinch = null;

    /// <summary>
    /// Animator of the leader's model on the map, cached by DrawPlayerModelsMap. MoveMapModel sets
    /// AttackWait and IsMoving while walking, and a true AttackWait makes OnPressButtonBalloon
    /// ignore taps.
    /// </summary>
    private Animator m_CacheAnimator = null;

    private Dictionary<string, Texture2D> m_WorldTextureDict = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> m_TownTextureDict = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Town offset of 65 along z applied with SetTownLocalPosCurrent while an overlay such as the
    /// quest list, special list or recipe is up; zero is set back when it closes.
    /// </summary>
    private Vector3 m_TownOffset = Vector3.forward * 65f;

    /// <summary>吹き出し</summary>
    [SerializeField]
    private QuestBalloonController m_Balloon = null;

    /// <summary>クエスト詳細</summary>
    [SerializeField]
    private QuestListDialog m_QuestListDialog = null;

    /// <summary>クエスト詳細ロケーター</summary>
    [SerializeField]
    private UnityEngine.Transform m_QuestListDialogLocator = null;

    /// <summary>
    /// Holders from the last town bundle load; ClearTownTextures disposes each one and sets the
    /// field to null, and the next LoadTownTextureAsset assigns the new load result.
    /// </summary>
    private Dictionary<string, ResourceHolder> m_TownAssetHoldDict = new Dictionary<string, ResourceHolder>();

    /// <summary>
    /// Area and dungeon last loaded by LoadTownTextureAsset; -1 forces the next call to load, and
    /// ResetValues resets both to -1.
    /// </summary>
    private int m_PrevLoadedAreaId = -1;
    private int m_PrevLoadedDungeonId = -1;

    /// <summary>
    /// 選択されたクエストアイテム
    /// </summary>
    private UnityEngine.Transform m_SelectQuestItem = null;

    /// <summary>
    /// Page to go back to from the special dungeon list; saved before /quest/speciallist is
    /// requested and restored on error or on back.
    /// </summary>
    private Page m_PagePrevSpecialDungeon;

    public delegate void UIPlayerMovedDelegate();
    /// <summary>
    /// Backing delegate for arrival handlers; MoveMapModel invokes it once and then clears it.
    /// </summary>
    private event UIPlayerMovedDelegate m_OnMovedCharacter;
    public event UIPlayerMovedDelegate OnMovedCharacterEvent { add { m_OnMovedCharacter += value; } remove { m_OnMovedCharacter -= value; } }

    [SerializeField]
    private EX2D_Ring m_ScrollRing;

    [SerializeField]
    private GameObject m_MapFriendEff;  // マップ上に配置したフレンドのエフェクト

    CharaModel m_CurrentPlayerModel;

    UICharaFaceParam m_FaceParam;

    Menu_GiftItem m_CacheGift = null;
    /// <summary>
    /// Looked up once and then kept; update, touch and button handlers use it to ignore input while
    /// the gift menu is active.
    /// </summary>
    private Menu_GiftItem CacheGift
    {
        get
        {
            if (m_CacheGift == null)
                m_CacheGift = GUIManager.GetMenu<Menu_GiftItem>();
            return m_CacheGift;
        }
    }

    EX2D_Draggable m_TownDrg = null;

    private bool m_HasActiveBanner;
    /// <summary>
    /// Reads false whenever no banner object exists, whatever was last stored, so
    /// SetActiveBanner(HasActiveBanner, false) after a banner is built brings back the last
    /// requested visibility.
    /// </summary>
    private bool HasActiveBanner
    {
        get
        {
            return m_BannerObject != null && m_HasActiveBanner;
        }
        set
        {
            m_HasActiveBanner = value;
        }
    }

    /// <summary>
    /// Holders for the world texture bundle, the current town, the world data bundle and the face
    /// parameter bundle; ClearWorldTextures disposes the world, world data and face parameter
    /// holders.
    /// </summary>
    ResourceHolder m_WorldAssetHold;
    ResourceHolder m_CurrentTownAsset;
    ResourceHolder m_WorldDataAssetHolder;
    ResourceHolder m_CharaFaceParamHolder;

    [SerializeField]
    private GameObject m_BannerLocator = null;
    /// <summary>
    /// Parent of the banner; its collider is the tap target for the banner and follows the banner's
    /// visibility.
    /// </summary>
    public GameObject BannerLocator
    {
        get
        {
            return m_BannerLocator;
        }
    }
    [SerializeField]
    private GameObject m_BannerPrefab = null;
    public GameObject BannerPrefab
    {
        get
        {
            return m_BannerPrefab;
        }
    }

    [SerializeField]
    private GameObject m_BannerObject = null;
    public GameObject BannerObject
    {
        get
        {
            return m_BannerObject;
        }
    }

    /// <summary>
    /// True while BannerFadeOut is running; LoadAPIData clears it on each load.
    /// </summary>
    private bool bannerFading = false;

    /// <summary>
    /// Blocks OnPressButtonQuestStart once RequestQuestBattle has started. The error branches clear
    /// it; success leaves it set while the menu heads to battle.
    /// </summary>
    private bool m_QuestStartLock = false;

    /// <summary>
    /// Builds the menu through a chain of nested callbacks: cached models, friends, face
    /// parameters, world data for area 1, friend on map, leader model, background, then world
    /// textures. Only after the textures arrive are the map opened, the last dungeon restored and
    /// rewards handled. m_ConnectCount and m_LoadSuccessCount are raised in matching pairs around
    /// the asynchronous stages.
    /// </summary>
    protected override void LoadAPIData()
    {
        // 謎の爆発対策
        Resources.UnloadUnusedAssets();
        // Unused assets are unloaded and a garbage collection forced before the heavy loads begin.
        GC.Collect();

        // Puts the panel back at the origin and resets the banner fade and multiplay flags left
        // from an earlier visit.
        transform.localPosition = Vector3.zero;
        bannerFading = false;
        m_CanMultiPlay = true;

        {
            // The face menu is expected to be open under the quest menu; it is opened only when it
            // is not already open.
            Menu_Face faceMenu = GUIManager.GetMenu<Menu_Face>();
            if (faceMenu.CurrentState != EX2D_GUIController.State.Opened)
                faceMenu.OpenPanel("None", true);
        }

        // Confirm buttons are built only once per menu instance; later loads reuse the existing
        // buttons.
        if (m_ConfirmPlayers.Count == 0)
        {
            GameObject playerModelPrefab = Resources.Load("Prefabs/UI/QuestPartyConfirmSelectButton") as GameObject;

            foreach (var locator in m_ConfirmPlayers_Locator)
            {
                GameObject cb = Instantiate(playerModelPrefab) as GameObject;
                cb.name = locator.gameObject.name;

                var tr = cb.transform;
                tr.parent = locator;
                tr.ClearLocal();
                m_ConfirmPlayers.Add(cb.GetComponent<QuestPartyConfirmSelectButton>());
                // Each button is turned 180° about y and parked at a local (2000, 2000, 2000)
                // after its local transform is cleared.
                cb.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

                tr.localPosition = Vector3.one * 2000f;
            }
        }

        // The quest detail dialog is instantiated once from Resources and then kept for the life
        // of this menu.
        if (m_QuestListDialog == null)
        {
            // クエスト詳細
            GameObject go = Instantiate(Resources.Load("Prefabs/UI/Quest/QuestListDialog") as GameObject) as GameObject;
            if (go != null)
            {
                // ロケーターがセットされていたら親をクエスト画面にしない
                if (m_QuestListDialogLocator != null)
                {
                    // With a locator set the dialog is parented there instead of under this panel.
                    go.transform.parent = m_QuestListDialogLocator;
                }
                else
                {
                    go.transform.parent = this.transform;
                }

                go.transform.ClearLocal();

                m_QuestListDialog = go.GetComponent<QuestListDialog>();
                if (m_QuestListDialog != null)
                {
                    m_QuestListDialog.gameObject.SetActive(true);

                    m_QuestScrollViewHelper = m_QuestListDialog.QuestListScrollViewHelper;
                    if (m_QuestScrollViewHelper != null)
                    {
                        // The dialog's scroll helper replaces m_QuestScrollViewHelper and its
                        // scroll view is bound to this panel, so this menu's touch handling drives
                        // it.
                        m_QuestScrollViewHelper.ScrollView.Panel = this;
                    }

                    // ロケーターの設定をいじる
                    var pos = m_QuestListDialog.EventInfoLocatorPosition.portraitPosition;
                    // Only the portrait y of the event-info locator changes, to 104; the landscape
                    // position is passed back unchanged.
                    pos.y = 104.0f;
                    m_QuestListDialog.EventInfoLocatorPosition.SetPosition(pos, m_QuestListDialog.EventInfoLocatorPosition.landscapePosition);

                }
            }
        }

        // BGM再生
        Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Quest_DL);

        // The load starts on the dungeon map page with the player parented to the map locator.
        m_CurrentPage = Page.DUNGEONSELECTMAP;
        // マップ上のプレイヤーは最初動かさない
        SetMapModelLocator(m_PlayersLocator_Map);
        m_QuestTitle.SetActive(false);

        // Pairs with the m_LoadSuccessCount increment inside the background callback; each
        // asynchronous stage raises the connect count before and the success count after.
        m_ConnectCount++;
        RequestAndCacheModels(() =>
        {
            GetHelpDataOnce(() =>
            {
                RequestCharaFaceParam(() =>
                {
                    // Only area 1 is loaded; the same value goes to LoadWorldDataAsset and later
                    // to OpenArea.
                    int area_num = 1;

                    LoadWorldDataAsset(area_num, () =>
                    {
                        CreateFriendOnMap();

                        // The map is enabled and reset before the leader model is placed on it.
                        m_MapCtrl.gameObject.SetActive(true);
                        m_MapCtrl.Reset();

                        // マップ上にプレイヤーを配置
                        DrawPlayerModelsMap(()=>
                        {
                            string bg_name = "01_sky";
                            Singleton<GUIBgManager>.I.ChangeBGWithNoFade(bg_name, ()=>
                            {
                                m_LoadSuccessCount++;

                                // WorldPartsParam comes from LoadWorldDataAsset; without it the
                                // friend keeps the position CreateFriendOnMap gave it and the
                                // routes are not hidden.
                                if (WorldPartsParam != null)
                                {
                                    // フレンド
                                    if (m_CurrentFriend != null && m_FriendLocator.gameObject.activeSelf)
                                    {
                                        m_FriendLocator.transform.localPosition = 
                                            WorldPartsParam.FriendLocatorPos;
                                    }

                                    // ルート全部隠す
                                    m_MapCtrl.SetRootParam(WorldPartsParam.HidenRootParam);
                                }

                                m_ConnectCount++;

                                // LoadWorldTextureAsset calls back with null when there is no
                                // world param; otherwise it calls back with the filled world
                                // texture dictionary.
                                LoadWorldTextureAsset(WorldPartsParam, (textures) =>
                                {
                                    m_LoadSuccessCount++;
                                    m_MapCtrl.OpenArea(area_num, m_AreaModel, WorldPartsParam, textures);
                                    // SetCurrentParam(-1) and a rotation with time 0 put the globe
                                    // into place at once, before the restore logic below picks a
                                    // dungeon.
                                    m_MapCtrl.SetCurrentParam(-1);

                                    m_MapCtrl.SetRotateToCurrent(0, null);

                                    // The scene setting describes where the previous scene wants
                                    // this menu to land; it is read once here and again after the
                                    // reward step.
                                    var scene_setting = SceneManager.I.SceneSettingModel;
                                    var current_dungeon_count = m_AreaModel.dungeonids.Count;
                                    List<int> dungeon_ids = new List<int>(m_AreaModel.dungeonids);
                                    // Sorted ascending so LastOrDefault gives the highest dungeon
                                    // id, e.g. ids {3, 1, 2} give 3; an empty list would give 0.
                                    dungeon_ids.Sort((a, b) => a - b);

                                    // クエスト情報の保存
                                    // 初回
                                    if (m_PreviousDungeonInfo == null)
                                    {
                                        // On a first visit the newest dungeon and the current
                                        // count are recorded, and the local scene setting is set
                                        // to null so the restore branch below is skipped; the
                                        // setting is read again further down for rewards.
                                        m_PreviousDungeonInfo = new CurrentDungeonInfo();
                                        m_PreviousDungeonInfo.dungeon_id = dungeon_ids.LastOrDefault();
                                        m_PreviousDungeonInfo.prev_dungeon_count = current_dungeon_count;

                                        scene_setting = null;
                                    }

                                    // The last dungeon is reopened only when nothing new was
                                    // released since it was saved and the previous scene targeted
                                    // the quest menu. The dungeon is pressed through the map
                                    // controller, flick rotation is turned off, and town dragging
                                    // is allowed only when no reward is waiting.
                                    if (m_PreviousDungeonInfo != null && // 情報あり
                                        m_PreviousDungeonInfo.prev_dungeon_count == current_dungeon_count && // 追加分配信がない
                                        scene_setting != null && // クエストバトルから戻ってきた
                                        scene_setting.DispPanel == DISP_PANEL_TYPE.QUEST_MENU)
                                    {
                                        // Pairs with the success increment in OnPressDungeon's
                                        // callback.
                                        m_ConnectCount++;

                                        // 情報を元にダンジョンを開く
                                        var dungeon = m_MapCtrl.ButtonDungeonList.Find(ex => ex.id == m_PreviousDungeonInfo.dungeon_id);
                                        if (dungeon != null)
                                        {
                                            m_MapCtrl.OnPressDungeon(dungeon, 0, 0, 0, false, () =>
                                            {
                                                m_LoadSuccessCount++;
                                            });

                                            m_MapCtrl.FlickRotate.Enable = false;

                                            m_DragTown.collider.enabled = (scene_setting.Reward == null);
                                        }
                                    }
                                    else
                                    {
                                        // A higher dungeon count than saved means dungeons were
                                        // released; the newest index, count - 1, gets the
                                        // brand-new marker, e.g. 5 dungeons against a saved 4
                                        // marks index 4.
                                        if (m_PreviousDungeonInfo != null &&
                                            current_dungeon_count > m_PreviousDungeonInfo.prev_dungeon_count) // 追加分の配信
                                        {
                                            m_MapCtrl.SetEnableBrandnew(current_dungeon_count - 1);
                                        }

                                        // Otherwise the map player jumps (time 0) to the saved
                                        // dungeon's town, placed relative to the map locator's
                                        // parent, and the globe turns at once to that town's
                                        // default rotation.
                                        if (m_PreviousDungeonInfo != null)
                                        {
                                            var param = m_WorldPartsParam.TownList.Find(t => t.m_Id == m_PreviousDungeonInfo.dungeon_id);
                                            if (param != null)
                                            {
                                                MoveMapModel(m_PlayersLocator_Map.position, param.m_LocalPos + m_PlayersLocator_Map.parent.position, 0);
                                                m_MapCtrl.SetEarthRotate(param.DefaultEarthRotate, 0, null);
                                            }
                                        }
                                        else
                                        {
                                            MoveMapModel(m_PlayersLocator_Map.position, m_PlayersLocator_Map.position, 0);
                                        }
                                    }

                                    // ---------------------------------
                                    // 報酬受け取りの準備
                                    // ---------------------------------
                                    // 報酬受け取りは初初回に実施される。
                                    // 受け取りのタイミングで初クリアであれば、エリアイズが開放され、SceneSettingに初回クリア時のクエスト情報が保存されるので、報酬取得API実施のフラグとして利用する
                                    // 画面はロードされるタイミングで毎回実施される仕組みなので、報酬を取得できない事情が存在し得る。
                                    // その時はエリアIDが開放されないためリロード時に再送信、余計な処理がはいらないので、よき哉
                                    if (m_AreaModel != null)
                                    {
                                        // Passes the area's reward type, attributes and quest name
                                        // to RecieveReward, which records or clears the pending
                                        // reward on the scene setting.
                                        RecieveReward(m_AreaModel.rewardItemType, m_AreaModel.rewardItemAttributes, m_AreaModel.questName);
                                    }

                                    // シーン設定を取得
                                    scene_setting = SceneManager.I.SceneSettingModel;

                                    // 報酬を受け取る必要がある場合は、報酬獲得エイペエックスを発行
                                    if (scene_setting != null && scene_setting.Reward != null)
                                    {
                                        // A pending reward locks this menu, flick rotation and the
                                        // map controller until the first-clear gift dialog closes.
                                        ControllerEnabled = false;
                                        m_MapCtrl.FlickRotate.enabled = false;
                                        m_MapCtrl.enabled = false;

                                        OpenGiftItem(Menu_GiftItem.TYPE.FIRST_CLEAR_GIFT, () =>
                                        {
                                            // --
                                            // 報酬を初クリアで受け取りました
                                            // --

                                            // クエスト画面が開かれ次第、クエストスタートすればよい
                                            if (m_PreviousDungeonInfo != null)
                                            {
                                                // 初回開通時、報酬受け取りのみで、クエストへ移動しない
                                                if (m_PreviousDungeonInfo.prev_dungeon_count < current_dungeon_count ||
                                                    string.IsNullOrEmpty(m_PreviousDungeonInfo.quest_name))
                                                {
                                                    // Newly released dungeons, or a saved selection
                                                    // without a quest name, leave the player on the
                                                    // dungeon map after the reward: input comes back,
                                                    // the page is set to the map and the banner is
                                                    // rebuilt.
                                                    ControllerEnabled = true;
                                                    m_MapCtrl.FlickRotate.enabled = true;
                                                    m_MapCtrl.enabled = true;

                                                    m_CurrentPage = Page.DUNGEONSELECTMAP;
                                                    ResetBanner();
                                                    return;
                                                }
                                            }

                                            // トロフィー報酬受け取ったのでクエスト表示
                                            ControllerEnabled = true;
                                            // Otherwise the saved dungeon's town view is entered
                                            // with its title, and the page becomes BALLOON_SELECT.
                                            m_MapCtrl.enabled = true;

                                            NormalDungeonModel dungeon_model = m_NormalQuest.dungeons.Find(dmdl => dmdl.id == m_PreviousDungeonInfo.dungeon_id);
                                            if (dungeon_model != null)
                                            {
                                                m_QuestTitle.Text.text = dungeon_model.name;
                                                m_QuestTitle.SetActive(true);

                                                // The clear label starts visible and is hidden as
                                                // soon as any balloon holds a quest whose userStatus
                                                // is not 9.
                                                m_LabelSpriteClear.gameObject.SetActive(true);
                                                foreach (QuestBalloonModel balloon in dungeon_model.balloons)
                                                {
                                                    QuestDataModel dataModel = balloon.quests.Find(qdm =>
                                                    {
                                                        return qdm.userStatus != 9;
                                                    });

                                                    if (dataModel != null)
                                                    {
                                                        m_LabelSpriteClear.gameObject.SetActive(false);
                                                        break;
                                                    }
                                                }
                                                
                                            }

                                            m_CurrentPage = Page.BALLOON_SELECT;
                                            SetActiveBanner(false);
                                        });
                                    }
                                    else
                                    {
                                        // No pending reward: the banner is shown normally.
                                        SetActiveBanner(true);
                                    }

                                    // TargetPage is consumed once: SPECIAL_DUNGEONS opens the
                                    // special list, and any page other than TOP is then reset to
                                    // TOP.
                                    if (m_TargetPage != Page.TOP)
                                    {
                                        if (m_TargetPage == Page.SPECIAL_DUNGEONS)
                                            OnPressSpecialQuestStart();
                                        m_TargetPage = Page.TOP;
                                    }

                                });
                            });
                        });
                    });
                });
            });
        });


        gameObject.SetActive(true);
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Sends the player home with ResetValues run on the way and returns true.
    /// </summary>
    protected override bool OnLoadDataFailed()
    {
        ShowHome(ResetValues, true);
        return true;
    }

    /// <summary>
    /// Unloads every cached world texture, empties the dictionary, and disposes the holders for
    /// world textures, world data and face parameters. A holder whose Resource is already gone is
    /// neither disposed nor cleared.
    /// </summary>
    public void ClearWorldTextures()
    {
        if (m_WorldTextureDict.Count > 0)
        {
            m_WorldTextureDict.Values.ToList().ForEach((texture) =>
            {
                if (texture != null)
                {
                    Resources.UnloadAsset(texture);
                    texture = null;
                }
            });
            m_WorldTextureDict.Clear();
        }

        if (m_WorldAssetHold != null && m_WorldAssetHold.Resource)
        {
            m_WorldAssetHold.Dispose();
            m_WorldAssetHold = null;
        }

        if (m_WorldDataAssetHolder != null && m_WorldDataAssetHolder.Resource)
        {
            m_WorldDataAssetHolder.Dispose();
            m_WorldDataAssetHolder = null;
        }

        if (m_CharaFaceParamHolder != null && m_CharaFaceParamHolder.Resource)
        {
            m_CharaFaceParamHolder.Dispose();
            m_CharaFaceParamHolder = null;
        }
    }

    /// <summary>
    /// Unloads every cached town texture and empties the dictionary, then disposes each holder in
    /// m_TownAssetHoldDict and sets the dictionary to null; LoadTownTextureAsset assigns a new one
    /// from its next load result.
    /// </summary>
    public void ClearTownTextures()
    {
        if (m_TownTextureDict.Count > 0)
        {
            m_TownTextureDict.Values.ToList().ForEach((texture) =>
            {
                if (texture != null)
                {
                    Resources.UnloadAsset(texture);
                    texture = null;
                }
            });
            m_TownTextureDict.Clear();
        }

        if (m_TownAssetHoldDict != null)
        {
            m_TownAssetHoldDict.Values.ToList().ForEach((holder) =>
            {
                if (holder != null)
                {
                    holder.Dispose();
                    holder = null;
                }
            });
            m_TownAssetHoldDict = null;
        }
    }


    /// <summary>
    /// Loads the world bundle named by param, showing the connecting indicator during the load, and
    /// fills m_WorldTextureDict with the bundle's main texture and each town texture it contains.
    /// Keys are the param ID followed by the texture name, e.g. ID 1 and "town03" give "1town03".
    /// Existing world textures are cleared first.
    /// </summary>
    public void LoadWorldTextureAsset(UIWorldPartsParam param, System.Action<Dictionary<string, Texture2D>> onComplete)
    {
        // With no param the callback receives null and nothing is cleared or loaded.
        if (param == null)
        {
            if (onComplete != null) onComplete(null);
            return;
        }

        ClearWorldTextures();

        List<LoadCommand> commands = new List<LoadCommand>();
        string bundle_dir = param.AssetBundlePath;

        if (!string.IsNullOrEmpty(bundle_dir))
        {
            commands.Add(new LoadCommand(bundle_dir, param.AssetBundleVersion, false));
        }

        if (commands.Count > 0)
        {
            Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
            Singleton<ResourceManager>.I.Load(commands, resources =>
            {
                Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);

                // The holder is kept so ClearWorldTextures can dispose it later.
                m_WorldAssetHold = resources[bundle_dir];

                string param_id = param.ID.ToString();

                if(m_WorldAssetHold!=null)
                {
                    Texture2D background_texture = m_WorldAssetHold.Resource as Texture2D;
                    if (background_texture != null)
                    {
                        // The bundle's main resource is the background; its key uses the texture's
                        // own name.
                        m_WorldTextureDict.Add(param_id + background_texture.name, background_texture);
                    }

                    for (int i = 0; i < param.TownList.Count; i++)
                    {
                        var town = param.TownList[i];

                        // Town textures absent from the bundle are skipped rather than treated as
                        // an error.
                        if (m_WorldAssetHold.Contains(town.m_TextureName))
                        {
                            Texture2D town_texture = m_WorldAssetHold.Load(town.m_TextureName) as Texture2D;
                            if (town_texture != null && !m_TownTextureDict.ContainsKey(param_id + town.m_TextureName))
                            {
                                m_WorldTextureDict.Add(param_id + town.m_TextureName, town_texture);
                            }
                        }
                    }   
                }

                if (onComplete != null)
                {
                    onComplete(m_WorldTextureDict);
                }
            });
        }
    }


    /// <summary>
    /// Loads one town's bundle from "world/" plus its TargetBundlePath and caches its textures
    /// under two-digit area id, two-digit dungeon id and texture name, e.g. area 1, dungeon 12 and
    /// "main_bg" give "0112main_bg". Reports false when there is no world param or no town for that
    /// dungeon id.
    /// </summary>
    public void LoadTownTextureAsset(int area_id, int dungeon_id, System.Action<bool> onComplate)
    {
        if (WorldPartsParam == null)
        {
            if (onComplate != null) onComplate(false);
            return;
        }

        List<LoadCommand> commands = new List<LoadCommand>();
        string bundle_dir = "world/";

        var treasure_chest_model = WorldPartsParam.TownList.Find(t => t.m_Id == dungeon_id);
        if (treasure_chest_model == null)
        {
            if (onComplate != null) onComplate(false);
            return;
        }

        // A repeat call for the same area and dungeon reports success at once without reloading; a
        // null callback skips this shortcut and reloads.
        if (m_PrevLoadedAreaId == area_id && m_PrevLoadedDungeonId == dungeon_id && onComplate != null)
        {
            onComplate(true);
            return;
        }

        // The ids are recorded before the load completes, so any later call for the same town
        // takes the shortcut above.
        m_PrevLoadedAreaId = area_id;
        m_PrevLoadedDungeonId = dungeon_id;

        ClearTownTextures();

        UITownPartsParam town = treasure_chest_model.m_PartsParam;

        if (!string.IsNullOrEmpty(town.TargetBundlePath))
        {
            commands.Add(new LoadCommand(bundle_dir + town.TargetBundlePath, town.TargetBundleVersion, false));
        }

        if (commands.Count > 0)
        {
            Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
            Singleton<ResourceManager>.I.Load(commands, resources =>
            {
                Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);

                m_TownAssetHoldDict = resources;

                if (!string.IsNullOrEmpty(town.TargetBundlePath))
                {
                    // The object whose texture name contains "main" is the background; it comes
                    // from the holder's main Resource, while every other object is loaded by name.
                    UITownPartsParam.PickObj background = town.ObjList.Find(obj => obj.TextureName.IndexOf("main") >= 0);
                    ResourceHolder holder = resources[bundle_dir + town.TargetBundlePath];
                    if (holder != null)
                    {
                        for (int i = 0; i < town.ObjList.Count; i++)
                        {
                            // D2 pads to two digits, so area 1 becomes "01"; ids of 100 or more
                            // keep all their digits.
                            string area_idx = area_id.ToString("D2");
                            string dungeon_idx = dungeon_id.ToString("D2");

                            if (town.ObjList[i].Equals(background))
                            {
                                Texture2D background_texture = holder.Resource as Texture2D;
                                if (background_texture != null && !m_TownTextureDict.ContainsKey(area_idx + dungeon_idx + town.ObjList[i].TextureName))
                                {
                                    m_TownTextureDict.Add(area_idx + dungeon_idx + town.ObjList[i].TextureName, background_texture);
                                }
                            }
                            else
                            {
                                if (holder.Contains(town.ObjList[i].TextureName))
                                {
                                    Texture2D texture = holder.Load(town.ObjList[i].TextureName) as Texture2D;
                                    if (texture != null && !m_TownTextureDict.ContainsKey(area_idx + dungeon_idx + town.ObjList[i].TextureName))
                                    {
                                        m_TownTextureDict.Add(area_idx + dungeon_idx + town.ObjList[i].TextureName, texture);
                                    }
                                }   
                            }
                        }   
                    }
                }

                if (onComplate != null) onComplate(true);
            });
        }
    }

    /// <summary>
    /// Loads the area's UIWorldPartsParam from the area model's bundle path, falling back to
    /// "world/worlddata_" plus the two-digit area id, e.g. area 1 gives "world/worlddata_01". A
    /// missing holder shows a timeout error and runs OnLoadDataFailed instead of calling
    /// onComplete.
    /// </summary>
    public void LoadWorldDataAsset(int area_id, System.Action onComplete)
    {
        List<LoadCommand> commands = new List<LoadCommand>();
        string load_path = "world/worlddata_" + area_id.ToString("D2");
        if (!string.IsNullOrEmpty(m_AreaModel.WorldPartsAssetBundlePath))
        {
            load_path = m_AreaModel.WorldPartsAssetBundlePath;
        }

        // AssetBundle対応
        commands.Add(new LoadCommand(load_path, m_AreaModel.WorldPartsAssetBundleVersion, false));

        if (commands.Count > 0)
        {
            Singleton<ResourceManager>.I.Load(commands, resources =>
            {
                m_WorldDataAssetHolder = resources[load_path];

                // Nullチェックにひっかかる場合はクエストデータの更新失敗を疑うこと
                if (m_WorldDataAssetHolder == null)
                {
                    Dialog.ErrorDialog(Message.Client_error_msg.ERR_CONNECTION_TIMEOUT, () =>
                    {
                        OnLoadDataFailed();
                    });
                    return;
                }

                // WorldPartsParam stays null when the resource is not a UIWorldPartsParam; later
                // steps check for that.
                m_WorldPartsParam = m_WorldDataAssetHolder.Resource as UIWorldPartsParam;

                if (onComplete != null) onComplete();
            });
        }
    }

    /// <summary>
    /// FieldFaceに配置するキャラの体アイコンを設定するアセットバンドルの取得
    /// </summary>
    /// <param name="onComplete"></param>
    private void RequestCharaFaceParam(System.Action onComplete)
    {
        // Loads the face parameter and face texture bundles: each path and version comes from the
        // area model when set, otherwise the built-in paths at version 1. A missing parameter
        // falls back to the Resources copy; a missing texture holder is simply not passed on.
        List<string> keys = new List<string>() { "world/faceparam", "world/facetexture" };
        List<int> versions = new List<int>() { 1, 1 };

        if (!string.IsNullOrEmpty(m_AreaModel.CharaFaceParamAssetBundlePath))
        {
            keys[0] = m_AreaModel.CharaFaceParamAssetBundlePath;
            versions[0] = m_AreaModel.CharaFaceParamAssetBundleVersion;
        }

        if (!string.IsNullOrEmpty(m_AreaModel.CharaFaceTextureAssetBundlePath))
        {
            keys[1] = m_AreaModel.CharaFaceTextureAssetBundlePath;
            versions[1] = m_AreaModel.CharaFaceTextureAssetBundleVersion;
        }

        var dic = new Dictionary<string, int>();
        var commands = new List<LoadCommand>();

        for (int i = 0; i < keys.Count; i++)
        {
            dic.Add(keys[i], versions[i]);
            commands.Add(new LoadCommand(keys[i], versions[i], false));
        }

        // 読み込み
        if (commands.Count > 0)
        {
            Singleton<ResourceManager>.I.Load(commands, resources =>
            {
                // The parameter holder is kept so ClearWorldTextures can dispose it; the texture
                // holder goes to the quest list dialog.
                m_CharaFaceParamHolder = resources[keys[0]];
                var holder2 = resources[keys[1]];

                // Param
                if (m_CharaFaceParamHolder == null)
                {
                    Debug.Log("<color=red>Not found AssetBundle</color>");
                    m_FaceParam = Resources.Load("Data/UI/UICharaFaceParam") as UICharaFaceParam;
                }
                else
                {
                    m_FaceParam = m_CharaFaceParamHolder.Resource as UICharaFaceParam;
                }

                // 無ければデフォルト
                if (m_FaceParam == null)
                {
                    Debug.Log("<color=red>Not found resouce</color>");
                    // Second fallback for a holder whose resource is not a UICharaFaceParam.
                    m_FaceParam = Resources.Load("Data/UI/UICharaFaceParam") as UICharaFaceParam;
                }
                // m_FaceParam is also kept because CreateNormalQuestScrollView maps a balloon's
                // charaId through its QuestCharactreIdListInt.
                m_QuestListDialog.SetCharacterFilenameTable(m_FaceParam.QuestCharactreIdListInt);

                // テクスチャ
                OnLoadedFaceTextures(resources[keys[1]]);

                if (onComplete != null) onComplete();
            });
        }
    }

    /// <summary>
    /// FieldFaceで利用するテクスチャをロードした時
    /// </summary>
    /// <param name="holder"></param>
    private void OnLoadedFaceTextures(ResourceHolder holder)
    {
        // A null holder leaves the dialog's texture holder as it was.
        if (holder != null)
        {
            m_QuestListDialog.SetCharaTextureHolder(holder);
        }
    }

    /// <summary>
    /// クエストアドレスのロード完了
    /// </summary>
    protected override void OnLoadedData()
    {
        // Runs after the data load: hides the quest, help, confirm and special overlays, opens the
        // footer with this menu's back and home handlers, places the map player on first use,
        // moves the map camera to its open position, opens routes and animates brand-new markers.
        Singleton<GUIManager>.I.DispLoadingTips(false, null);

        m_Confirm.SetActive(false);
        m_HelpSelect.SetActive(false);
        m_QuestSelect.SetActive(false);
        m_SpecialButton.SetActive(false);
        m_SpecialQuestTitle.SetActive(false);

        // ダンジョン詳細物非表示
        m_QuestListDialog.SetEventInfoButton(false, 0, string.Empty, 0);

        SetTitle();
        SetBgMask();

        // The sky sprite gets its own copy of the shared material, so changes made to it later do
        // not reach other renderers using the same material.
        Material wall_mat = m_TownBgSky.renderer.sharedMaterial;
        Material not_share_mat = new Material(wall_mat);
        m_TownBgSky.renderer.material = not_share_mat;

        GUIManager.SetFooterKey("Quest");
        GUIManager.OpenFooter(this, BackButtonLogic, HomeButtonLogic);

        m_IsHelp = false;


        ShowSpecialButton();

        bgMask.SetActive(false);

        Singleton<DataTransferManager>.I.BattleType = DataTransferManager.BATTLE_TYPE.NORMAL;
        // プレイヤー位置初期化(初回起動時に場所の移動あり)
        if (m_PlayersLocator_Map.name.Equals("MapPlayer"))
        {
            // The locator is renamed after its first placement, so the default position and 180°
            // turn are applied only once per locator object.
            m_PlayersLocator_Map.name = "MapPlayer_moved";

            m_PlayersLocator_Map.position = m_MapCtrl.MapPlayerLocatorAreaDef.position;
            m_PlayersLocator_Map.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        // The town locator is shrunk to 0.00001 rather than deactivated, keeping it active but
        // effectively invisible.
        m_PlayersLocator_Map.gameObject.transform.localScale = Vector3.one;
        m_PlayersLocator_Town.gameObject.transform.localScale = Vector3.one * 0.00001f;

        // The camera's current position is saved as the default that Close restores, then the
        // camera moves to the open position.
        m_PCameDefPos = m_MapCtrl.GUICamera.transform.localPosition;
        m_MapCtrl.GUICamera.transform.localPosition = m_PCameOpenPos;


        m_MapCtrl.GetRoot(Vector3.zero, Vector3.zero);

        OnOrientationChanged(OrientationManager.I.CurrentMode);

        var scene_setting = SceneManager.I.SceneSettingModel;
        var current_dungeon_count = m_AreaModel.dungeonids.Count;
        m_MapCtrl.OpenRootIdxList.ForEach(idx =>
        {
            // プレイデータが初期値 or 表示の必要がある の至った時に Rootを表示する
            if (m_PreviousDungeonInfo == null || (m_PreviousDungeonInfo != null && (m_PreviousDungeonInfo.prev_dungeon_count == current_dungeon_count || idx < current_dungeon_count)))
            {
                // A route opens when there is no saved info, when the dungeon count is unchanged,
                // or when its 1-based index is below the current count; e.g. with 5 dungeons
                // against a saved 4, routes 1 to 4 open and route 5 stays closed.
                m_MapCtrl.OpenRoot(idx - 1, 0, null);
            }
        });

        // 初回配信アイコンを開くアニメーション
        for (int i = 0; i < m_MapCtrl.TownBrandnewList.Count; i++)
        {
            var obj = m_MapCtrl.TownBrandnewList[i];
            // Each brand-new marker starts at zero x and y scale and springs to full size over 0.5
            // s with a back-out ease.
            obj.transform.localScale = new Vector3(0, 0, 1);

            iTween.ScaleTo(obj.gameObject, iTween.Hash(
                "x", 1.0f,
                "y", 1.0f,
                "time", 0.5f,
                "looptype", iTween.LoopType.none,
                "easetype", iTween.EaseType.easeOutBack));
        }

        // The friend bonus effect is created once, parented to the map friend and laid flat by a
        // 270° turn about x.
        if (m_MapFriendEff == null)
        {
            GameObject effPrefab = Resources.Load("Effects/UI_Eff/FriendBonus_UI_Eff") as GameObject;
            if (effPrefab != null)
            {
                GameObject effObj = Instantiate(effPrefab) as GameObject;
                if (effObj != null)
                {
                    var trans = effObj.transform;
                    trans.parent = m_MapFriend.transform;
                    trans.localPosition = Vector3.zero;
                    trans.localRotation = Quaternion.AngleAxis(270f, Vector3.right);
                    trans.localScale = Vector3.one;

                    m_MapFriendEff = effObj;
                }

            }
        }
    }

    /// <summary>
    /// クエスト再挑戦時、プレハブのため必要データがないので、マップを直接触る
    /// エリア出現後に呼ばれる。
    /// </summary>
    private void OpenRootToDungeon()
    {
        // When dungeons were added since the saved info, turns the globe halfway from the saved
        // town's rotation towards the newest town's over 1 s with input off, then opens the route
        // from the saved dungeon and walks the player to the newest town over 1 s.
        var current_dungeon_count = m_AreaModel.dungeonids.Count;
        if (m_PreviousDungeonInfo.dungeon_id >= 0 && m_PreviousDungeonInfo.prev_dungeon_count > 0 && current_dungeon_count > m_PreviousDungeonInfo.prev_dungeon_count)
        {
            var param = m_WorldPartsParam;
            var prev_param = param.TownList.Find(t => t.m_Id == m_PreviousDungeonInfo.dungeon_id);
            var finish_param = param.TownList.Find(t => t.m_Id == current_dungeon_count - 1);

            Vector3 prev_rot = prev_param.DefaultEarthRotate;
            Vector3 rot = finish_param.DefaultEarthRotate;
            Vector3 diff = rot - prev_rot;

            // Each axis difference above 180 is reduced by 360 to take the short way round, e.g.
            // from 10 to 350 the difference 340 becomes -20, so the halfway rotation is 0 rather
            // than 180.
            if (diff.x > 180) diff.x -= 360;
            if (diff.y > 180) diff.y -= 360;
            if (diff.z > 180) diff.z -= 360;
            
            ControllerEnabled = false;
            m_MapCtrl.ControllerEnabled = false;
            m_MapCtrl.FlickRotate.Enable = false;

            m_MapCtrl.SetEarthRotate(prev_rot + diff / 2, 1, () =>
            {
                ControllerEnabled = true;
                m_MapCtrl.ControllerEnabled = true;
                m_MapCtrl.FlickRotate.Enable = true;

                m_MapCtrl.OpenRootIdxList.ForEach(idx =>
                {
                    if (idx - 1 == m_PreviousDungeonInfo.dungeon_id)
                    {
                        m_MapCtrl.OpenRoot(idx - 1, 0.5f, () =>
                        {
                            // The newest dungeon's brand-new marker is enabled once its route has
                            // opened.
                            m_MapCtrl.SetEnableBrandnew(m_AreaModel.dungeonids.Count - 1, true);
                            MoveMapModel(m_PlayersLocator_Map.position, finish_param.m_LocalPos + m_PlayersLocator_Map.parent.position, 1);
                        });
                    }
                });

                // The open-route list is cleared after the pass so the same routes are not opened
                // again.
                m_MapCtrl.OpenRootIdxList.Clear();
            });
        }
    }

    /// <summary>
    /// Moves the map player at once to the newest dungeon's town (index count - 1 in TownList),
    /// makes that the current param and rotates to it, then settles banner visibility, the town
    /// drag and the tower button. TownList needs at least as many entries as the area has dungeons.
    /// </summary>
    public override void OnOpened()
    {
        SetActiveBanner(true);

        var current_dungeon_count = m_AreaModel.dungeonids.Count;

        base.OnOpened();

        Singleton<GUIManager>.I.DispLoadingTips(false, null);

        // チュートリアル表示
        StartCoroutine(Singleton<UITutorialManager>.I.OpenTutObjects(this, 0.5f));

        // クエストバトルから戻ってきた時は、エリアマップへ移動
        var scene_setting = SceneManager.I.SceneSettingModel;
        // Unless the previous scene targeted the quest menu, flick rotation is enabled; a setting
        // that targets another panel also hides the banner.
        if (scene_setting == null || (scene_setting != null && scene_setting.DispPanel != DISP_PANEL_TYPE.QUEST_MENU))
        { 
            m_MapCtrl.FlickRotate.Enable = true; 
            if (scene_setting != null && scene_setting.DispPanel != DISP_PANEL_TYPE.QUEST_MENU)
            {
                SetActiveBanner(false);
            }
        }

        m_MapCtrl.ControllerEnabled = true;
        MoveMapModel(m_PlayersLocator_Map.position, m_WorldPartsParam.TownList[current_dungeon_count - 1].m_LocalPos + m_PlayersLocator_Map.parent.position, 0);
        m_MapCtrl.SetCurrentParam(current_dungeon_count - 1);

        m_MapCtrl.SetRotateToCurrent(0, null);


        // Only the top and dungeon map pages show the banner; any later page hides it.
        if (CurrentPage == Page.DUNGEONSELECTMAP || CurrentPage == Page.TOP)
        {
            SetActiveBanner(true);
        }
        else
        {
            SetActiveBanner(false);
        }

        // The town drag is reset with its collider off; LoadAPIData's restore step switches the
        // collider on when a dungeon is reopened without a pending reward.
        m_DragTown.Reset();
        m_DragTown.collider.enabled = false;
        m_DragTown.gameObject.SetActive(true);

        ResetBanner();
        // Same held and tutorial test as OnEnableEventTowerButton, with the same 0.3 s pop-in once
        // the icon bundle has loaded.
        bool is_tower_event_eaf = m_EventTowerCurrentEventModel != null && m_EventTowerCurrentEventModel.IsHeld;
        if (is_tower_event_eaf && Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST))
        {
            m_EventTowerButton.SetActive(true);

            var loader = m_EventTowerButton.GetComponentInChildren<DynamicAssetBundleLoader>();
            if (loader != null)
            {
                loader.StartLoad(m_EventTowerCurrentEventModel.EventButtonAssetBundlePath, m_EventTowerCurrentEventModel.EventButtonAssetBundleVersion,
                () =>
                {
                    m_EventTowerButton.transform.localScale = Vector3.zero;
                    iTween.ScaleTo(m_EventTowerButton.gameObject, iTween.Hash(
                        "scale", Vector3.one,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutQuart,
                        "time", 0.3f
                    ));
                });
            }
        }
        else
        {
            // なっていないので消しておく
            m_EventTowerButton.SetActive(false);
        }
    }

    /// <summary>
    /// onClose runs when the gift menu closes, or straight away when no gift menu exists.
    /// </summary>
    public void OpenGiftItem(Menu_GiftItem.TYPE type, System.Action onClose)
    {
        Menu_GiftItem gifiitem = GUIManager.GetMenu<Menu_GiftItem>();
        if (gifiitem != null)
        {
            gifiitem.OpenPanel(type, () =>
            {
                if (onClose != null)
                    onClose();
            });
        }
        else
        {
            if (onClose != null)
                onClose();
        }
    }

    /// <summary>
    /// Calls Close as well, so the camera reset, map player teardown and footer close happen on
    /// every ClosePanel.
    /// </summary>
    override public void ClosePanel(string animationName)
    {
        base.ClosePanel(animationName);
        Close(animationName);
    }

    /// <summary>
    /// Returns the map camera to the position saved in OnLoadedData, destroys the map player's
    /// character generator and closes the footer.
    /// </summary>
    public override void Close(string animationName)
    {
        base.Close(animationName);

        // マップのカメラ
        m_MapCtrl.GUICamera.transform.localPosition = m_PCameDefPos;

        m_MapPlayer.DestryCharacterGenerator();

        GUIManager.CloseFooter();
    }

    /// <summary>
    /// After closing, ResetValues releases lists, map and textures.
    /// </summary>
    override public void OnClosed(){
        base.OnClosed();
        // 閉じると同時にマップ等削除
        ResetValues();
    }


    /// <summary>
    /// Returns false to ignore the drag while the gift menu or web view is active. On the balloon
    /// page the drag moves the town; on any other page pinch is switched off. The quest list
    /// scrolls only on QUESTSELECT or SPECIAL_DUNGEONS, and the help list whenever it is visible.
    /// </summary>
    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 aDeltaPosition)
    {
        if (CacheGift != null && CacheGift.gameObject.activeSelf)
            return false;

        if (GUIManager.GetMenu<Menu_WebView>().gameObject.activeSelf)
        {
            return false;
        }

        //　クエストスクロールビュー
        if (m_CurrentPage == Page.BALLOON_SELECT)
        {
            m_DragTown.Drag(aDeltaPosition);
        }
        else
        {
            m_Pinch.Enable = false;
        }

        if (m_QuestSelect.activeSelf)
        {
            if (m_CurrentPage == Page.QUESTSELECT || m_CurrentPage == Page.SPECIAL_DUNGEONS)
            {
                m_QuestScrollViewHelper.ScrollView.Scroll(inputPosition, aDeltaPosition);
            }
        }

        // ヘルプスクロールビュー
        if (m_HelpSelect.activeSelf)
        {
            m_HelpScrollViewHelper.ScrollView.Scroll(inputPosition, aDeltaPosition);
        }

        return true;
    }

    /// <summary>
    /// Shows the special button when the area has its special flag and the tower button when a
    /// tower event is held.
    /// </summary>
    public void ShowSpecialButton()
    {
        ShowEventButtonImpl(m_SpecialButton, m_AreaModel != null && m_AreaModel.specialFlag);
        ShowEventButtonImpl(m_EventTowerButton, m_EventTowerCurrentEventModel != null && m_EventTowerCurrentEventModel.IsHeld);
    }

    /// <summary>
    /// Hidden outright until the QUEST tutorial flag is set. A held button is shown and scaled from
    /// zero to full size over 0.3 s; one that is not held is just hidden.
    /// </summary>
    private void ShowEventButtonImpl(GameObject eventButton, bool held)
    {
        if (!Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST))
        {
            eventButton.SetActive(false);
            return;
        }

        eventButton.SetActive(held);

        if (held)
        {
            eventButton.SetActive(true);
            eventButton.transform.localScale = Vector3.zero;
            iTween.ScaleTo(eventButton, iTween.Hash(
                "scale", Vector3.one,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuart,
                "time", 0.3f
            ));
        }
    }

    /// <summary>
    /// Hides both event buttons, animating only those that would be shown.
    /// </summary>
    public void HideSpecialButton()
    {
        HideEventButtonImpl(m_SpecialButton, m_AreaModel != null && m_AreaModel.specialFlag);
        HideEventButtonImpl(m_EventTowerButton, m_EventTowerCurrentEventModel != null && m_EventTowerCurrentEventModel.IsHeld);
    }

    /// <summary>
    /// Until the QUEST tutorial flag is set the button is hidden at once. A held button stays
    /// active while it shrinks to zero over 0.2 s and is deactivated on completion; one that is not
    /// held is hidden at once.
    /// </summary>
    private void HideEventButtonImpl(GameObject eventButton, bool held)
    {
        if (!Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST))
        {
            eventButton.SetActive(false);
            return;
        }

        eventButton.SetActive(held);

        if (held)
        {
            iTween.ScaleTo(eventButton, iTween.Hash(
                "scale", Vector3.zero,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuart,
                "time", 0.2f,
                "oncomplete", new System.Action(() =>
                {
                    eventButton.SetActive(false);
                })));
        }
    }
    /// <summary>
    /// An active gift menu takes the press as escape. Otherwise PreviousDungeonInfo is dropped so
    /// the next visit starts fresh, input and the town tween are stopped, the town offset is
    /// cleared, and the transition to home runs ResetValues at fade-out.
    /// </summary>
    private void HomeButtonLogic()
    {
        LockQuestBattleRequest = false;

        if (GUIManager.GetMenu<Menu_GiftItem>().gameObject.activeInHierarchy)
        {
            GUIManager.GetMenu<Menu_GiftItem>().OnEscape();
            return;
        }

        m_PreviousDungeonInfo = null;

        ControllerEnabled = false;
        m_MapCtrl.ControllerEnabled = false;
        m_MapCtrl.FlickRotate.Enable = false;
        iTween.Stop(m_PlayersLocator_Town.gameObject);
        m_MapCtrl.SetTownLocalPosCurrent(Vector3.zero);

        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Home>(), () =>
        {
            ResetValues();
        }, null);
    }

    /// <summary>
    /// Returns to TOP, destroys the dungeon, quest and help list items, clears both scroll views,
    /// hides event buttons, releases the map and its camera effects, unloads world and town
    /// textures and forgets the last loaded town. m_WorldPartsParam is set to null, so
    /// LoadWorldDataAsset has to run again before the map is used.
    /// </summary>
    public void ResetValues()
    {
        m_CurrentPage = Page.TOP;
        
        if (m_IsHelp)
        { 
            ResetPlayerModels();
        }
        m_IsHelp = false;
        
        ClearDungeonMap();
        foreach (GameObject go in m_QuestListItems)
        {
            Destroy(go);
        }
        foreach (GameObject go in m_HelpListItems)
        {
            Destroy(go);
        }

        m_DungeonListItems.Clear();
        m_QuestListItems.Clear();
        m_HelpListItems.Clear();

        if (m_HelpScrollViewHelper != null)
            m_HelpScrollViewHelper.Clear(true, false);
        if (m_QuestScrollViewHelper != null)
            m_QuestScrollViewHelper.Clear(true, false);

        HideSpecialButton();

        // マップのリソースリリース
        m_MapCtrl.ReleaseDungeonList();
        m_MapCtrl.DestroyTown();
        m_MapCtrl.Reset();

        // The map controller is re-enabled so the next visit does not start with a locked globe.
        m_MapCtrl.ControllerEnabled = true;

        // カメラにエフェクトがかかったままになるのを防ぐ
        m_MapCtrl.ClearCameraSeting();

        ClearWorldTextures();
        ClearTownTextures();

        m_PrevLoadedAreaId = -1;
        m_PrevLoadedDungeonId = -1;

        m_WorldPartsParam = null;
    }

    public override void OnButtonLongPressed(EX2D_Button iButton)
    {
    }

    /// <summary>
    /// NORMAL finds the dungeon by id and indexes its balloons by balloonId; SPECIAL indexes
    /// m_SpecialQuest.dungeons by dungeonId as a list position. Returns null when no quest in the
    /// chosen list has questId.
    /// </summary>
    private QuestDataModel GetQuestDataModel(Mode mode, int dungeonId, int balloonId, int questId)
    {
        List<QuestDataModel> quests = null;

        switch (mode)
        {
            case Mode.NORMAL:
                {
                    quests = m_NormalQuest.dungeons.Find((NormalDungeonModel d) => { return d.id == dungeonId; }).balloons[balloonId].quests;
                }
                break;
            case Mode.SPECIAL:
                {
                    quests = m_SpecialQuest.dungeons[dungeonId].quests;
                }
                break;
        }

        var m_QuestDataModel = quests.Where((q) => { return q.id == questId; }).FirstOrDefault();

        return m_QuestDataModel;
    }

    /// <summary>
    /// While the tutorial drives this menu only the expected button is accepted; quest and help
    /// buttons are also ignored mid-scroll, and any other expected button except ButtonBalloon
    /// advances the tutorial here, while the balloon and quest handlers advance it themselves.
    /// </summary>
    public override void OnButtonPressed(EX2D_Button iButton)
    {
        if (CacheGift != null && CacheGift.gameObject.activeSelf)
            return;

        // チュートリアル中はスルー
        if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType()))
        {
            if (!Singleton<UITutorialManager>.I.IsMatchButton(iButton.name))
            {
                return;
            }

            if (iButton.name.Equals("ButtonQuest"))
            {
                if (m_QuestScrollViewHelper.ScrollView.IsScrolling())
                {
                    return;
                }
            }
            else if (iButton.name.Equals("ButtonHelp"))
            {
                if (m_HelpScrollViewHelper.ScrollView.IsScrolling())
                {
                    return;
                }
            }
            else if (!iButton.name.Equals("ButtonBalloon"))
            {
                Singleton<UITutorialManager>.I.Next();
            }
        }

        switch (iButton.GetAliasNameOrObjectName())
        {
            case "MapFriend":
                {
                    SetActiveBanner(false);
                    OnPressMapFriend();
                    break;
                }
            case "ButtonQuestStart":
                {
                    OnPressButtonQuestStart();
                    break;
                }
            case "SpecialQuestStart":
                {
                    SetActiveBanner(false);
                    OnPressSpecialQuestStart();
                    break;
                }
            case "ButtonSpecialDungeon":
                {
                    OnPressButtonSpecialDungeon(iButton);
                    break;
                }
            case "EventTowerStart":
                {
                    SetActiveBanner(false);
                    OnPressButtonEventTower(iButton);
                    break;
                }
            case "ButtonDungeon":
                {
                    SetActiveBanner(false);
                    OnPressButtonDungeon(iButton);
                    break;
                }
            case "ButtonBalloon":
                {
                    OnPressButtonBalloon(iButton);
                    break;
                }
            case "ButtonQuest":
                {
                    OnPressButtonQuest(iButton);
                    break;
                }
            case "ButtonRecipe":
                {
                    OnPressButtonRecipe();
                    break;
                }
            case "BannerPoleLocator":
                {
                    if (m_BannerObject == null)
                        break;

                    PressBanner();
                    break;
                }
        }

        // Independently of the switch, any button whose object name contains "Player" is a confirm
        // slot.
        GameObject obj = iButton.gameObject;
        if (obj.name.Contains("Player"))
        {
            OnPressButtonConfirmPlayerSelect(obj.name);
        }
    }

    /// <summary>
    /// Locks this menu and the globe while the friend menu is open and hides the bonus effect; the
    /// close callback unlocks them and drops the friend reward, so it is offered once per load of
    /// the friend list.
    /// </summary>
    private void OnPressMapFriend()
    {
        Menu_MapFriend friend_menu = GUIManager.GetMenu<Menu_MapFriend>();
        if (friend_menu != null)
        {
            ControllerEnabled = false;
            m_MapCtrl.ControllerEnabled = false;
            m_MapCtrl.FlickRotate.Enable = false;

            m_MapFriendEff.SetActive(false);

            friend_menu.OpenPanel(this, m_CurrentFriend, m_QuestFriend.friends, m_QuestFriendReward, () =>
            {
                ControllerEnabled = true;
                m_MapCtrl.ControllerEnabled = true;
                m_MapCtrl.FlickRotate.Enable = true;

                // 報酬時は再度してオフ
                m_QuestFriendReward = null;

                ResetBanner();
            });
        }
    }

    /// <summary>
    /// クエストスタート
    /// </summary>
    private void OnPressButtonQuestStart()
    {
        // Clears the cached My and MyExt so stamina, box count and gold are requested fresh,
        // fetches consumables, and passes all three to GetBattleData. A quest needing more action
        // than the maximum stops with a dialog at each stage, since no recovery can make it
        // playable.
        if(m_QuestStartLock) return;

        Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
        Singleton<LocalCacheManager>.I.My.Clear();
        RequestMy(userMyModel =>
        {
            Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
            // クエストを選んだらデータベースを探す
            QuestDataModel quest = GetQuestDataModel(m_CurrentMode, m_SelectedDungeonInfo.dungeon_id, m_SelectedDungeonInfo.balloon_id, m_SelectedDungeonInfo.quest_id);

            if (quest.requiredAction > userMyModel.my.maxAction)
            {
                Dialog.OKDialog(Message.Common_msg.QUEST_OVER_MAX_ACTION);
                return;
            }

            Singleton<LocalCacheManager>.I.MyExt.Clear();
            RequestMyExt(userMyExtModel =>
            {
                if (quest.requiredAction > userMyModel.my.maxAction)
                {
                    Dialog.Open(
                        "ScaleIn",
                        GameString.GetString(Message.Common_msg.ERROR_012004),
                        DialogType: EX2D_DialogType.OK
                    );
                    return;
                }

                RequestConsumables(consumables =>
                {
                    if (quest.requiredAction > userMyModel.my.maxAction)
                    {
                        Dialog.Open(
                            "ScaleIn",
                            GameString.GetString(Message.Common_msg.ERROR_012004),
                            DialogType: EX2D_DialogType.OK
                        );
                        return;
                    }

                    GetBattleData(quest, userMyModel.my, userMyExtModel.myExt, consumables.consumables);
                });
            });
        });
    }

    /// <summary>
    /// Requests the special quest list and switches to SPECIAL_DUNGEONS in SPECIAL mode. Page
    /// MOVING and IsButtonLocked block repeated presses during the request; a failure restores the
    /// saved page, re-enables the map and, from the balloon page, the balloons, and goes to the
    /// opening menu on ERR_UNKNOWN.
    /// </summary>
    private void OnPressSpecialQuestStart()
    {
        SetActiveBanner(false);

        // Also returns when the special list is already open.
        if (m_CurrentPage == Page.MOVING || m_CurrentPage == Page.SPECIAL_DUNGEONS)
            return;

        ControllerEnabled = false;
        if (m_MapCtrl != null)
        {
            m_MapCtrl.ControllerEnabled = false;
            Balloon.SetActiveBalloons(false);
            // The town is pushed back by m_TownOffset while the list is shown over it.
            m_MapCtrl.SetTownLocalPosCurrent(m_TownOffset);
        }

        //　特殊ダンジョン一覧に移行できるようにする
        m_PagePrevSpecialDungeon = m_CurrentPage;

        m_CurrentPage = Page.MOVING; // 移動中
        IsButtonLocked = true;

        Singleton<HTTPRequest2>.I.RequestAPI<UserSpecialQuestModel>(
            "/quest/speciallist",
            result =>
        {
            ControllerEnabled = true;
            IsButtonLocked = false;

            ErrorCode result_code = result.GetErrorCode();
            switch (result_code)
            {
                case ErrorCode.NON_ERROR:
                    {
                        // 結果の取得
                        m_SpecialQuest = result;

                        // 削除
                        foreach (GameObject go in m_DungeonListItems)
                        {
                            // The old dungeon cells are destroyed before the special list is
                            // built.
                            Destroy(go);
                        }
                        m_DungeonListItems.Clear();

                        // セレクトエリア表示
                        m_CurrentPage = Page.SPECIAL_DUNGEONS;
                        m_CurrentMode = Mode.SPECIAL;

                        m_QuestSelect.SetActive(true);

                        // 特殊ダンジョン開放
                        string speech = string.Empty;
                        // An empty message leaves the speech empty.
                        if (!string.IsNullOrEmpty(m_SpecialQuest.msg))
                        {
                            speech = m_SpecialQuest.msg;
                        }

                        // FieldFaceのマスタデータはイベントクエスト使わないので設定決め打ち
                        m_QuestListDialog.SetData(
                            QuestListDialog.HEAD_CM_EVENT,
                            string.Empty,
                            speech,
                            9,
                            null);
                        // false here shows the sub-quest elements that OnPressButtonQuest hides
                        // with true.
                        m_QuestListDialog.PlaySubQuestTweener(false);
                        m_QuestTitle.gameObject.SetActive(false);

                        m_MapCtrl.FlickRotate.Enable = false;
                        m_MapCtrl.FlickRotate.enabled = false;

                        // 特殊ダンジョンの一覧表示
                        CreateSpecialDungeonScrollView(m_SpecialQuest);

                        HideSpecialButton();
                        SetTitle();
                        SetBgMask();
                    }
                    break;

                default:
                    {
                        // Only the page is restored; the mode set before the request is kept.
                        m_CurrentPage = m_PagePrevSpecialDungeon;
                        if (m_MapCtrl != null)
                        {
                            m_MapCtrl.ControllerEnabled = true;
                            m_MapCtrl.SetTownLocalPosCurrent(Vector3.zero);
                            if (m_PagePrevSpecialDungeon == Page.BALLOON_SELECT)
                            {
                                Balloon.SetActiveBalloons(true);
                            }
                        }
                        Dialog.ErrorDialog(result, (errorCode) =>
                        {
                            if (errorCode == ErrorCode.ERR_UNKNOWN)
                            {
                                Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Opening>(), ResetValues, null, null);
                            }
                        });
                    }
                    break;
            }
        });
    }

    /// <summary>
    /// 特殊ダンジョンのボタンが押された時
    /// </summary>
    /// <param name="iButton"></param>
    private void OnPressButtonSpecialDungeon(EX2D_Button iButton)
    {
        // iButton.id is the dungeon's position in m_SpecialQuest.dungeons, set by
        // CreateSpecialDungeonScrollView; the selection is replaced with balloon -1 and count 0,
        // and the dungeon's news information is attached to the dialog.
        if (m_QuestScrollViewHelper.ScrollView.IsScrolling())
        {
            return;
        }

        SetTitle();
        SetBgMask();

        // キャプションに特殊ダンジョンと入れる
        SetCaption(true, GameString.GetString(Message.Common_msg.QUEST_SPECIAL));

        // ダンジョン選択画面の破棄
        foreach (GameObject go in m_DungeonListItems)
        {
            Destroy(go);
        }
        m_DungeonListItems.Clear();

        // 表示切り替え
        m_CurrentPage = Page.QUESTSELECT;

        // セレクトエリア表示
        m_QuestSelect.SetActive(true);

        // スピーチテキスト
        SpecialDungeonModel special = m_SpecialQuest.dungeons[iButton.id];
        if (!string.IsNullOrEmpty(special.msg))
        {
            m_QuestListDialog.SetSpeechText(special.msg);
        }

        CreateSpecialQuestScrollView(special.quests, special.name);

        //　クエスト情報の初期化
        m_SelectedDungeonInfo = new CurrentDungeonInfo();
        // A fresh selection object is used, so any quest chosen earlier is forgotten.
        m_SelectedDungeonInfo.dungeon_id = iButton.id;
        m_SelectedDungeonInfo.dungeon_name = special.name;
        m_SelectedDungeonInfo.balloon_id = -1;
        m_SelectedDungeonInfo.prev_dungeon_count = 0;

        HideSpecialButton();

        m_MapCtrl.ControllerEnabled = false;
        m_MapCtrl.FlickRotate.Enable = false;

        // ダンジョン詳細物添付
        m_QuestListDialog.SetEventInfoButton(true, special.NewsId, special.NewsTexture, special.NewsTextureVersion);
    }

    /// <summary>
    /// ダンジョンボタンが押された時
    /// </summary>
    /// <param name="iButton"></param>
    private void OnPressButtonDungeon(EX2D_Button iButton)
    {
        // Remembered so leaving the special list can put this dungeon id back into the selection.
        m_PrevButtonDungeon.id = iButton.id;

        // ダンジョン選択画面の破棄
        foreach (GameObject go in m_DungeonListItems)
        {
            Destroy(go);
        }
        m_DungeonListItems.Clear();

        // 表示切り替え
        m_CurrentPage = Page.BALLOON_SELECT;

        // Entering a dungeon always returns the menu to NORMAL mode.
        m_CurrentMode = Mode.NORMAL;

        // クエストデータの初期化
        if (m_SelectedDungeonInfo == null)
        {
            // The selection object is kept when it exists, so its quest and balloon fields stay
            // until overwritten.
            m_SelectedDungeonInfo = new CurrentDungeonInfo();
        }
        m_SelectedDungeonInfo.dungeon_id = iButton.id;

        m_QuestListItems = new List<GameObject>();
        m_QuestSelect.SetActive(false);

        //　タイトルの表示
        m_QuestTitle.SetActive(true);

        // The dungeon page has no sub-quest toggle until a quest list is built.
        ClearPressedActionSubQuestButton();

        // カメラの回転を止める
        m_MapCtrl.FlickRotate.Enable = false;

        NormalDungeonModel dungeon_model = m_NormalQuest.dungeons.Find(dmdl => dmdl.id == iButton.id);
        if (dungeon_model != null)
        {
            m_QuestTitle.Text.text = dungeon_model.name;
            m_QuestTitle.SetActive(true);

            // The clear label starts visible and is hidden as soon as any balloon holds a quest
            // whose userStatus is not 9.
            m_LabelSpriteClear.gameObject.SetActive(true);
            foreach (QuestBalloonModel balloon in dungeon_model.balloons)
            {
                QuestDataModel dataModel = balloon.quests.Find(qdm =>
                {
                    return qdm.userStatus != 9;
                });

                if (dataModel != null)
                {
                    m_LabelSpriteClear.gameObject.SetActive(false);
                    break;
                }
            }
        }

        m_PlayersLocator_Town.localScale = Vector3.one * 0.00001f;

        SetTitle();
        SetBgMask();
    }

    /// <summary>
    /// バルーンボタンが押された時
    /// </summary>
    /// <param name="iButton"></param>
    private void OnPressButtonBalloon(EX2D_Button iButton)
    {
        // A tap counts only if the finger moved at most 10 × (width / height) / (9 / 16) pixels;
        // on a 1080×1920 portrait screen that is 10, on 1920×1080 landscape about 31.6.
        Vector3 swipe_pos = mPrevInputPosition - mBeginInputPosition;
        if (swipe_pos.magnitude > 10f * (float)Screen.width / (float)Screen.height / (9f / 16f))
        {//スワイプ中のボタン押下は無視
            return;
        }
        
        // AttackWait is true while MoveMapModel walks the player, so balloon taps during a walk
        // are dropped.
        if(m_CacheAnimator.GetBool("AttackWait")){//ボタンタップ中に別バルーンをタップした際の不正動作防止
            return;
        }
        
        //　表示切り替え
        m_CurrentPage = Page.QUESTSELECT; // ページ切り替え

        m_CurrentMode = Mode.NORMAL;

        var current_dungeon_count = m_AreaModel.dungeonids.Count;
        int dungeon_index = m_SelectedDungeonInfo.dungeon_id;

        if (dungeon_index >= m_NormalQuest.dungeons.Count)
        {
            dungeon_index = 0;
        }

        ListItemQuestBalloon item_balloon = iButton.GetComponent<ListItemQuestBalloon>();

        // クエスト情報の初期化
        m_SelectedDungeonInfo.balloon_id = item_balloon.BalloonId;
        // The current dungeon count is saved with the balloon, so LoadAPIData can later tell
        // whether dungeons were added.
        m_SelectedDungeonInfo.prev_dungeon_count = current_dungeon_count;

        // タイトルの非表示
        m_QuestTitle.SetActive(false);
        m_SpecialQuestTitle.SetActive(false);

        ControllerEnabled = false;
        m_MapCtrl.ControllerEnabled = false;
        GUIManager.GetMenu<Menu_Footer>().ControllerEnabled = false;


        Vector3 from = m_PlayersLocator_Town.position;
        Vector3 to = iButton.transform.position;

        Vector3 pull = to + (to - from).normalized * -80;
        pull.y = to.y - 100;
        pull.z = to.z - 30;

        m_PlayersLocator_Town.localScale = Vector3.one * 0.00001f;

        HideSpecialButton();

        // 最初から最後まで実行するメソッド
        var AllFunc = new System.Action(() =>
        {
            // Gives input back to this menu and the footer but keeps the map controller off, hides
            // the town player and clears the movement flags.
            ControllerEnabled = true;
            m_MapCtrl.ControllerEnabled = false;
            GUIManager.GetMenu<Menu_Footer>().ControllerEnabled = true;
            m_PlayersLocator_Town.localScale = Vector3.one * 0.00001f;
            m_PlayersLocator_Town.localRotation = Quaternion.Euler(0, 180, 0);

            // プレイヤーのアクション
            m_CacheAnimator.SetBool("AttackWait", false);
            m_CacheAnimator.SetBool("IsMoving", false);
        });

        // Townが使われた時のメソッド
        var FuncTown = new System.Action(() =>
        {
            // 表示切り替え
            m_QuestSelect.SetActive(true);
            // The quest list for the tapped balloon comes from CurrentBalloonList; the event info
            // shown is that of the first normal dungeon.
            m_MapCtrl.SetTownLocalPosCurrent(m_TownOffset);
            Balloon.SetActiveBalloons(false);

            QuestBalloonModel balloon_model = m_MapCtrl.CurrentBalloonList[item_balloon.BalloonId];

            CreateNormalQuestScrollView(balloon_model.quests, balloon_model.name,
                balloon_model.msg,
                balloon_model.charaId);

            // ダンジョン情報物添付
            NormalDungeonModel normalDungeon = m_NormalQuest.dungeons[0];
            m_QuestListDialog.SetEventInfoButton(true, normalDungeon.NewsId, normalDungeon.NewsTexture, normalDungeon.NewsTextureVersion);

            if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType()))
            {
                if (Singleton<UITutorialManager>.I.IsMatchButton(iButton.name))
                {
                    Singleton<UITutorialManager>.I.Next();
                }
            }
        });

        // Both run straight away, the reset before the list is built.
        AllFunc();
        FuncTown();

        SetBgMask();
    }

    /// <summary>
    /// クエストボタンが押された
    /// </summary>
    /// <param name="iButton"></param>
    private void OnPressButtonQuest(EX2D_Button iButton)
    {
        // Coming-soon entries and quests disabled for this app version stop here with a dialog,
        // the latter offering the store. Otherwise the quest is recorded, the page goes MOVING,
        // other cells slide left and the chosen cell flies to the dialog's locator in 0.25 s;
        // completion builds the confirm screen and sets CONFIRM.
        if (m_QuestScrollViewHelper.ScrollView.IsScrolling())
        {
            return;
        }

        // チュートリアル中はスルー
        if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType()))
        {
            if (Singleton<UITutorialManager>.I.IsMatchButton("ButtonQuest"))
            {
                Singleton<UITutorialManager>.I.Next();
            }
        }

        // キャンペーン等表示切り替え
        string questName = iButton.GetComponent<ListItemQuest>().TextQuestName.text;
        // A coming-soon quest is recognised only by its displayed name containing the coming-soon
        // text.
        if (questName.Contains(GameString.GetString(Message.Common_msg.COMING_SOON_QUESTNAME)))
        {
            Dialog.Open(
                "ScaleIn",
                GameString.GetString(Message.Common_msg.COMING_SOON_MSG),
                DialogType: EX2D_DialogType.OK,
               callBack: (EX2D_DialogButtonType type) => { }
            );
            return;
        }

        QuestDataModel quest = GetQuestDataModel(m_CurrentMode, m_SelectedDungeonInfo.dungeon_id, m_SelectedDungeonInfo.balloon_id, iButton.id);
        if (!quest.enableFlag)
        {
            Dialog.Open(
                "None",
                GameString.GetString(Message.Common_msg.QUEST_VERSION_NOT_AVAILABLE),
                DialogType: EX2D_DialogType.YESNO,
                callBack: (EX2D_DialogButtonType ret) =>
                {
                    if (ret == EX2D_DialogButtonType.YES)
                    {
                        Native.LaunchMyselfMarket();
                    }
                }
            );
            return;
        }

        // 選んだクエストの情報を持っておく
        m_SelectedDungeonInfo.quest_id = iButton.id;
        m_SelectedDungeonInfo.quest_name = iButton.GetComponent<ListItemQuest>().TextQuestName.text;

        //　現在のページ情報
        m_CurrentPage = Page.MOVING;
        ControllerEnabled = false;

        m_SelectQuestItem = iButton.transform;

        // ボタンのスクロール
        ScrollCellAnimation(m_QuestListItems, CELL_SCROLL_TYPE.CENTER_TO_LEFT);

        var scrollHandler = m_QuestScrollViewHelper.GetComponent<ScrollViewOrientationHandler>();
        if (scrollHandler != null)
        {
            // Orientation changes stop re-laying the list while the chosen cell sits outside it;
            // BackButtonLogic turns this back on.
            scrollHandler.EnableHelperChange = false;
        }

        // The chosen cell is moved under the dialog's locator and onto its layer before the tween,
        // so it is drawn with the dialog rather than clipped with the list.
        m_SelectQuestItem.parent = m_QuestListDialog.SelectQuestItemLocator;
        GameObjectExtension.SetLayer(m_SelectQuestItem.gameObject, m_QuestListDialog.SelectQuestItemLocator.gameObject.layer);
        var locator = m_QuestListDialog.SelectQuestItemLocator;
        iTween.MoveTo(m_SelectQuestItem.gameObject, iTween.Hash(
            "x", locator.position.x,
            "y", locator.position.y,
            "z", locator.position.z,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInOutQuart,
            "oncomplete", new System.Action(() =>
            {
                ConfirmSetting();

                ControllerEnabled = true;
                // The moved cell's collider is off on the confirm page so it cannot be pressed
                // again.
                m_SelectQuestItem.collider.enabled = false;

                m_CurrentPage = Page.CONFIRM;

                SetBgMask();
            })));

        m_QuestListDialog.transform.FindChild("Description").localPosition = new Vector3(0, 0, -650);

        // 吹き出し、報酬リストを隠す
        m_QuestListDialog.PlaySubQuestTweener(true);

        // 表示切り替え
        m_QuestTitle.SetActive(false);
        m_HelpSelect.SetActive(true);

        SetTitle();
        HideSpecialButton();

        //　SE再生
        Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click);
    }

    /// <summary>
    /// Shows the selected dungeon's recipe with the background mask and town offset, and undoes
    /// both when the recipe menu calls back; a dungeon id not in m_NormalQuest does nothing.
    /// </summary>
    private void OnPressButtonRecipe()
    {
        var dungeon_model = m_NormalQuest.dungeons.Find(model => model.id == m_SelectedDungeonInfo.dungeon_id);
        if (dungeon_model == null)
        {
            return;
        }

        ControllerEnabled = false;
        bgMask.SetActive(true);

        m_MapCtrl.SetTownLocalPosCurrent(m_TownOffset);

        GUIManager.GetMenu<Menu_RecipeDetail>().init(dungeon_model.recipe, () =>
        {
            ControllerEnabled = true;
            bgMask.SetActive(false);
            m_MapCtrl.SetTownLocalPosCurrent(Vector3.zero);
        });
    }

    /// <summary>
    /// Turns a name like "Player2" into slot 1 and moves that slot to the front of
    /// m_PartySelectedIndex, so it becomes the first character and the old first becomes second,
    /// e.g. {0, 1, 2} with Player3 gives {2, 0, 1}.
    /// </summary>
    private void OnPressButtonConfirmPlayerSelect(string btnName)
    {
        var playerIndex = -1;
        if (!Int32.TryParse(btnName.Replace("Player", String.Empty), out playerIndex))
        {
            Debug.LogError("Can't parse confirm player button index : " + btnName);
            return;
        }
        playerIndex -= 1;
        // Only slots 0 to 2 exist; "Player4" and above are logged and ignored.
        if (playerIndex > 2)
        {
            Debug.LogError("Can't parse confirm player button index : " + btnName);
            return;
        }

        int idx = m_PartySelectedIndex.FindIndex((e) => { return e == playerIndex; });
        if (idx < m_ConfirmPlayers.Count)
        {
            m_PartySelectedIndex.RemoveAt(idx);
            m_PartySelectedIndex.Insert(0, playerIndex);
        }

        SetConfirmSelectionIcons();
    }

    /// <summary>
    /// Acts only on the dungeon map with an area model: a positive bannerNewsId opens that news in
    /// the web view with flick rotation off until it closes, otherwise the banner's link type
    /// decides the target.
    /// </summary>
    void PressBanner()
    {
        if (CurrentPage != Page.DUNGEONSELECTMAP) return;
        if (m_AreaModel == null) return;

        if (m_AreaModel.bannerNewsId > 0)
        {
            // ON WEBVIEW
            m_MapCtrl.FlickRotate.Enable = false;
            GUIManager.GetMenu<Menu_WebView>().OnCloseCallback = () =>
            {
                m_MapCtrl.FlickRotate.Enable = true;
            };
            GUIManager.GetMenu<Menu_WebView>().OpenAsNews(m_AreaModel.bannerNewsId);
        }
        else
        { // ON SPECIAL LINK
            GoToBannerLink();
        }

    }

    /// <summary>
    /// Hides the banner and follows the area's banner link to gacha, shop, multiplay lobby, special
    /// quests or the tower list; other link types do nothing beyond hiding the banner.
    /// </summary>
    private void GoToBannerLink()
    {
        SetActiveBanner(false);
        switch (m_AreaModel.bannerLinkType)
        {
            case HomeBannerLinkType.GACHA:
                {
                    Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Gacha>(), OnCompleteFadeOut, null,
                                                         bgName:GUIBgManager.GachaScene);
                    break;
                }
            case HomeBannerLinkType.SHOP:
                {
                    // The shop opens without its own background, and its escape event transitions
                    // back to this menu on bg_02.
                    var shop_menu = GUIManager.GetMenu<Menu_Shop>();
                    shop_menu.EnableBackground(false);

                    GUIManager.CloseFooter();
                    shop_menu.EscapeEvent = () => {
                        Singleton<GUIBgManager>.I.Transition(shop_menu, this, () => { }, null, "bg_02");
                    };
                    Singleton<GUIBgManager>.I.Transition(this, shop_menu, () => 
                    {
                        OnCompleteFadeOut();
                        // スペシャル遷移の前にFooter開くとAPI遵守した場合null例外食らう
                        GUIManager.OpenFooter(
                            shop_menu, 
                            LayerMaskDef.GUIOverClip, 
                            () => shop_menu.OnEscape(), 
                            null);
                    }, null, "bg_02");
                    break;
                }
            case HomeBannerLinkType.MULTIQUEST:
                {
                    PressCoopButton();
                    break;
                }
            case HomeBannerLinkType.EVENTQUEST:
                {
                    OnPressSpecialQuestStart();
                    break;
                }
            case HomeBannerLinkType.EVENTTOWER:
                {
                    OnPressButtonEventTower(null);
                    break;
                }
        }
    }

    /// <summary>
    /// Read from the user home data; false blocks the multiplay lobby and offers the store instead.
    /// </summary>
    private bool m_CanMultiPlay = true;

    /// <summary>
    /// When multiplay is unavailable a yes/no dialog offers the store; otherwise the banner is
    /// hidden and the lobby select opens.
    /// </summary>
    private void PressCoopButton(){

        if (!m_CanMultiPlay)
        {
            Dialog.Open(
                    "None",
                    GameString.GetString(Message.Common_msg.COOP_MIN_STABLE_VERSION_DIALOG_MSG),
                    DialogType: EX2D_DialogType.YESNO,
                    callBack: (EX2D_DialogButtonType ret) =>
                    {
                        if (ret == EX2D_DialogButtonType.YES)
                        {
                            Native.LaunchMyselfMarket();
                        }
                    }
                );
            return;
        }
        
        SetActiveBanner(false);
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_LobbySelect>(), OnCompleteFadeOut, null);
    }

    public void OnCompleteFadeOut()
    {

    }

    /// <summary>
    /// Builds m_PartySelectedIndex from saved character ids: entry 0 is the slot holding
    /// firstCharaId or slot 0, entry 1 the slot holding secondCharaId or the other of slots 0 and
    /// 1, entry 2 the lowest of 0, 1, 2 not yet used. E.g. slot ids {7, 8, 9}, first 9, second 7
    /// give {2, 0, 1}; with neither found the result is {0, 1, 2}.
    /// </summary>
    private void SetSelectedIndex(int firstCharaId, int secondCharaId)
    {
        // Searches cover at most three slots even when more confirm buttons exist.
        int availableSize = Mathf.Min(m_ConfirmPlayers.Count, 3);

        for (int i = 0; i < 3; i++)
        {
            m_PartySelectedIndex[i] = -1;
        }

        bool first_char_found = false;
        for (int i = 0; i < availableSize; i++)
        {
            if (m_ConfirmPlayers[i].charaId == firstCharaId)
            {
                m_PartySelectedIndex[0] = i;
                first_char_found = true;
                break;
            }
        }
        if (!first_char_found)
        {
            m_PartySelectedIndex[0] = 0;
        }

        bool second_char_found = false;
        for (int i = 0; i < availableSize; i++)
        {
            if (m_ConfirmPlayers[i].charaId == secondCharaId)
            {
                m_PartySelectedIndex[1] = i;

                // When the first character was missing and the second is in slot 0, the first
                // defaults to slot 1 so both do not claim slot 0, e.g. giving {1, 0, 2}.
                if (!first_char_found && i == 0)
                {
                    m_PartySelectedIndex[0] = 1;
                }

                second_char_found = true;
                break;
            }
        }

        if (!second_char_found)
        {
            if (m_PartySelectedIndex[0] == 0)
            {
                m_PartySelectedIndex[1] = 1;
            }
            else
            {
                m_PartySelectedIndex[1] = 0;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            if (!m_PartySelectedIndex.Contains(0))
            {
                m_PartySelectedIndex[2] = 0;
            }
            else if (!m_PartySelectedIndex.Contains(1))
            {
                m_PartySelectedIndex[2] = 1;
            }
            else
            {
                m_PartySelectedIndex[2] = 2;
            }
        }
    }

    /// <summary>
    /// 確認画面
    /// </summary>
    private void ConfirmSetting()
    {
        // これ気をつける　こけて戻る　動いたカメラで2重にだしちゃう
        // プレイヤーキャラのモデルの配置
        DrawPlayerModels();

        // キャラクターの選択。Userのデータと今装備しているユーザーの名前が一致したら、赤枠とかつける
        SetSelectedIndex(Singleton<UserSettings>.I.FirstCharacterId, Singleton<UserSettings>.I.SecondCharacterId);

        // Party models and the saved first and second choice are set first; then the help area
        // gives way to the confirm area on the GUIOverClip layer, the selection icons are drawn,
        // titles are hidden and synergy is filled in.
        m_HelpSelect.SetActive(false);
        m_Confirm.SetActive(true);
        GameObjectExtension.SetLayer(m_Confirm, LayerMaskDef.GUIOverClip);

        SetConfirmSelectionIcons();
        HideTitle();
        m_QuestTitle.SetActive(false);

        SetConfirmSynergy();
    }

    /// <summary>
    /// Uses the quest's field synergy list. When it is empty or its first entry has material 0,
    /// every slot's synergy UI is cleared and hidden. Otherwise each slot looks up its character's
    /// weapon, head and body materials in the list; a material with no entry gets a zero-rate
    /// placeholder, and a missing head or body clears that part.
    /// </summary>
    private void SetConfirmSynergy()
    {
        // マスターデータのクエストモデルを取得。ダンジョンの種類から場合分け
        QuestDataModel quest = GetQuestDataModel(m_CurrentMode, m_SelectedDungeonInfo.dungeon_id, m_SelectedDungeonInfo.balloon_id, m_SelectedDungeonInfo.quest_id);
        // Works on a copy of the character list.
        var my_chars = m_CharaModel.charas.Clone();

        FieldSynergy team_single = null;
        if (quest.fieldSynergy != null && quest.fieldSynergy.Any())
        {
            team_single = quest.fieldSynergy.First();
        }

        foreach (var confirm in m_ConfirmPlayers)
        {
            if (team_single == null || team_single.material == 0)
            {
                confirm.SetWeaponSynergy(null, 0, WeaponParameter.TYPE.NONE);
                confirm.SetHeadSynergy(null, 0, null);
                confirm.SetBodySynergy(null, 0, null);
                confirm.SetActivemSynersyGroup(false);
            }
            else
            {
                confirm.SetActivemSynersyGroup(true);
                var chara = my_chars.Find(c => c.charaId == confirm.charaId);
                // A slot with no matching character or no weapon keeps the group visible and is
                // left with its previous values.
                if (chara == null || chara.weapon == null) continue;
                {
                    var weapon_synergy = quest.fieldSynergy.Find(s => s.material == chara.weapon.material);
                    if (weapon_synergy == null) {
                        weapon_synergy = new FieldSynergy(); 
                        weapon_synergy.material = 0;
                        weapon_synergy.rate = 0f;
                        Debug.Log("[SetConfrimSynergy:g] weapon is null");                        
                    }

                    confirm.SetWeaponSynergy(weapon_synergy, chara.weapon.material, chara.weapon.ToWeaponParameter().GetWeaponType());
                }

                if (chara.head != null)
                {
                    var head_synergy = quest.fieldSynergy.Find(s => s.material == chara.head.material);
                    if (head_synergy == null) { 
                        head_synergy = new FieldSynergy(); 
                        head_synergy.material = 0;
                        head_synergy.rate = 0f;
                        Debug.Log("[SetConfrimSynergy:g] head is null");
                    }
                    confirm.SetHeadSynergy(head_synergy, chara.head.material, chara.head.ToHeadParameter());
                }
                else
                {
                    confirm.SetHeadSynergy(null, 0, null);
                }

                if (chara.body != null)
                {
                    var body_synergy = quest.fieldSynergy.Find(s => s.material == chara.body.material);
                    if (body_synergy == null) {
                        body_synergy = new FieldSynergy(); 
                        body_synergy.material = 0;
                        body_synergy.rate = 0f;
                        Debug.Log("[SetConfrimSynergy:g] body is null");
                    }
                    confirm.SetBodySynergy(body_synergy, chara.body.material, chara.body.ToBodyParameter());
                }
                else
                {
                    confirm.SetBodySynergy(null, 0, null);
                }
            }
        }
    }

    /// <summary>
    /// プレイヤーモデルのアイコンをセットする
    /// 確認時のみ
    /// </summary>
    private void SetConfirmSelectionIcons()
    {
        // Clears every slot, then marks the slots named by entries 0 and 1 of m_PartySelectedIndex
        // as ONE and TWO and stores their character ids in UserSettings; entry 2 stays NONE.
        // Entries at or beyond the slot count are skipped.
        foreach (var confirm in m_ConfirmPlayers)
        {
            confirm.SetSelected(QuestPartyConfirmSelectButton.STATUS.NONE);
        }

        for (int i = 0; i < m_PartySelectedIndex.Count; i++)
        {
            var index = m_PartySelectedIndex[i];
            if (m_ConfirmPlayers.Count > index)
            {
                switch (i)
                {
                    case 0:
                        {
                            m_ConfirmPlayers[index].SetSelected(QuestPartyConfirmSelectButton.STATUS.ONE);
                            Singleton<UserSettings>.I.FirstCharacterId = m_ConfirmPlayers[index].charaId;
                        }
                        break;
                    case 1:
                        {
                            m_ConfirmPlayers[index].SetSelected(QuestPartyConfirmSelectButton.STATUS.TWO);
                            Singleton<UserSettings>.I.SecondCharacterId = m_ConfirmPlayers[index].charaId;
                        }
                        break;
                    default:
                        {
                            m_ConfirmPlayers[index].SetSelected(QuestPartyConfirmSelectButton.STATUS.NONE);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// タイトルの表示設定
    /// </summary>
    public void SetTitle()
    {
        // Clears the title text, so every page shows no title.
        this.TitleText = null; // 一旦title無し
    }

    /// <summary>
    /// 背景マスクを表示するか
    /// </summary>
    private void SetBgMask()
    {
        // Mask on for QUESTSELECT, CONFIRM and SPECIAL_DUNGEONS in NORMAL or SPECIAL mode, off for
        // every other combination.
        switch (m_CurrentPage)
        {
            case Page.QUESTSELECT:
            case Page.CONFIRM:
            case Page.SPECIAL_DUNGEONS:
                {
                    switch (m_CurrentMode)
                    {
                        case Mode.NORMAL:
                        case Mode.SPECIAL:
                            bgMask.SetActive(true);
                            break;
                        default:
                            bgMask.SetActive(false);
                            break;
                    }
                    break;
                }
            default:
                {
                    bgMask.SetActive(false);
                    break;
                }
        }
    }

    /// <summary>
    /// Walks back one page. The gift menu, and on the balloon page the recipe menu, take the press
    /// first. The map goes home; the balloon page closes the town and zooms out; the quest list
    /// returns to the special list or the balloons; the special list returns to the page saved
    /// before it; confirm puts the chosen cell back into the list; MOVING ignores the press.
    /// </summary>
    private void BackButtonLogic()
    {
        if (GUIManager.GetMenu<Menu_GiftItem>().gameObject.activeInHierarchy)
        {
            GUIManager.GetMenu<Menu_GiftItem>().OnEscape();
            return;
        }

        if (m_CurrentPage == Page.DUNGEONSELECTMAP)
        {
            // ダンジョン表示削除
            foreach (GameObject go in m_DungeonListItems)
            {
                Destroy(go);
            }

            m_DungeonListItems.Clear();
            HomeButtonLogic();
        }
        else if (m_CurrentPage == Page.BALLOON_SELECT)
        {
            if (GUIManager.GetMenu<Menu_RecipeDetail>().gameObject.activeInHierarchy)
            {
                GUIManager.GetMenu<Menu_RecipeDetail>().OnEscape();
                return;
            }
            // クエスト選択画面
            if (m_MapCtrl != null)
            {
                m_QuestTitle.SetActive(false);
                SetMapModelLocator(m_PlayersLocator_Map);
                var btn = m_SpecialButton.GetComponent<EX2D_Button>();
                // The special button is disabled while the zoom-out runs and enabled again in its
                // callback.
                btn.ButtonEnable = false;
                m_MapCtrl.CloseTown(m_MapCtrl.CurrentTownParam, () =>
                {
                });
                // カメラを引く
                m_MapCtrl.SetZoomArea(false, null, 0.5f, () =>
                {
                    // トップページに戻す
                    m_CurrentPage = Page.DUNGEONSELECTMAP;
                    // The page becomes DUNGEONSELECTMAP only when the zoom-out finishes, so it
                    // stays BALLOON_SELECT while the camera moves.
                    SetBgMask();
                    m_PlayersLocator_Town.localPosition = Vector3.zero;
                    Balloon.SetActiveBalloons(false);

                    btn.ButtonEnable = true;
                    m_MapCtrl.FlickRotate.enabled = true;
                    m_MapCtrl.enabled = true;
                    SetActiveBanner(true);
                });
            }
        }
        else if (m_CurrentPage == Page.QUESTSELECT)
        {
            if (m_CurrentMode == Mode.SPECIAL)
            {
                // 特殊ダンジョンのリストから切り替え
                CreateSpecialDungeonScrollView(m_SpecialQuest);
                // In SPECIAL mode the quest list is rebuilt as the dungeon list and the mode stays
                // SPECIAL.
                m_CurrentPage = Page.SPECIAL_DUNGEONS;
            }
            else
            {
                // 場所を戻す
                m_CurrentPage = Page.BALLOON_SELECT;

                // On the normal path the town view comes back with its balloons, the town offset
                // is cleared and the event buttons return.
                m_QuestListItems = new List<GameObject>();
                m_QuestSelect.SetActive(false);
                m_QuestTitle.SetActive(true);

                // ダンジョン詳細物非表示
                m_QuestListDialog.SetEventInfoButton(false, 0, string.Empty, 0);

                iTween.Stop(m_PlayersLocator_Town.gameObject);

                m_MapCtrl.SetTownLocalPosCurrent(Vector3.zero);

                Balloon.SetActiveBalloons(true);

                // 特殊ダンジョンの表示
                ShowSpecialButton();
            }
        }
        else if(m_CurrentPage == Page.SPECIAL_DUNGEONS)
        {
            // The page saved before the special list decides what comes back: the balloon page
            // restores town view, balloons and the remembered dungeon id, anything else unlocks
            // the globe and shows the banner.
            m_QuestListItems = new List<GameObject>();
           
            // 元に戻す
            m_CurrentPage = m_PagePrevSpecialDungeon;
            m_CurrentMode = Mode.NORMAL;

            m_QuestSelect.SetActive(false);
            m_QuestTitle.gameObject.SetActive(false);

            // ボタン
            ShowSpecialButton();

            if (m_MapCtrl != null)
            {
                if (m_PagePrevSpecialDungeon ==Page.BALLOON_SELECT)
                {
                    m_CurrentPage = Page.BALLOON_SELECT;
                    m_MapCtrl.ControllerEnabled = true;
                    Balloon.SetActiveBalloons(true);

                    m_MapCtrl.SetTownLocalPosCurrent(Vector3.zero);

                    m_QuestTitle.SetActive(true);

                    if (m_PrevButtonDungeon != null)
                    {
                        m_SelectedDungeonInfo.dungeon_id = m_PrevButtonDungeon.id;
                    }
                }
                else
                {
                    m_MapCtrl.ControllerEnabled = true;
                    m_MapCtrl.FlickRotate.Enable = true;
                    m_MapCtrl.FlickRotate.enabled = true;

                    SetActiveBanner(true);

                }
            }
        }
        else if (m_CurrentPage == Page.CONFIRM)
        {
            // プレイヤーモデルの破棄
            ResetPlayerModels();

            // The confirm area closes and the quest list returns in the state it had before the
            // quest was chosen.
            m_IsHelp = false;
            m_Confirm.SetActive(false);

            // 元に戻す
            m_CurrentPage = Page.QUESTSELECT;
            m_HelpSelect.SetActive(false);
            m_QuestSelect.SetActive(true);
            m_QuestTitle.SetActive(false);

            // ボタン
            HideSpecialButton();

            // The chosen cell is moved back into the scroll view; its current local position is
            // kept in tempCell while it is zeroed for layout, and after the list is re-laid it is
            // put back at tempCell and tweened to its own slot.
            m_SelectQuestItem.parent = m_QuestScrollViewHelper.ScrollView.LocatorTransform;

            var tempCell = m_SelectQuestItem.localPosition;
            Vector3 tempCellDestination = Vector3.zero;

            m_SelectQuestItem.ClearLocal();
            GameObjectExtension.SetLayer(m_SelectQuestItem.gameObject, LayerMaskDef.GUIClip);

            //スクロールビューをクエストにする
            var scrollHandler = m_QuestScrollViewHelper.GetComponent<ScrollViewOrientationHandler>();
            if (scrollHandler != null)
            {
                scrollHandler.EnableHelperChange = true;
                scrollHandler.Reposition();
            }

            // The cell's slot position is read after the list has been repositioned.
            var index = m_QuestScrollViewHelper.Items.FindIndex((item) => { return item == m_SelectQuestItem.gameObject; });
            tempCellDestination = m_QuestScrollViewHelper.GetItemPosition(index, true);

            OnOrientationChanged(OrientationManager.I.CurrentMode);
            m_QuestScrollViewHelper.UpdateScrollContentSize(0f, 0f);

            m_QuestScrollViewHelper.RepositionItems(m_SelectQuestItem);

            // The other cells slide back in from the right while the chosen one flies to its slot.
            ScrollCellAnimation(m_QuestListItems, CELL_SCROLL_TYPE.RIGHT_TO_CENTER);
            ControllerEnabled = false;

            m_QuestListDialog.PlaySubQuestTweener(false);
            m_SelectQuestItem.localPosition = tempCell;

            iTween.MoveTo(m_SelectQuestItem.gameObject, iTween.Hash(
                "position", tempCellDestination,
                "time", 0.25f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuart,
                "oncomplete", new System.Action(() =>
                {
                    // Input and the cell's collider come back only when the cell arrives, and the
                    // selection is dropped.
                    ControllerEnabled = true;
                    m_SelectQuestItem.collider.enabled = true;
                    m_SelectQuestItem = null;
                })));
        }
        else if (m_CurrentPage == Page.MOVING)
        {
            return;
        }

        SetTitle();
        SetBgMask();
    }


    /// <summary>
    /// Destroys and forgets the dungeon list cells.
    /// </summary>
    private void ClearDungeonMap()
    {
        // ダンジョン選択画面の破棄
        foreach (GameObject go in m_DungeonListItems)
        {
            Destroy(go);
        }

        m_DungeonListItems.Clear();
    }

    /// <summary>
    /// クエストスクロールビューの作成
    /// </summary>
    private void CreateNormalQuestScrollView(List<QuestDataModel> quests, string dungeonname, string msg, int charaId)
    {
        // ダンジョンのスクロールビューを削除
        m_QuestScrollViewHelper.Clear(true, false);
        // Replaces the quest list with one cell per quest, in reverse of the given order, each
        // button carrying its quest id. A non-negative charaId indexes the face parameter's id
        // table; a negative one passes -1 to the dialog.
        m_QuestListItems.Clear();

        // クエスト一覧
        string speech = string.Empty;
        int charaIndex = 0;
        speech = msg;
        if (charaId >= 0)
        {
            charaIndex = m_FaceParam.QuestCharactreIdListInt[charaId].id;
        }
        else
        {
            charaIndex = -1;
        }
        // Reverses a copy so the balloon's own quest list keeps its order.
        List<QuestDataModel> cloneQuests = quests.Clone(); // ←　文字化け表示が入れ替っているのをここ入れた所直った。
        cloneQuests.Reverse();
        for (int i = 0; i < cloneQuests.Count; i++)
        {
            GameObject go = Instantiate(m_ListItemQuestPrefab) as GameObject;
            go.gameObject.name = "ButtonQuest";

            QuestDataModel model = cloneQuests[i];

            ListItemQuest item_quest = go.GetComponent<ListItemQuest>();

            item_quest.SetData(Mode.NORMAL, model, model.addMsg, model.sub, model.compReward);

            m_QuestScrollViewHelper.AddItem(go, false, true);
            m_QuestListItems.Add(go);

            EX2D_Button btn = go.GetComponent<EX2D_Button>();
            if(btn){
                // Buttons call back into this menu, where OnButtonPressed routes "ButtonQuest" to
                // OnPressButtonQuest.
                btn.CallBackClass = this.gameObject;
                btn.id = model.id;
                btn.SetScaleSetting(btn.transform.localScale, btn.PressedScale);
            }
        }

        // Layout is refreshed and scrolled to the start before the cells slide in from the right.
        OnOrientationChanged(OrientationManager.I.CurrentMode);
        m_QuestScrollViewHelper.UpdateScrollContentSize(0f, 0f);
        m_QuestScrollViewHelper.ScrollView.ResetScrollPos();
        m_QuestScrollViewHelper.RepositionItems(null);
        ScrollCellAnimation(m_QuestListItems, CELL_SCROLL_TYPE.RIGHT_TO_CENTER);

        m_QuestListDialog.SetData(
        dungeonname,
        string.Empty,
        speech,
        charaIndex,
        null);

        m_QuestListDialog.PlaySubQuestTweener(false);

        // The sub-quest toggle is set from the original list; order does not matter to it.
        SetPressedActionSubQuestButton(quests);
    }

    /// <summary>
    /// 特殊ダンジョンのスクロールビューの作成
    /// </summary>
    /// <param name="special"></param>
    private void CreateSpecialDungeonScrollView(UserSpecialQuestModel special)
    {
        // ダンジョンのスクロールビューを削除
        m_QuestScrollViewHelper.Clear(true, false);
        // One cell per special dungeon with its list index as button id, using the texture variant
        // of Setup when the dungeon has a texture.
        m_QuestListItems.Clear();

        SetCaption(true, GameString.GetString(Message.Common_msg.QUEST_SPECIAL));

        for (int i = 0; i < special.dungeons.Count; i++)
        {
            var model = special.dungeons[i];
            GameObject go = Instantiate(m_ListItemDungeonPrefab) as GameObject;
            ListItemDungeon itme_dungeon = go.GetComponent<ListItemDungeon>();

            itme_dungeon.gameObject.transform.parent = m_QuestScrollViewHelper.ScrollView.gameObject.transform;

            if (string.IsNullOrEmpty(model.texture))
            {
                itme_dungeon.Setup(model.name, gameObject, "ButtonSpecialDungeon", i, 0);
            }
            else
            {
                itme_dungeon.Setup(model.name, model.texture, gameObject, "ButtonSpecialDungeon", i);
            }

            m_QuestScrollViewHelper.AddItem(itme_dungeon.gameObject, false, true);
            m_QuestListItems.Add(itme_dungeon.gameObject);
        }

        OnOrientationChanged(OrientationManager.I.CurrentMode);
        m_QuestScrollViewHelper.UpdateScrollContentSize(0f, 0f);
        m_QuestScrollViewHelper.ScrollView.ResetScrollPos();
        m_QuestScrollViewHelper.RepositionItems(null);
        ScrollCellAnimation(m_QuestListItems, CELL_SCROLL_TYPE.RIGHT_TO_CENTER);

        // スピーチ
        m_QuestListDialog.SetSpeechText(special.msg);

        // ダンジョン詳細
        m_QuestListDialog.SetEventInfoButton(false, 0, string.Empty, 0);

        ClearPressedActionSubQuestButton();
    }

    /// <summary>
    /// スペシャルダンジョンのタイトル用
    /// </summary>
    /// <param name="active"></param>
    /// <param name="text"></param>
    private void SetCaption(bool active, string text = null)
    {
        // Always hides the special title first; only NORMAL mode shows m_QuestTitle, replacing its
        // text when a non-empty one is given, and any other mode hides it.
        if (m_SpecialQuestTitle.gameObject.activeInHierarchy)
        {
            m_SpecialQuestTitle.SetActive(false);
        }

        switch (m_CurrentMode)
        {
            case Mode.NORMAL:
                {
                    m_QuestTitle.SetActive(active);

                    if (!string.IsNullOrEmpty(text))
                    {
                        m_QuestTitle.Text.text = text;
                    }
                    break;
                }
            default:
                {
                    m_QuestTitle.SetActive(false);
                    break;
                }
        }
    }

    /// <summary>
    /// 特殊クエストののクエストスクロールビューの作成
    /// </summary>
    private void CreateSpecialQuestScrollView(List<QuestDataModel> quests, string dungeonName)
    {
        // ダンジョンのスクロールビューを削除
        m_QuestScrollViewHelper.Clear(true, false);
        // Builds the special dungeon's quest list with cells in the given order, each button
        // carrying the quest id and calling back into this menu.
        m_QuestListItems.Clear();

        SetCaption(true, dungeonName);

        for (int i = 0; i < quests.Count; i++)
        {
            GameObject go = Instantiate(m_ListItemQuestPrefab) as GameObject;
            go.gameObject.name = "ButtonQuest";
            go.GetComponent<EX2D_Button>().CallBackClass = this.gameObject;
            go.GetComponent<EX2D_Button>().id = quests[i].id;
            go.transform.parent = m_QuestScrollViewHelper.ScrollView.gameObject.transform;

            ListItemQuest item_quest = go.GetComponent<ListItemQuest>();
            item_quest.SetData(Mode.SPECIAL, quests[i], quests[i].addMsg, quests[i].sub, quests[i].compReward);//ファイルは扱わずに全部入り。

            m_QuestScrollViewHelper.AddItem(go, false, true);
            m_QuestListItems.Add(go);

            EX2D_Button btn = go.GetComponent<EX2D_Button>();
            if (btn)
            {
                btn.SetScaleSetting(btn.transform.localScale, btn.PressedScale);
            }
        }

        OnOrientationChanged(OrientationManager.I.CurrentMode);
        m_QuestScrollViewHelper.UpdateScrollContentSize(0f, 0f);
        m_QuestScrollViewHelper.ScrollView.ResetScrollPos();
        ScrollCellAnimation(m_QuestListItems, CELL_SCROLL_TYPE.RIGHT_TO_CENTER);

        SetPressedActionSubQuestButton(quests);
    }

    /// <summary>
    /// The sub-quest toggle gets an action only when the list has ListItemQuest cells and at least
    /// one quest has a visible sub quest; otherwise the dialog receives null. The action flips
    /// every cell's draw group together.
    /// </summary>
    private void SetPressedActionSubQuestButton(List<QuestDataModel> quests)
    {
        // 追加クエストのスイッチングメソッドを作る
        Action change_details_action = null;

        // リストのインスタンスを作る
        var liq_list = m_QuestListItems.ConvertAll(item => item.GetComponent<ListItemQuest>()).FindAll(liq => liq != null);

        // クエストの中にサブクエストがあるかどうか
        bool is_sub_quest_exist = quests.Exists(q => q != null && q.sub != null && q.sub.Exists(s => s.IsVisible));

        if (liq_list != null && liq_list.Count > 0)
        {
            if (is_sub_quest_exist)
            {
                change_details_action = () =>
                {
                    liq_list.ForEach(q => q.SwitchDrawGrp());
                };
            }
        }

        m_QuestListDialog.SetPressedActionSubQuestButton(change_details_action);
    }

    private void ClearPressedActionSubQuestButton()
    {
        m_QuestListDialog.SetPressedActionSubQuestButton(null);
    }

    /// <summary>
    /// ダンジョン情報を取得
    /// </summary>
    /// <param name="dungeonid"></param>
    /// <param name="onComplete"></param>
    public void GetDungeonData(int dungeonid, System.Action<UserNormalQuestModel> onComplete)
    {
        // Requests the normal quest list for a dungeon into m_NormalQuest. For a real dungeon id
        // with a matching town, the town drag collider and object size follow that town's scroll
        // length. A single-dungeon result preloads its recipe textures.
        IsButtonLocked = true;

        Singleton<HTTPRequest2>.I.RequestAPI<UserNormalQuestModel>(
            "/quest/normallist",
            HTTP.MakePostParams2("dungeonId", dungeonid.ToString()),
            result =>
            {
                if (ReturnTitleWhenErrorOccured(result, CloseFaceUI))
                {
                    return;
                }

                IsButtonLocked = false;

                m_NormalQuest = result;

                if (dungeonid != -1 && WorldPartsParam!=null)
                {
                    var town = WorldPartsParam.TownList.Find(t => t.m_Id == dungeonid);
                    if (town != null)
                    {
                        // Town用コライダのスケール
                        m_DragTown.GetComponent<BoxCollider>().size = 
                            new Vector3(town.m_PartsParam.ScrollLength.x, town.m_PartsParam.ScrollLength.y, 1);
                        m_DragTown.ObjectSize = town.m_PartsParam.ScrollLength;

                        m_DragTown.Reset();
                    }
                }
                if (result.dungeons.Count == 1)
                {
                    Menu_RecipeDetail detail = GUIManager.GetMenu<Menu_RecipeDetail>();
                    detail.loadTextureInit(result.dungeons[0].recipe);
                }

                if (onComplete != null) onComplete(result);
            });
    }


    /// <summary>
    /// 報酬を受け取る
    /// </summary>
    public void RecieveReward(int rewardItemType, string rewardItemAttributes, string questName)
    {
        // A reward already waiting on the scene setting is kept and the banner hidden. With no
        // reward attributes any stale reward and previous quest are cleared and the banner is
        // shown on the top or map page. Otherwise a RewardModel is built from type and attributes,
        // with the quest name, and the banner is hidden.
        SceneSettingModel scene_setting = SceneManager.I.SceneSettingModel;
        if (scene_setting != null && scene_setting.Reward != null)
        {
            SetActiveBanner(false);
            return;
        }

        if (rewardItemAttributes == null)
        {
            if (scene_setting != null)
            {
                scene_setting.Reward = null;
                scene_setting.PreviousQuest = string.Empty;
            }
            
            
            if (CurrentPage == Page.TOP || CurrentPage == Page.DUNGEONSELECTMAP)
            {
                SetActiveBanner(true);
            }
        }
        else
        {
            if (scene_setting == null)
            {
                scene_setting = new SceneSettingModel();
            }

            scene_setting.Reward = new RewardModel(rewardItemType, rewardItemAttributes);
            scene_setting.PreviousQuest = questName;
            SetActiveBanner(false);
        }
    }

	/// <summary>
	/// キャラリストをdeck変数に格納
    /// ダンジョンの一覧を取得する。一度だけ
	/// </summary>
    private void RequestAndCacheModels(System.Action onComplete)
    {
        // Requests equipment, characters, the dungeon list and the current tower event one after
        // another, each only after the one before succeeds; an error in any of the first three
        // goes to LoadingErrorOccured and stops the chain. Finally the user home's multiplay flag
        // is read and the banner rebuilt before onComplete.
        Singleton<HTTPRequest2>.I.RequestAPI<EquipmentsModel>("/equipment/list", equipments =>
        {
            if (equipments.IsError())
            {
                LoadingErrorOccured(equipments);
                return;
            }
            m_EquipmentsModel = equipments;

            Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/list", chara =>
            { 	
                if (chara.IsError()) {
                    LoadingErrorOccured(chara);
                    return;
                }
                m_CharaModel = chara;
                Singleton<HTTPRequest2>.I.RequestAPI<DungeonidsModel>("/quest/dungeonlist", result_ids =>
                {
                    if (result_ids.IsError())
                    {
                        LoadingErrorOccured(result_ids);
                        return;
                    }

                    m_AreaModel = result_ids;
                    // Tips URL and title come with the dungeon list.
                    m_TipsURL = result_ids.tipsURL;
                    m_TipsTitle = result_ids.tipsTitle;

                    Singleton<HTTPRequest2>.I.RequestAPI<EventTowerCurrentEventModel>("/eventtower/currentevent", (current_event) =>
                    {
                        // use it when never error occured
                        m_EventTowerCurrentEventModel = current_event;

                        Singleton<LocalCacheManager>.I.UserHome.get((userHome) =>
                        {
                            m_CanMultiPlay = userHome.canMultiPlay;
                            ResetBanner();
                            if (onComplete != null) onComplete();
                        });
                    }, null, false);
                }, null, false);
            }, null, false);
        }, null, false);
    }

    /// <summary>
    /// Requests the quest friend list with buttons locked. On error, ERR_UNKNOWN returns to title
    /// and anything else goes home, both resetting the menu, and finishedCallback is not called.
    /// </summary>
    public void GetHelpDataOnce(System.Action finishedCallback)
    {
        IsButtonLocked = true;

        Singleton<HTTPRequest2>.I.RequestAPI<UserQuestFriendModel>(
               "/quest/friendlist",
               result =>
               {
                   IsButtonLocked = false;

                   ErrorCode result_code = result.GetErrorCode();
                   switch (result_code)
                   {
                       case ErrorCode.NON_ERROR:
                           {
                               m_QuestFriend = result;
                               if (finishedCallback != null) finishedCallback();
                           }
                           break;
                       default:
                           {
                               Dialog.ErrorDialog(result, (errorCode) =>
                               {
                                   if (errorCode == ErrorCode.ERR_UNKNOWN)
                                   {
                                       ReturnTitle(() =>
                                       {
                                           CloseFaceUI();
                                           ResetValues();
                                       });
                                   }
                                   else
                                   {
                                       ShowHome(ResetValues, true);
                                   }
                               });
                           }
                           break;
                   }
               });
    }

    private void CreateFriendOnMap()
    {
        // 参照し生成するフレンドをとりあえずクリア
        m_CurrentFriend = null;

        // まずはフレンド報酬を取得
        m_QuestFriendReward = m_QuestFriend.reward;

        // Both friend objects start hidden and are shown only after the chosen friend's resources
        // load.
        m_FriendLocator.gameObject.SetActive(false);
        m_MapFriend.gameObject.SetActive(false);
        m_MapFriend.transform.parent = m_MapCtrl.SphereMap.parent;

        if (m_QuestFriend == null)
            return;

        if (m_QuestFriend.friends.Count <= 0)
            return;

        // No friend is placed before the MULTI tutorial flag is set.
        if (!Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.MULTI))
        {
            return;
        }

        List<QuestFriendModel> friendModels = m_QuestFriend.friends;
        // The list is shuffled and its first entry used, so a random friend appears on each load.
        friendModels = UnityUtils.Shuffle<QuestFriendModel>(friendModels).ToList();
        QuestFriendModel help = friendModels.First();
        if (help == null) return;

        GameObject prefab = Resources.Load(CharacterGenerator.UIPlayerPrefabPath) as GameObject;
        if (prefab == null) return;
        GameObject go = Instantiate(prefab) as GameObject;
        prefab = null;

        if (go != null)
        {
            UIPlayer player_script = go.GetComponent<UIPlayer>();
            if (player_script != null)
            {
                List<LoadCommand> commands = new List<LoadCommand>();
                commands.AddRange(help.chara.GetLoadCommandList());

                Singleton<ResourceManager>.I.Load(commands, holders =>
                {
                    player_script.Init(help.chara, LayerMaskDef.GUIModel, null, null);

                    m_FriendLocator.SetCharacterGenerator(go, false);
                    GameObjectExtension.SetLayer(m_FriendLocator.gameObject, LayerMaskDef.GUIModel);
                    m_FriendLocator.transform.localRotation = Quaternion.Euler(new Vector3(0, 180f, 0));
                    // The friend model is scaled 180× and its locator turned 180° about y.
                    go.transform.localScale = Vector3.one * 180f;

                    m_CurrentFriend = help.Clone();

                    m_FriendLocator.gameObject.SetActive(true);
                    m_FriendLocator.GetComponent<EX2D_Button>().ButtonEnable = true;

                    m_MapFriend.gameObject.SetActive(true);
                });

                if (WorldPartsParam != null)
                {
                    m_FriendLocator.transform.localPosition = WorldPartsParam.FriendLocatorPos;
                }
            }
        }

        // The bonus effect is shown only while a friend reward exists.
        if (m_MapFriendEff != null)
        {
            m_MapFriendEff.SetActive(m_QuestFriendReward != null);
        }
    }

    /// <summary>
    /// Checks in order: quest exists, required action not above the maximum, item box not full,
    /// then stamina. Recovery is offered only when no battle token is pending and current action is
    /// below the requirement, and it calls RequestQuestBattle afterwards; e.g. requiredAction 10
    /// with CurrentAction 6 opens recovery, with 12 it requests directly.
    /// </summary>
    public void GetBattleData(QuestDataModel questData, MyModel myModel, MyExtModel myExtModel, List<ConsumableModel> consumables)
    {
        if (questData == null)
        {
            Dialog.ErrorDialog(Message.error_msg.ERR_UNKNOWN);
            return;
        }

        if (questData.requiredAction > myModel.maxAction)
        {
            Dialog.OKDialog(Message.Common_msg.QUEST_OVER_MAX_ACTION);
            return;
        }

        if (CheckAndWarningFullOfItem(myModel))
        {
            return;
        }

        if (string.IsNullOrEmpty(m_QuestBattleToken) && (questData.requiredAction > myModel.CurrentAction))
        {
            RecoverStaminaOrGuideToPurchaseGoldIfNeeded(
                questData,
                myExtModel,
                consumables,
                () =>
                {
                    RequestQuestBattle(questData);
                });
        }
        else
        {
            RequestQuestBattle(questData);
        }
    }

    /// <summary>
    /// Sends /quest/battle with the reused token, the selected quest id and partner id, and hands
    /// the token to DataTransferManager as well. Input stays locked until the response; the
    /// callback clears local battle saves and stores resource versions whatever the result.
    /// </summary>
    private void RequestQuestBattle(QuestDataModel questData)
    {
        if (LockQuestBattleRequest)
        {
            return;
        }

        m_QuestStartLock = true;

        Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
        LockQuestBattleRequest = true;

        var token = GetQuestBattleToken();
        Singleton<DataTransferManager>.I.BattleToken = token;

        ControllerEnabled = false;
        IsButtonLocked = true;

        Singleton<HTTPRequest2>.I.RequestAPI<UserBattleModel>(
               "/quest/battle",
               HTTP.MakePostParams2(
                   "token", token,
                   "questId", m_SelectedDungeonInfo.quest_id.ToString(),
                   "partnerId", m_SelectedDungeonInfo.partner_id.ToString()
               ),
               result =>
               {
                   BattleSaveHelper.ClearBattleSaves();
                   TutorialManager.ClearBattleTutorialLocalSave();

                   Singleton<DataTransferManager>.I.ResistAssetVersion = result.resist_version;

                   Singleton<DataTransferManager>.I.CharacterResourcesVersion = result.crabv;
                   Singleton<DataTransferManager>.I.GimmickResourcesVersion = result.grabv;

                   Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
                   LockQuestBattleRequest = false;
                   ControllerEnabled = true;
                   IsButtonLocked = false;

                   switch (result.GetErrorCode())
                   {
                       case ErrorCode.NON_ERROR:
                           {
                               // Success consumes the token, so the next quest start generates a
                               // new one.
                               m_QuestBattleToken = string.Empty;

                               if (!Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST))
                               {
                                   Native.TrackPageView(Native.PAGE_TUT, "Q1");
                               }
                               else if (!Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST2))
                               {
                                   Native.TrackPageView(Native.PAGE_TUT, "Q2");
                               }

                               // 戦闘中クラッシュ対応用。自動で戻せるボスの戦闘舞台まで
                               SerializeHelper.Serialize<CheckBattleExistSaveModel>
                                    (
                                        SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA,
                                         new CheckBattleExistSaveModel(
                                             token,
                                             m_SelectedDungeonInfo.quest_id.ToString(),
                                             m_SelectedDungeonInfo.partner_id.ToString(),
                                             result.tutorialFlag
                                         )
                                    );

                               // Saves the selected quest for the battle scene through
                               // DataTransferManager.
                               SetQuestInfo(m_SelectedDungeonInfo.partner_id.ToString(), m_SelectedDungeonInfo.quest_id.ToString());

                               // クエストに失敗した場合にクエストを破棄できるように、最後に開いたダンジョン情報をこの時点で保存する
                               m_PreviousDungeonInfo = m_SelectedDungeonInfo;

                               // 部屋のパーティ順にdeckをソート
                               List<CharaModel> sortedDeck = new List<CharaModel>();
                               // The deck is reordered to the party order: entry i is the
                               // character in confirm slot m_PartySelectedIndex[i], e.g. order {2,
                               // 0, 1} puts slot 2's character first. A slot index at or beyond
                               // the returned deck size logs and abandons the launch.
                               for (int i = 0; i < m_PartySelectedIndex.Count; i++)
                               {
                                   var index = m_PartySelectedIndex[i];
                                   if (result.deck.Count <= index)
                                   {
                                       Debug.LogError("invalid charaIndex : " + index);
                                       return;
                                   }
                                   var charaModel = result.deck.Find(c => c.charaId == m_ConfirmPlayers[index].charaId);
                                   sortedDeck.Add(charaModel);
                               }
                               result.deck = sortedDeck;

                               // 遷移先でUserBattleModelを使うのでここで登録
                               Singleton<DataTransferManager>.I.BattleData = result;
                               // The battle data is published before GetParameterIndex, which
                               // reads its deck for capture.
                               GetParameterIndex(result);

                               // チュートリアルでない場合は、チュートリアルのクエストをONにセットする
                               if (!Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST))
                               {
                                   Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.QUEST);
                               }

                               NetworkNative.unlockAchievement(result.achievement);

                               // Campaign markers on the quest cells are hidden once the battle is
                               // granted.
                               m_QuestListItems.ForEach(item =>
                               {
                                   ListItemQuest liq = item.GetComponent<ListItemQuest>();
                                   if (liq != null)
                                   {
                                       liq.SetActiveCampainGrp(false);
                                   }
                               });
                           }
                           break;
                       case ErrorCode.ERR_QUEST_LACK_ACTION:
                           {
                               // Lack of action re-reads MyExt and consumables, offers recovery,
                               // and retries this method with the kept token.
                               RequestMyExt(userMyExtModel =>
                               {
                                   RequestConsumables(consumables =>
                                   {
                                       RecoverStaminaOrGuideToPurchaseGoldIfNeeded(
                                                questData,
                                                userMyExtModel.myExt,
                                                consumables.consumables,
                                                () =>
                                                {
                                                    RequestQuestBattle(questData);
                                                }
                                            );
                                   });
                               });
                               
                               
                               m_QuestStartLock = false;
                           }
                           break;
                       case ErrorCode.ERR_QUEST_BOX_OVERFLOW:
                           {
                               Singleton<LocalCacheManager>.I.My.Clear();
                               RequestMy(userMyModel =>
                               {
                                   CheckAndWarningFullOfItem(userMyModel.my);
                               });
                               m_QuestStartLock = false;
                           }
                           break;
                       default:
                           {
                               Dialog.ErrorDialog(result, (errorCode) =>
                               {
                                   if (errorCode == ErrorCode.ERR_UNKNOWN)
                                   {
                                       ReturnTitle(CloseFaceUI);
                                   }
                               });
                               m_QuestStartLock = false;
                           }
                           break;
                   }
               });
    }

    /// <summary>
    /// Publishes a QuestInfo carrying the given quest id to DataTransferManager.
    /// </summary>
    public void SetQuestInfo(string partner_id, string quest_id)
    {
        partner_id = string.Empty;
        QuestInfo info = new QuestInfo();
        info.PartnerId = partner_id;
        info.QuestId = quest_id;
        Singleton<DataTransferManager>.I.QuestInfo = info;
    }

    /// <summary>
    /// ポーズ中のキャラ画像をキャプチャします
    /// 何も動きをさせず、キャプチャする前に静止画を返さなければならない。
    /// </summary>
    public void CaptureCharacter(List<GameObject> charas, System.Action oncomplete)
    {
        // Drops the existing player thumbnail atlas, then spawns a ThumbnailCreator from the
        // prefab to capture the given objects and run oncomplete.
        DynamicAtlas.RemoveAtlas(ConstantAtlasName.PLAYR_THUMB);

        GameObject thumbnail_go = GameObject.Instantiate(ThumbnailCreator) as GameObject;
        thumbnail_go.GetComponent<ThumbnailCreator>().Capture(charas, oncomplete);
    }

    /// <summary>
    /// Marks the first two battle entries as tutorial only when both match fixed values of
    /// mainEnemy, layoutNo and no (0 for the first, 1 for the second); lists shorter than two are
    /// left unchanged.
    /// </summary>
    private void CheckAndSetTutorialFlag(ref List<BattleDataModel> battle_data)
    {
        if (battle_data.Count < 2)
        {
            return;
        }

        bool set_quest_1 = false;
        BattleDataModel battle_data_1 = battle_data[0];
        if (battle_data_1.mainEnemy == 3 && battle_data_1.layoutNo == 1000 && battle_data_1.no == 0)
        {
            set_quest_1 = true;
        }

        bool set_quest_2 = false;
        BattleDataModel battle_data_2 = battle_data[1];
        if (battle_data_2.mainEnemy == 3 && battle_data_2.layoutNo == 1000 && battle_data_2.no == 1)
        {
            set_quest_2 = true;
        }

        if (set_quest_1)
        {
            if (set_quest_2)
            {
                battle_data_1.tutorial = true;
                battle_data_2.tutorial = true;
            }
        }
    }

    public void RecoverStaminaOrGuideToPurchaseGoldIfNeeded(
        QuestDataModel questData,
        MyExtModel myExtModel,
        List<ConsumableModel> consumables,
        System.Action onPurchased,
        System.Action onLack = null)
    {
        // With no consumables, or a total count of zero (e.g. counts {0, 0}), the gold recovery
        // dialog opens straight away.
        if (consumables == null)
        {
            _UseCristalForStaminaConfirm(questData, myExtModel, onPurchased);
            return;
        }

        int consumableCount = 0;
        foreach (var consumable in consumables)
        {
            consumableCount += consumable.count;
        }
        if (0 >= consumableCount)
        {
            _UseCristalForStaminaConfirm(questData, myExtModel, onPurchased);
            return;
        }

        // Otherwise the lack-stamina dialog offers gold, cancel or a specific consumable; each
        // choice resets and closes it before acting.
        Menu_LackStaminaDialog lackStaminaDialog = GUIManager.GetMenu<Menu_LackStaminaDialog>(true);
        if (null != lackStaminaDialog)
        {
            lackStaminaDialog.SetDelegates(() =>
            {
                lackStaminaDialog.Reset();
                lackStaminaDialog.ClosePanel("None");
                _UseCristalForStaminaConfirm(questData, myExtModel, onPurchased);
            }, () =>
            {
                lackStaminaDialog.Reset();
                lackStaminaDialog.ClosePanel("None");
            }, (consumable) =>
            {
                lackStaminaDialog.Reset();
                lackStaminaDialog.ClosePanel("None");
                _UseConsumableForStaminaConfirm(questData, consumable, onPurchased);
            });
            lackStaminaDialog.SetConsumables(consumables);
            lackStaminaDialog.OpenPanel("ScaleIn", true);
        }
        else
        {
            Debug.LogError("Menu_LackStaminaDialog not found.");
        }
    }

    /// <summary>
    /// Opens the stamina dialog with three actions: close; recover with gold when myExt.gold is at
    /// least RECOVER_GOLD_NUM, else ask whether to open the shop; close.
    /// </summary>
    private void _UseCristalForStaminaConfirm(QuestDataModel questData, MyExtModel myExtModel, System.Action onPurchased)
    {
        Menu_FacebookStaminaDialog facebookStaminaDialog = GUIManager.GetMenu<Menu_FacebookStaminaDialog>();
        facebookStaminaDialog.SetDelegates(() =>
        {
            facebookStaminaDialog.OnEscape();
        }, () =>
        {
            if (myExtModel.gold >= MyExtModel.RECOVER_GOLD_NUM)
            {
                UseCristalForStamina(questData, onPurchased);
                GUIManager.GetMenu<Menu_FacebookStaminaDialog>().OnEscape();
            }
            else
            {
                string message = GameString.GetString(Message.Common_msg.QUEST_RECOVER_ACTION);

                Dialog.Open(
                                "FadeIn",
                                message,
                                DialogType: EX2D_DialogType.YESNO,
                                callBack: (button) =>
                                {
                                    if (button == EX2D_DialogButtonType.YES)
                                    {
                                        ShowShop(null);
                                        GUIManager.GetMenu<Menu_FacebookStaminaDialog>().OnEscape();
                                    }
                                }
                            );
            }
        }, () =>
        {
            GUIManager.GetMenu<Menu_FacebookStaminaDialog>().OnEscape();
        });
        facebookStaminaDialog.bgMaskColliderLayer = LayerMaskDef.GUIClip;
        facebookStaminaDialog.OpenPanel("ScaleIn", true);
    }

    /// <summary>
    /// Asks to use one of the chosen consumable; YES calls UseConsumableForStamina.
    /// </summary>
    private void _UseConsumableForStaminaConfirm(QuestDataModel questData, ConsumableModel consumable, System.Action onPurchased)
    {
        Dialog.Open(
                   "None",
                   string.Format(GameString.GetString(Message.Common_msg.CONFIRM_USE_CONSUMABLE), consumable.name, 1),
                   DialogType: EX2D_DialogType.YESNO,
                   callBack: (EX2D_DialogButtonType buttonType) => {
                       if (buttonType == EX2D_DialogButtonType.YES)
                       {
                           UseConsumableForStamina(questData, consumable.id, onPurchased);
                       }
                   }
               );
    }

    /// <summary>
    /// Opens the shop over this menu with its own footer and hides the confirm area and quest
    /// dialog. Escaping closes the shop; with a quest cell selected this menu's footer and confirm
    /// screen come back, otherwise the footer goes to the event tower list.
    /// </summary>
    public override void ShowShop(System.Action complete_fade_out=null){
        Menu_Shop shop_menu = GUIManager.GetMenu<Menu_Shop>();
        shop_menu.EnableBackground(true);
        shop_menu.OpenPanel("None", true);
        GUIManager.CloseFooter();
        GUIManager.OpenFooter(shop_menu, LayerMaskDef.GUIOverClip, () => shop_menu.OnEscape(), null);
        
        shop_menu.EscapeEvent = () => {
            shop_menu.ClosePanel("None");
            // スペシャル遷移の前にFooter開くとAPI遵守した場合null例外食らう
            GUIManager.CloseFooter();
             if(m_SelectQuestItem != null)
            {
                GUIManager.OpenFooter(this, BackButtonLogic, HomeButtonLogic);
                ConfirmSetting();
                m_QuestListDialog.gameObject.SetActive(true);
                m_SelectQuestItem.transform.localPosition = Vector3.zero;
            }
            else // 例えば書き換わった ショップの子：　ゴールド　から呼び出した場合
            {
                GUIManager.OpenFooter(GUIManager.GetMenu<Menu_EventTowerList>(), GUIManager.GetMenu<Menu_EventTowerList>().BackButtonAction, () =>
                {
                    ShowHome(null);
                });
            }
        };
           m_Confirm.SetActive(false);
           m_QuestListDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// m_StaminaReqLock refuses overlapping requests. A cached token for "/gold/useaction" is sent
    /// and cleared when the response arrives. Success updates cached My and MyExt and calls
    /// onPurchased after the OK dialog.
    /// </summary>
    public void UseCristalForStamina(QuestDataModel questData, System.Action onPurchased)
    {
        if (m_StaminaReqLock)
        {
            Debug.LogError("Multi Request. Operation was Igonored");
            return;
        }
        m_StaminaReqLock = true;

        IsButtonLocked = true;
        Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUIOverClip);

        Debug.Log("UseCristalForStamina");
        Singleton<HTTPRequest2>.I.RequestAPI<GoldUseModel>(
                "/gold/use",
                HTTP.MakePostParams2(
                    "type", "action",
                    "token", Singleton<LoginManager>.I.GenerateCachedToken("/gold/useaction")
                ),
                result =>
                {
                    m_StaminaReqLock = false;
                    IsButtonLocked = false;
                    Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
                    Singleton<LoginManager>.I.ClearCachedToken("/gold/useaction");
                    ErrorCode result_code = result.GetErrorCode();
                    switch (result_code)
                    {
                        case ErrorCode.NON_ERROR:
                            {
                                Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(result.my));
                                Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(result.myext));

                                Dialog.Open(
                                "None",
                                GameString.GetString(Message.Common_msg.RESULT_LVUP_CHARGE),
                                DialogType: EX2D_DialogType.OK,
                                callBack: (EX2D_DialogButtonType buttonType) =>
                                {
                                    if (onPurchased != null) onPurchased();
                                }
                                );
                            }
                            break;
                        default:
                            {
                                Dialog.ErrorDialog(result, (errorCode) =>
                                {
                                    if (errorCode == ErrorCode.ERR_UNKNOWN)
                                    {
                                        ReturnTitle(CloseFaceUI);
                                    }
                                });
                            }
                            break;
                    }
                });
    }

    /// <summary>
    /// Same flow for a consumable; the token key includes the id, e.g. "/consumable/use5" for id 5,
    /// so each consumable has its own cached token. Success also updates cached consumables.
    /// </summary>
    public void UseConsumableForStamina(QuestDataModel questData, int consumableId, System.Action onPurchased)
    {
        if (m_StaminaReqLock)
        {
            Debug.LogError("Multi Request. Operation was Igonored");
            return;
        }
        m_StaminaReqLock = true;

        IsButtonLocked = true;
        Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUIOverClip);

        Debug.Log("UseStaminaPotion");
        Singleton<HTTPRequest2>.I.RequestAPI<ConsumableUseModel>(
                "/consumable/use",
                HTTP.MakePostParams2(
                    "id", consumableId.ToString(),
                    "token", Singleton<LoginManager>.I.GenerateCachedToken("/consumable/use" + consumableId.ToString())
                ),
                result =>
                {
                    m_StaminaReqLock = false;
                    IsButtonLocked = false;
                    Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
                    Singleton<LoginManager>.I.ClearCachedToken("/consumable/use" + consumableId.ToString());

                    ErrorCode result_code = result.GetErrorCode();
                    switch (result_code)
                    {
                        case ErrorCode.NON_ERROR:
                            {
                                Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(result.my));
                                Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(result.myext));
                                Singleton<LocalCacheManager>.I.Consumables.Update(new ConsumableModels(result.consumables));

                                Dialog.Open(
                                "None",
                                GameString.GetString(Message.Common_msg.RESULT_LVUP_CHARGE),
                                DialogType: EX2D_DialogType.OK,
                                callBack: (EX2D_DialogButtonType buttonType) =>
                                {
                                    if (onPurchased != null) onPurchased();
                                });
                            }
                            break;
                        default:
                            {
                                Dialog.ErrorDialog(result, (errorCode) =>
                                {
                                    if (errorCode == ErrorCode.ERR_UNKNOWN)
                                    {
                                        ReturnTitle(CloseFaceUI);
                                    }
                                });
                            }
                            break;
                    }
                });
    }

    /// <summary>
    /// Loads each enemy model plus the parameter index bundle, then stores the parameter index and
    /// gimmick data on DataTransferManager. It finds each deck character's skeleton on the scroll
    /// ring, fades out, releases the map, spreads and captures the models, and goes to the talk or
    /// battle as CapcherCharactersAndGoBattleScene does.
    /// </summary>
    public void GetParameterIndex(UserBattleModel userBattle)
    {
        List<LoadCommand> commands = new List<LoadCommand>();

        if (userBattle.battle.enemyModels != null)
        {
            foreach (EnemyModel ene in userBattle.battle.enemyModels)
            {
                commands.Add(new LoadCommand(ene.model, ene.modelVersion));
            }
        }

        commands.Add(new LoadCommand(userBattle.parameterIndexPath, userBattle.parameterIndexCK, userBattle.parameterIndexVersion));

        // キャラクター・ギミックのパラメータ
        Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
        Singleton<ResourceManager>.I.Load(commands, holders =>
        {
            // Gimmick and gimmick type data are read from the same parameter index holder.
            Singleton<DataTransferManager>.I.ParameterIndex = (ParameterIndex)holders[userBattle.parameterIndexPath].Resource;
            Singleton<DataTransferManager>.I.GimmickData = holders[userBattle.parameterIndexPath].GetAssetByType(typeof(GimmickParameter));
            Singleton<DataTransferManager>.I.GimmickTypeData = holders[userBattle.parameterIndexPath].GetAssetByType(typeof(GimmickTypeParameter));

            List<GameObject> capture_charas = new List<GameObject>();
            foreach (var chara in Singleton<DataTransferManager>.I.BattleData.deck)
            {
                UnityEngine.Transform locator = ScrollRing.Transforms.Find(t => t.GetComponentInChildren<UIPlayer>().CharaModel.charaId == chara.charaId);
                capture_charas.Add(locator.GetComponentInChildren<CharacterGenerator>().SkeletonClone);
            }

            Singleton<GUIBgManager>.I.FadeOut(() =>
            {
                Singleton<GUIManager>.I.DispLoadingTips(true, "GO_QUEST");

                // マップのリソースリリース
                m_MapCtrl.ReleaseDungeonList();
                m_MapCtrl.DestroyTown();
                m_MapCtrl.Reset();

                if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType()))
                {
                    Singleton<UITutorialManager>.I.CloseTutObjects();
                    Singleton<UITutorialManager>.I.Current = null;
                }

                // キャラクターのキャプチャ
                foreach (var chara in Singleton<DataTransferManager>.I.BattleData.deck)
                {
                    UnityEngine.Transform locator = ScrollRing.Transforms.Find(t => t.GetComponentInChildren<UIPlayer>().CharaModel.charaId == chara.charaId);

                    // 動かしておく
                    locator.GetComponentInChildren<CharacterGenerator>().PauseBlink();

                    // Locators are spread for capture: x is multiplied by 5 and y set to 800, e.g.
                    // x 40 becomes 200.
                    Vector3 pos = locator.localPosition;
                    pos.x = pos.x * 5f;
                    pos.y = 800;
                    locator.localPosition = pos;
                }

                foreach (var capture_chara in capture_charas)
                {
                    capture_chara.transform.localPosition += Vector3.one * 200f;
                    capture_chara.GetComponent<SkinnedMeshRenderer>().localBounds = new Bounds(new Vector3(0f, 1.5f, 0f), Vector3.one);
                }

                CaptureCharacter(capture_charas, () =>
                {
                    ClosePanel("None");

                    Singleton<DataTransferManager>.I.BattleType = DataTransferManager.BATTLE_TYPE.NORMAL;
                    if (Singleton<CoopManager>.I != null)
                    {
                        Singleton<CoopManager>.I.IsCoop = false;
                    }
                    
                    Singleton<LocalCacheManager>.I.UserHome.Clear();

                    // 戦闘前会話処理差し込み
                    // 会話があったら入る Menu_Talk辺りに送る
                    if (userBattle.pretalkevent != 0)
                    {
                        Menu_Talk talkmenu = GUIManager.GetMenu<Menu_Talk>();
                        talkmenu.SetExtendValue(new[] { userBattle.pretalkevent, userBattle.pretalkeventVersion });
                        talkmenu.NextMenu = Menu_Talk.NEXT_MENU.BATTLE;
                        ClosePanel("None");
                        Menu_Face face = GUIManager.GetMenu<Menu_Face>();
                        face.ClosePanel("None");

                        talkmenu.OpenPanel("None", true);
                        Singleton<GUIBgManager>.I.SetBgBlack();
                    }
                    else
                    {
                        Singleton<Sounds>.I.UnloadUIBGM();
                        Singleton<SceneManager>.I.Load(SceneManager.Scene.Battle);
                    }
                });
            });
        });
    }

    /// <summary>
    /// Goes to battle at once when the environment model file exists; otherwise opens the progress
    /// menu, loads the model at version 1 once the menu has opened, then fades the progress out and
    /// changes scene.
    /// </summary>
    private void LoadMapAndChangeScene()
    {
        string modelName = Singleton<DataTransferManager>.I.BattleData.environment.modelName;

        if (Singleton<ResourceManager>.I.CheckFileExists(modelName)){
            // マップメッシュあり
            ToChangeBattleScene();
        }
        else
        {
            // メッシュのロード処理
            List<LoadCommand> commands = new List<LoadCommand>();
            commands.Add(new LoadCommand(modelName, 1));

            Progress progressMenu = GUIManager.GetMenu<Progress>();
            progressMenu.OnOpenedExt = () => {
                Singleton<GUIManager>.I.DispConnecting(true);
                Singleton<ResourceManager>.I.Load(commands, holders =>
                {
                    Progress.sInstance.ClosePanel("FadeOut");
                    ToChangeBattleScene();
                    Singleton<GUIManager>.I.DispConnecting(false);
                }); 
            };
            progressMenu.OpenPanel("None", false);
        }
    }

    /// <summary>
    /// The scene change happens after the fade-out: this panel closes and the UI BGM is unloaded
    /// first.
    /// </summary>
    private void ToChangeBattleScene()
    {
        Singleton<GUIBgManager>.I.FadeOut(() =>
        {
            ClosePanel("None");
            // BGMの停止
            Singleton<Sounds>.I.UnloadUIBGM();
            Singleton<SceneManager>.I.Load(SceneManager.Scene.Battle);
        });
    }

    /// <summary>
    /// プレイヤーのセット
    /// </summary>
    public void DrawPlayerModels()
    {
        // m_CharaModels 変数に全てのプレイヤーキャラのモデルが格納
        List<CharaModel> charas = m_CharaModel.charas.Clone();
        // リーダーを先頭に持っていく
        charas.Sort((a, b) => a.leader != b.leader ? (b.leader ? 1 : -1) : 0);
        // Characters are sorted leader first before this loop; slot n takes the n-th character's
        // id, so slot 0 holds the leader.
        for (int n = 0; n < charas.Count; n++)
        {
            if (n < charas.Count)
            {
                m_ConfirmPlayers[n].charaId = charas[n].charaId;
            }
        }

        // ヘルパーが設定されていたら追加
        ListItemCharacter helper = null;
        if (m_CurrentHelpPlayer != null) helper = m_CurrentHelpPlayer.GetComponent<ListItemCharacter>();
        // A helper, when set, is appended after the party characters.
        if (helper != null) charas.Add(helper.CharaModel);

        foreach (var confirm in m_ConfirmPlayers)
        {
            if (confirm != null) confirm.ClearUIPlayer();
        }

        // Old UI players are cleared and the ring reset and hidden at zero scale until the new
        // models load.
        ScrollRing.Reset();
        m_ScrollRing.transform.parent.localRotation = Quaternion.Euler(Vector3.up * 0.0f);
        m_ScrollRing.transform.localScale = Vector3.zero;

        List<LoadCommand> commands = new List<LoadCommand>();
        foreach (CharaModel chara in charas)
        {
            commands.AddRange(chara.GetLoadCommandList());
        }

        // バトルではなくクエスト一覧でパーティを表示します
        Singleton<ResourceManager>.I.Load(commands, holders =>
        {
            m_ScrollRing.transform.localScale = Vector3.one;

            // Character i goes into confirm slot i, so the character count, helper included, must
            // not exceed the number of slots.
            for (int i = 0; i < charas.Count; i++)
            {
                var model = m_ConfirmPlayers[i];

                if (i < charas.Count)
                {
                    GameObject prefab = Resources.Load(CharacterGenerator.UIPlayerPrefabPath) as GameObject;
                    GameObject go = Instantiate(prefab) as GameObject;
                    prefab = null;
                    if (go != null)
                    {
                        UIPlayer player_script = go.GetComponent<UIPlayer>();
                        if (player_script != null)
                        {
                            player_script.Init(charas[i], LayerMaskDef.GUIOverClip, null, null);
                        }
                        // Models are scaled 140×, parented to their slot, zeroed and turned 180°
                        // about y, and each slot joins the ring.
                        go.transform.localScale = Vector3.one * 140f;
                        go.transform.parent = model.transform;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localRotation = Quaternion.Euler(new Vector3(0, 180f, 0));
                        m_ScrollRing.Add(model.transform);
                        model.playerModel = player_script;
                        model.charaId = charas[i].charaId;
                    }
                }
            }

            // With all slots added the ring spreads them and selects slot 0; SetRingRotate then
            // settles the rotation.
            m_ScrollRing.SetRotatePosition();
            m_ScrollRing.SetSelectedIndex(0);
            m_ScrollRing.enabled = true;

            //　回転させる
            StartCoroutine(SetRingRotate(Quaternion.Euler(0, 0, 0)));
        });
    }
    /// <summary>
    /// Keeps the ring at zero scale until the end of the frame, then applies the rotation, shows
    /// the ring and disables its component so it stays still.
    /// </summary>
    private IEnumerator SetRingRotate(Quaternion rotate)
    {
        m_ScrollRing.transform.localScale = Vector3.zero;
        yield return new WaitForEndOfFrame();
        m_ScrollRing.transform.parent.localRotation = rotate;
        m_ScrollRing.transform.localScale = Vector3.one;
        m_ScrollRing.enabled = false;
    }

    /// <summary>
    /// プレイヤーのモデルの削除
    /// </summary>
    public void ResetPlayerModels()
    {
        // ロードの必要ないので何もしない
    }

    /// <summary>
    /// プレイヤーのモデルのセット
    /// </summary>
    public void DrawPlayerModelsMap(System.Action onComplete)
    {
        // 部屋情報からリーダーのキャラのモデルを取得して生成
        List<CharaModel> charas = m_CharaModel.charas.Clone();
        // FirstOrDefault takes the first character flagged leader; its model becomes the map
        // player.
        CharaModel chara = charas.Where(ch => ch.leader).FirstOrDefault();

        // プレハブ取得
        List<LoadCommand> commands = new List<LoadCommand>();
        commands.AddRange(chara.GetLoadCommandList());

        // ゲームオブジェクト生成してスクリプト取得
        Singleton<ResourceManager>.I.Load(commands, holders =>
        {
            // Once loaded, the leader is built on the GUIModel layer; its motion follows its
            // weapon type, its Animator is cached for MoveMapModel, and it is attached to the map
            // player before onComplete.
            GameObject prefab = Resources.Load(CharacterGenerator.UIPlayerPrefabPath) as GameObject;
            GameObject go = Instantiate(prefab) as GameObject;
            prefab = null;
            if (go != null)
            {
                UIPlayer player_script = go.GetComponent<UIPlayer>();
                if (player_script != null)
                {
                    player_script.Init(chara, LayerMaskDef.GUIModel, () =>
                    {

                        player_script.SetMotion(
                            Singleton<CharacterManager>.I.WeaponAnimationController[(int)(chara.weapon.ToWeaponParameter().GetWeaponType())]);

                        Animator CacheAnimator = player_script.CacheGenerator.SkeletonClone.GetComponent<Animator>();
                        m_CacheAnimator = CacheAnimator;

                        m_MapPlayer.SetCharacterGenerator(go, false);
                        // レイヤー設定
                        GameObjectExtension.SetLayer(m_MapPlayer.gameObject, m_MapPlayer.gameObject.layer);
                        if (onComplete != null) onComplete();
                    }, null);
                }
            }
        });
    }

    /// <summary>
    /// マップ上のプレイヤーの親を設定
    /// </summary>
    public void SetMapModelLocator( UnityEngine.Transform locator )
    {
        // Reparents the map player, zeroes its local transform and moves it onto the locator's
        // layer.
        m_MapPlayer.transform.parent = locator;
        m_MapPlayer.transform.ClearLocal();
        GameObjectExtension.SetLayer(m_MapPlayer.gameObject, locator.gameObject.layer);
    }


    /// <summary>
    /// マップ上のプレイヤーを動かせます
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    public bool MoveMapModel(Vector3 from, Vector3 to, float time)
    {
        // Gets the route between two points and walks the map locator along it for time seconds,
        // one route segment per unit of an iTween value. No route fires the arrival handler and
        // returns false; zero length or non-positive time jumps to the last point. The arrival
        // handler runs once and is cleared.
        var root = m_MapCtrl.GetRoot(from, to);
        if (root == null)
        {
            if (m_OnMovedCharacter != null)
            {
                m_OnMovedCharacter();
                m_OnMovedCharacter = null;
            }
            return false;
        }

        List<Vector3> root_pos = new List<Vector3>();
        root.ForEach(tr =>{
            root_pos.Add(tr.localPosition);
        });
        
        // root_cnt is the segment count, e.g. 4 points give 3 segments and the tween runs from 0
        // to 3.
        int root_cnt = root_pos.Count -1;
        
        float itbl = 1f;



        float length = 0;

        Vector3 parent_localpos = m_MapCtrl.MapPlayerLocatorAreaDef.parent.localPosition;

        for (int i = 0; i < root_cnt; i++)
        {
            // sqrMagnitude is summed only to test whether the path has any length; the tween time
            // does not depend on it.
            length += (root_pos[i + 1] - root_pos[i]).sqrMagnitude;
        }

        if (length == 0 || time <= 0)
        {
            m_PlayersLocator_Map.transform.localPosition = root_pos[root_pos.Count - 1] + parent_localpos;

            m_PlayersLocator_Map.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

            if (m_OnMovedCharacter != null)
            {
                m_OnMovedCharacter();
                m_OnMovedCharacter = null;
            }
            return true;
        }

        // プレイヤーの移動アニメーションON
        m_CacheAnimator.SetBool("AttackWait", true);
        m_CacheAnimator.SetBool("IsMoving", true);

        // When a tween is already running, the walk starts from the current position instead of
        // the first route point.
        if (m_PlayersLocator_Map.gameObject.GetComponent<iTween>() != null)
        {
            root_pos[0] = m_PlayersLocator_Map.transform.localPosition - parent_localpos;
        }

        iTween.Stop(m_PlayersLocator_Map.gameObject);
        iTween.ValueTo(m_PlayersLocator_Map.gameObject, iTween.Hash(
            "from", 0f,
            "to", (float)root_cnt,
            "time", time,
            "easetype", iTween.EaseType.linear,
            "onupdate", new System.Action<float>((float value) =>
            {
                // value picks a segment and the fraction within it, e.g. 1.25 is a quarter of the
                // way from point 1 to point 2, with the locator facing point 2.
                for (int i = 0; i < root_cnt; i++)
                {
                    if (value < itbl * i) break;

                    if (value >= itbl * (i + 1))
                    {
                        continue;
                    }

                    float fpl = (value - itbl * i) / itbl;

                    m_PlayersLocator_Map.transform.localPosition = Vector3.Lerp(root_pos[i], root_pos[i + 1], fpl) + parent_localpos;

                    m_PlayersLocator_Map.transform.LookAt(root[i+1]);

                    break;
                }
            }),
            "oncomplete", new System.Action(() =>
            {
                if (m_OnMovedCharacter != null)
                {
                    m_OnMovedCharacter();
                    m_OnMovedCharacter = null;
                }

                // After arrival the locator turns back to 180° about y over 0.15 s and the
                // movement flags are cleared.
                iTween.ValueTo(m_PlayersLocator_Map.gameObject, iTween.Hash(
                    "from", m_PlayersLocator_Map.transform.localEulerAngles.y,
                    "to", 180f,
                    "time", 0.15f,
                    "easetype", iTween.EaseType.linear,
                    "onupdate", new System.Action<float>((float value) =>
                    {
                        m_PlayersLocator_Map.transform.localRotation = Quaternion.Euler(new Vector3(0, value, 0));
                    })
                ));

                // プレイヤーの移動アニメーションOFF
                m_CacheAnimator.SetBool("AttackWait", false);
                m_CacheAnimator.SetBool("IsMoving", false);
            })));

        return true;
    }

    /// <summary>
    /// Direction of the list slide in ScrollCellAnimation: where cells start and where they end.
    /// </summary>
    private enum CELL_SCROLL_TYPE
    {
        RIGHT_TO_CENTER,
        CENTER_TO_LEFT,
        LEFT_TO_CENTER,
        CENTER_TO_RIGHT,
    }

    /// <summary> スクロールセル用位置再設定 </summary>
    private void ScrollCellAnimation(List<GameObject> cells, CELL_SCROLL_TYPE ScrollType = CELL_SCROLL_TYPE.RIGHT_TO_CENTER)
    {
        // Slides list cells horizontally. *_TO_CENTER types start each cell two screen widths out
        // and move it to its current x; CENTER_TO_* keep cells in place and move them two screen
        // widths away. The selected quest cell is left out. Cell i waits i × 0.0125 s and moves
        // for 0.25 s, e.g. cell 4 starts at 0.05 s.
        List<float> destinate = new List<float>();
        float cellSpan = 0.0125f;

        float originPoint = 0;               // 配置地になる大本のポジション
        float destinatePoint = 0;            // 終端地になる大本のポジション   

        if (ScrollType == CELL_SCROLL_TYPE.CENTER_TO_LEFT || ScrollType == CELL_SCROLL_TYPE.CENTER_TO_RIGHT) originPoint = 0;
        else if (ScrollType == CELL_SCROLL_TYPE.LEFT_TO_CENTER) originPoint = -Screen.width * 2;
        else if (ScrollType == CELL_SCROLL_TYPE.RIGHT_TO_CENTER) originPoint = Screen.width * 2;

        if (ScrollType == CELL_SCROLL_TYPE.LEFT_TO_CENTER || ScrollType == CELL_SCROLL_TYPE.RIGHT_TO_CENTER) destinatePoint = 0;
        else if (ScrollType == CELL_SCROLL_TYPE.CENTER_TO_LEFT) destinatePoint = -Screen.width * 2;
        else if (ScrollType == CELL_SCROLL_TYPE.CENTER_TO_RIGHT) destinatePoint = Screen.width * 2;

        //初期位置設定
        foreach (GameObject go in cells)
        {
            if (ScrollType == CELL_SCROLL_TYPE.CENTER_TO_LEFT ||
                ScrollType == CELL_SCROLL_TYPE.CENTER_TO_RIGHT) originPoint = go.transform.localPosition.x;

            destinate.Add(go.transform.localPosition.x + destinatePoint);

            // The selected cell still gets a destination entry, so indexes in destinate stay in
            // step with cells.
            if (m_SelectQuestItem != null && go.transform.Equals(m_SelectQuestItem))
            {
                continue;
            }

            go.transform.localPosition = new Vector3(originPoint, go.transform.localPosition.y, go.transform.localPosition.z);
        }

        //　アニメーション設定
        int index = m_SelectQuestItem == null ? -1 : cells.FindIndex((e) => { return e.transform.Equals(m_SelectQuestItem); });
        for (int i = 0; i < cells.Count; ++i)
        {
            if (m_SelectQuestItem != null && cells[i].transform.Equals(m_SelectQuestItem))
            {
                continue;
            }

            float delay = i * cellSpan;
            if (cells[i])
            {
                iTween.MoveTo(cells[i], iTween.Hash(
                    "position", new Vector3(destinate[i], cells[i].transform.localPosition.y, cells[i].transform.localPosition.z),
                    "time", 0.25f,
                    "delay", delay,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutQuart
                ));
            }
        }
    }

    /// <summary>
    /// The device back key behaves like the footer back button.
    /// </summary>
    public override void OnEscape()
    {
        BackButtonLogic();
    }

    /// <summary>
    /// Forwards orientation to the town drag and the map, rebuilds the banner on the map page, and
    /// replays the sub-quest tweener for the confirm layout (hidden) or the quest list layout
    /// (shown).
    /// </summary>
    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        base.OnOrientationChanged(orientation);

        if (m_TownDrg == null)
        {
            m_TownDrg = m_DragTown.GetComponent<EX2D_Draggable>();
        }
        m_TownDrg.OrinetationChange(orientation);

        m_MapCtrl.OnOrientationChanged(orientation);

        // 一応
        if (CurrentPage == Page.DUNGEONSELECTMAP)
        {
            ResetBanner();
        }

        if (CurrentPage == Page.CONFIRM)
        {
            m_QuestListDialog.PlaySubQuestTweener(true, true);
        }
        else if (CurrentPage == Page.QUESTSELECT)
        {
            m_QuestListDialog.PlaySubQuestTweener(false, true);
        }
    }

    /// <summary>
    /// Closes the face menu when it exists; used as the completion action when returning to title.
    /// </summary>
    private void CloseFaceUI()
    {
        Menu_Face menuFace = GUIManager.GetMenu<Menu_Face>();
        if (menuFace != null)
        {
            menuFace.ClosePanel("None");
        }
    }

    /// <summary>
    /// Treats the box as full when boxCount is at or below the count of non-plain equipment, then
    /// shows the box-full dialog and returns true so the caller stops. The dialog can go to
    /// Menu_DisintMulti (resetting this menu), run onPressedBoxExtend, or just close. E.g. boxCount
    /// 100 with 100 such items blocks; with 99 items it passes.
    /// </summary>
    public bool CheckAndWarningFullOfItem(MyModel myModel, System.Action onPressedBoxExtend = null)
        {
            if (myModel.boxCount <= m_EquipmentsModel.WithoutPlainCount())
            {
                Menu_BoxFullDialog boxFullDialog = GUIManager.GetMenu<Menu_BoxFullDialog>();
                boxFullDialog.SetDelegates(() =>
                {
                    boxFullDialog.Reset();
                    boxFullDialog.ClosePanel("None");

                    Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_DisintMulti>(), ResetValues, null, "bg_party");
                }, () =>
                {
                    boxFullDialog.Reset();
                    boxFullDialog.ClosePanel("None");

                    if (onPressedBoxExtend != null)
                    {
                        onPressedBoxExtend();
                    }
                }, () =>
                {
                    boxFullDialog.Reset();
                    boxFullDialog.ClosePanel("None");
                });
                boxFullDialog.bgMaskColliderLayer = LayerMaskDef.GUIClip;
                boxFullDialog.SetParentGUIController(this);
                boxFullDialog.OpenPanel("ScaleIn", true);
                return true;
            }
            return false;
        }
}
