/*
 * Holds the quest menu's property accessors, its banner handling, the event-tower button and the
 * hand-off from a confirmed quest to the battle scene. ResetBanner rebuilds the banner from the
 * area model's banner image. SetActiveBanner shows or hides it and keeps HasActiveBanner and the
 * locator collider in step. BannerFadeOut fades the banner out, refetches user home data and
 * builds it again. Battle launch runs through GetParameterIndexAndGoBattle: battle assets
 * download, CreateCharacterGenerators collects one generator per deck character,
 * FadeOutToPrepareBattle releases the map, and CapcherCharactersAndGoBattleScene captures the
 * models before opening the pre-battle talk or the battle scene. OnQuestBattleTowerRequestFailed
 * routes tower battle errors to the matching recovery flow and clears m_QuestStartLock in each
 * branch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//Menu_Questのコードが長くなり過ぎたので企画部分をBunchlineクラスへ分離
    public partial class Menu_Quest : EX2D_GUIController{

    /// <summary>
    /// Current event-tower state from /eventtower/currentevent, stored without an error check; a
    /// null model, or one whose IsHeld is false, keeps the tower button hidden in OnOpened,
    /// ShowSpecialButton and OnEnableEventTowerButton.
    /// </summary>
    public EventTowerCurrentEventModel m_EventTowerCurrentEventModel;

    /// <summary>
    /// Exposes the raw delegate behind OnMovedCharacterEvent. MoveMapModel invokes it when the
    /// player arrives, or at once when there is no route or no movement, and then sets it to null,
    /// so every subscriber is dropped after one arrival.
    /// </summary>
    public UIPlayerMovedDelegate OnMovedCharacter {
        get {
            return m_OnMovedCharacter;
        }
    }

    /// <summary>
    /// Assigning this only changes the stored page; SetBgMask, the title and the banner are not
    /// refreshed, so a caller that switches pages this way must refresh them itself.
    /// </summary>
    public Page CurrentPage {
        get {
            return m_CurrentPage;
        }
        set {
            m_CurrentPage = value;
        }
    }

    public Mode CurrentMode {
        get {
            return m_CurrentMode;
        }
    }

    /// <summary>
    /// Page requested before the menu loads. LoadAPIData reads it at the very end of its load
    /// chain, opens the special dungeon list when it is SPECIAL_DUNGEONS, and resets it to TOP.
    /// Unlike SetTargetPage, assigning here does not clear PreviousDungeonInfo.
    /// </summary>
    public Page TargetPage {
        get {
            return m_TargetPage;
        }
        set {
            m_TargetPage = value;
        }
    }

    public QuestMapCharacter MapFriend {
        get {
            return m_MapFriend;
        }
    }

    public UnityEngine.Transform PlayersLocator_Map {
        get {
            return m_PlayersLocator_Map;
        }
    }

    public UnityEngine.Transform PlayersLocator_Town {
        get {
            return m_PlayersLocator_Town;
        }
    }

    /// <summary>
    /// The dungeon, balloon and quest being picked right now. RequestQuestBattle sends its quest_id
    /// and partner_id and, on success, stores this same object as PreviousDungeonInfo, so later
    /// edits to it also change the saved info.
    /// </summary>
    public CurrentDungeonInfo SelectedDungeonInfo {
        get {
            return m_SelectedDungeonInfo;
        }
        set {
            m_SelectedDungeonInfo = value;
        }
    }

    /// <summary>
    /// Kept in a static field, so it outlives a single menu instance; LoadAPIData uses it to reopen
    /// the last dungeon and to detect newly released dungeons when the menu is built again.
    /// </summary>
    public static CurrentDungeonInfo PreviousDungeonInfo {
        get {
            return m_PreviousDungeonInfo;
        }
    }

    /// <summary>
    /// Guards RequestQuestBattle against a second /quest/battle call while one is in flight: set
    /// before the request, cleared in its callback whatever the result, and also cleared by
    /// HomeButtonLogic.
    /// </summary>
    private bool LockQuestBattleRequest {
        get {
            return m_LockQuestBattleRequest;
        }
        set {
            m_LockQuestBattleRequest = value;
        }
    }

    public QuestMapController MapCtrl {
        get {
            return m_MapCtrl;
        }
    }

    public UIWorldPartsParam WorldPartsParam {
        get {
            return m_WorldPartsParam;
        }
    }

    public UICharaFaceParam CharaFaceParam {
        get {
            return m_CharaFaceParam;
        }
    }

    public EX2D_Draggable DragTown {
        get {
            return m_DragTown;
        }
    }

    public exSprite TownBgSky {
        get {
            return m_TownBgSky;
        }
    }

    public QuestBalloonController Balloon {
        get {
            return m_Balloon;
        }
    }

    public Dictionary<string, Texture2D> WorldTextureDict {
        get {
            return m_WorldTextureDict;
        }
    }

    public Dictionary<string, Texture2D> TownTextureDict {
        get {
            return m_TownTextureDict;
        }
    }

    /// <summary>
    /// Ring of confirm-screen locators filled by DrawPlayerModels; CreateCharacterGenerators and
    /// GetParameterIndex search its Transforms for the UIPlayer whose charaId matches each deck
    /// character.
    /// </summary>
    private EX2D_Ring ScrollRing {
        get {
            return m_ScrollRing;
        }
    }

    /// <summary>
    /// バトル用のトークン。未発行なら発行する
    /// </summary>
    private string GetQuestBattleToken() {
        // The token is created on first use and then reused until RequestQuestBattle succeeds and
        // resets the field to empty, so a request retried after stamina recovery or an error sends
        // the same token. GetBattleData also reads the field: a non-empty token skips the stamina
        // check.
        if (m_QuestBattleToken == string.Empty) {
            m_QuestBattleToken = Singleton<LoginManager>.I.GenerateToken();
        }
        return m_QuestBattleToken;
    }

    /// <summary>
    /// Besides recording the page, the pages that start navigation from the top (TOP,
    /// DUNGEONSELECTMAP, SPECIAL_DUNGEONS) drop PreviousDungeonInfo, so the next LoadAPIData treats
    /// the visit as a first one and does not reopen the last dungeon.
    /// </summary>
    public void SetTargetPage(Page targetPage) {
        m_TargetPage = targetPage;
        switch (targetPage) {
            case Page.TOP:
            case Page.DUNGEONSELECTMAP:
            case Page.SPECIAL_DUNGEONS:
                ResetPreviousDungeonInfo();
                break;
        }
    }

    /// <summary>
    /// バナーを作り直す
    /// </summary>
    public void ResetBanner() {
        // Does nothing unless the application is playing; colliders and prefabs are not touched in
        // that case.
        if (!Application.isPlaying) {
            return;
        }

        // The collider is switched off first and only switched on again once a new banner object
        // exists, so taps during loading, or while no banner can be built, reach nothing.
        BannerLocator.collider.enabled = false;

        // Until the GACHA tutorial flag is set, any existing banner object is left in place with
        // its collider off and no new image is requested.
        if (!Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.GACHA)) {
            return;
        }

        DestroyBanner();

        if (m_AreaModel == null) {
            return;
        }

        DungeonidsModel area = m_AreaModel;
        if (!string.IsNullOrEmpty(area.bannerPath)) {
            // The image loads through a callback. The callback destroys any banner again because
            // another ResetBanner call may have built one since the first DestroyBanner, and
            // without this two banners could stack under the locator.
            Singleton<HTTPRequest2>.I.LoadImage(area.bannerPath, (texture, image_path) => {
                DestroyBanner();
                m_BannerObject = Instantiate(BannerPrefab, BannerLocator.transform.position, Quaternion.identity) as GameObject;
                m_BannerObject.transform.parent = BannerLocator.transform;
                m_BannerObject.transform.ClearLocal();
                BannerLocator.collider.enabled = true;

                // A null texture still leaves a banner object carrying the prefab's own material;
                // only a delivered texture is clamped and put on the ClothRenderer, and only if
                // the prefab has one in its children.
                if (texture != null) {
                    texture.wrapMode = TextureWrapMode.Clamp;
                    ClothRenderer cloth = m_BannerObject.GetComponentInChildren<ClothRenderer>();
                    if (cloth != null) {
                        cloth.material.mainTexture = texture;
                    }
                }

                // Passes reset false so SetActiveBanner does not call ResetBanner again, which
                // would start another image load and rebuild the banner in a loop.
                SetActiveBanner(HasActiveBanner, false);
            }, null, 0f, false);
        }
    }

    /// <summary>
    /// Clears the field right after Destroy so HasActiveBanner and the BannerPoleLocator press
    /// check treat the banner as gone within the same frame.
    /// </summary>
    private void DestroyBanner() {
        if (m_BannerObject != null) {
            Destroy(m_BannerObject);
            m_BannerObject = null;
        }
    }

    /// <summary>
    /// Only the resume side of a pause event matters: returning to the app rebuilds the banner from
    /// the area model.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        if (!pause) {
            ResetBanner();
        }
    }

    /// <summary>
    /// Map updates are suspended while the gift menu or the web view is active, so the globe does
    /// not react underneath those overlays.
    /// </summary>
    protected override void OnUpdateSub() {
        if (CacheGift != null && CacheGift.gameObject.activeSelf) {
            return;
        }

        if (GUIManager.GetMenu<Menu_WebView>().gameObject.activeSelf) {
            return;
        }

        if (m_MapCtrl != null) {
            m_MapCtrl.UpdateSub();
        }
    }

    /// <summary>
    /// Fades every coloured renderer of the banner from alpha 1 to 0 over roughly one second, then
    /// destroys it, reloads the user home data and rebuilds the banner. bannerFading marks the fade
    /// in progress and is cleared at the end.
    /// </summary>
    private IEnumerator BannerFadeOut() {
        bannerFading = true;
        float time = 1f;

        if (!m_BannerObject) {
            yield break;
        }

        // Renderers are gathered once, including inactive children; a RecursivelyColorSetter is
        // added to the banner before the fade loop starts.
        Renderer[] renderers = m_BannerObject.GetComponentsInChildren<Renderer>(true);
        RecursivelyColorSetter colorSetter = m_BannerObject.AddComponent<RecursivelyColorSetter>();

        Color color = Color.white;
        // time drops by each frame's delta, so the alpha falls linearly and the fade lasts about
        // one second whatever the frame rate; at 60 fps each frame subtracts about 0.017.
        while (time > 0f) {
            // The banner can be destroyed while the coroutine waits between frames; the loop then
            // keeps counting down without touching renderers.
            if (m_BannerObject) {
                foreach (Renderer r in renderers) {
                    colorSetter.SetColor(color);
                    // Renderers whose shared material has no _Color property are skipped; reading
                    // r.material below gives each remaining renderer its own material instance, so
                    // the shared asset is not faded.
                    if (!r.sharedMaterial.HasProperty("_Color")) {
                        continue;
                    }
                    color.a = time;
                    r.material.color = color;
                }
            }
            yield return null;
            time -= Time.deltaTime;
        }

        DestroyBanner();
        // The cached user home is cleared before it is read, the same clear-then-request order
        // used for My and MyExt elsewhere; the callback refreshes m_CanMultiPlay, which
        // PressCoopButton checks, and rebuilds the banner.
        Singleton<LocalCacheManager>.I.UserHome.Clear();
        Singleton<LocalCacheManager>.I.UserHome.get((result) => {
            m_CanMultiPlay = result.canMultiPlay;
            ResetBanner();
        });
        bannerFading = false;
    }

    /// <summary>
    /// Stores the wanted visibility and mirrors it on the locator collider. An existing banner
    /// object is toggled as well, and with reset true ResetBanner then rebuilds it, which switches
    /// the collider off again until the new image arrives.
    /// </summary>
    private void SetActiveBanner(bool enabled, bool reset = true) {
        HasActiveBanner = enabled;
        BannerLocator.collider.enabled = enabled;
        if (m_BannerObject != null) {
            m_BannerObject.SetActive(enabled);
            if (reset) {
                ResetBanner();
            }
        }
    }

    /// <summary>
    /// Shows the tips web view unless the tutorial is driving this menu, then hides the tower
    /// button and brings it back only when an event is held and the QUEST tutorial flag is set,
    /// loading its icon afterwards.
    /// </summary>
    private void OnEnableEventTowerButton() {
        if (!Singleton<UITutorialManager>.I.IsMatchMenu(typeof(Menu_Quest))) {
            ShowTipsWebviewIfNeeded();
        }

        bool held = m_EventTowerCurrentEventModel != null && m_EventTowerCurrentEventModel.IsHeld;
        m_EventTowerButton.SetActive(false);
        if (!held) {
            return;
        }

        if (!Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST)) {
            return;
        }

        m_EventTowerButton.SetActive(true);
        LoadTowerIcon();
    }

    /// <summary>
    /// Loads the tower event's button icon bundle by path and version; when it finishes, the button
    /// is scaled from zero to full size over 0.3 s with an ease-in-out curve. Without a
    /// DynamicAssetBundleLoader child nothing is loaded or animated.
    /// </summary>
    private void LoadTowerIcon() {
        var loader = m_EventTowerButton.GetComponentInChildren<DynamicAssetBundleLoader>();
        if (loader == null) {
            return;
        }

        string path = m_EventTowerCurrentEventModel.EventButtonAssetBundlePath;
        int version = m_EventTowerCurrentEventModel.EventButtonAssetBundleVersion;
        loader.StartLoad(path, version, () => {
            m_EventTowerButton.transform.localScale = Vector3.zero;
            iTween.ScaleTo(m_EventTowerButton.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuart,
                "time", 0.3f
            ));
        });
    }

    /// <summary>
    /// Closes the event-tower list too, but only when its state is Opened, so the list is not left
    /// on screen behind a closed quest menu.
    /// </summary>
    protected override void OnPreClose() {
        Menu_EventTowerList tower_list = GUIManager.GetMenu<Menu_EventTowerList>();
        if (tower_list.GetState() != EX2D_GUIController.State.Opened) {
            return;
        }
        tower_list.ClosePanel("None");
    }

    /// <summary>
    /// Ignored while the quest list is still scrolling, so a drag that ends on the button does not
    /// open the tower list. The button argument is not read, which lets GoToBannerLink pass null.
    /// </summary>
    private void OnPressButtonEventTower(EX2D_Button iButton) {
        if (m_QuestScrollViewHelper.ScrollView.IsScrolling()) {
            return;
        }

        GUIManager.GetMenu<Menu_EventTowerList>().SetEventId(m_EventTowerCurrentEventModel.EventId);
        TransitionTowerListPage();
    }

    /// <summary>
    /// Both fade callbacks are empty; the transition only swaps this menu for the tower list on the
    /// bg_02 background, with the event id already set by the caller.
    /// </summary>
    private void TransitionTowerListPage() {
        Menu_EventTowerList tower_list = GUIManager.GetMenu<Menu_EventTowerList>();
        System.Action on_fade_out = () => { };
        System.Action on_fade_in = () => { };
        Singleton<GUIBgManager>.I.Transition(this, tower_list, on_fade_out, on_fade_in, "bg_02");
    }

    /// <summary>
    /// Handles a failed tower battle request. Lack of stamina fetches MyExt and consumables and
    /// offers recovery, calling onRecovered once it succeeds; a full item box clears the cached My,
    /// requests it again and shows the box-full dialog; any other error shows the error dialog and
    /// returns to title on ERR_UNKNOWN. Each branch releases m_QuestStartLock so the quest can be
    /// tried again.
    /// </summary>
    public void OnQuestBattleTowerRequestFailed(EventTowerStageModel questData, IErrorResponseModel result, System.Action onRecovered) {
        switch (result.GetErrorCode()) {
            case ErrorCode.ERR_QUEST_LACK_ACTION: {
                    RequestMyExt(userMyExtModel => {
                        RequestConsumables(consumables => {
                            RecoverStaminaOrGuideToPurchaseGoldIfNeeded(questData.qst, userMyExtModel.myExt, consumables.consumables, onRecovered);
                        });
                    });
                    m_QuestStartLock = false;
                }
                break;
            case ErrorCode.ERR_QUEST_BOX_OVERFLOW: {
                    // My is cleared before RequestMy so the box check below runs on a fresh
                    // request rather than on the cached model from before the failure.
                    Singleton<LocalCacheManager>.I.My.Clear();
                    RequestMy(userMyModel => {
                        CheckAndWarningFullOfItem(userMyModel.my);
                    });
                    m_QuestStartLock = false;
                }
                break;
            default: {
                    Dialog.ErrorDialog(result, (errorCode) => {
                        if (errorCode == ErrorCode.ERR_UNKNOWN) {
                            ReturnTitle(CloseFaceUI);
                        }
                    });
                    m_QuestStartLock = false;
                }
                break;
        }
    }

    /// <summary>
    /// Launch path that downloads battle assets through QuestBattleHelper first, then reuses or
    /// builds one CharacterGenerator per deck character and hands them to the fade-out and capture
    /// steps.
    /// </summary>
    public void GetParameterIndexAndGoBattle(UserBattleModel userBattle) {
        QuestBattleHelper helper = new QuestBattleHelper();
        helper.DownloadBattleAssets(userBattle, () => {
            CreateCharacterGenerators(generators => {
                FadeOutToPrepareBattle(userBattle, generators);
            });
        });
    }

    /// <summary>
    /// Collects a CharacterGenerator for every character in the battle deck. Characters already on
    /// the scroll ring are reused in deck order; the rest are built and appended afterwards, so the
    /// result is not in deck order when some were missing. onCompleted runs once with the full
    /// list.
    /// </summary>
    public void CreateCharacterGenerators(System.Action<List<CharacterGenerator>> onCompleted) {
        List<CharacterGenerator> characterGenerators = new List<CharacterGenerator>();
        List<CharaModel> missing_charas = new List<CharaModel>();

        foreach (CharaModel chara in Singleton<DataTransferManager>.I.BattleData.deck) {
            // Null transforms and locators without a UIPlayer are skipped in the search, so an
            // empty ring slot only makes that character count as missing.
            UnityEngine.Transform locator = ScrollRing.Transforms.Find(t =>
                t != null && t.GetComponentInChildren<UIPlayer>() != null && t.GetComponentInChildren<UIPlayer>().CharaModel.charaId == chara.charaId);
            if (locator == null) {
                missing_charas.Add(chara);
            } else {
                characterGenerators.Add(locator.GetComponentInChildren<CharacterGenerator>());
            }
        }

        // Only missing characters are generated, on the GUIOverClip layer; onCompleted runs either
        // after that build finishes or straight away when every character was found.
        if (missing_charas.Count > 0) {
            GenerateUIPlayers(missing_charas, LayerMaskDef.GUIOverClip, players => {
                characterGenerators.AddRange(players.ConvertAll<CharacterGenerator>(p => p.GetComponentInChildren<CharacterGenerator>()));
                if (onCompleted != null) onCompleted(characterGenerators);
            });
        } else {
            if (onCompleted != null) onCompleted(characterGenerators);
        }
    }

    /// <summary>
    /// The heavy work is done inside the fade-out callback, so the map teardown happens behind the
    /// faded screen: loading tips are shown, the town and map are released, and this menu's
    /// tutorial objects are closed and cleared before capture starts.
    /// </summary>
    private void FadeOutToPrepareBattle(UserBattleModel userBattle, List<CharacterGenerator> characterGenerators) {
        Singleton<GUIBgManager>.I.FadeOut(() => {
            Singleton<GUIManager>.I.DispLoadingTips(true, "GO_QUEST");

            // マップのリソースリリース
            m_MapCtrl.ReleaseDungeonList();
            // Town and map are torn down in the same order ResetValues uses: dungeon list, town,
            // then a map reset.
            m_MapCtrl.DestroyTown();
            m_MapCtrl.Reset();

            if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType())) {
                Singleton<UITutorialManager>.I.CloseTutObjects();
                Singleton<UITutorialManager>.I.Current = null;
            }

            CapcherCharactersAndGoBattleScene(userBattle, characterGenerators);
        });
    }

    /// <summary>
    /// Loads every character's resources in one batch, then instantiates one UIPlayer prefab per
    /// character in input order. A failed instantiate or a prefab without UIPlayer drops that
    /// character, so the list handed back can be shorter than charas.
    /// </summary>
    private void GenerateUIPlayers(List<CharaModel> charas, LayerMaskDef layer, System.Action<List<UIPlayer>> onGenerateCompleted) {
        List<LoadCommand> commands = new List<LoadCommand>();
        foreach (CharaModel chara in charas) {
            commands.AddRange(chara.GetLoadCommandList());
        }

        Singleton<ResourceManager>.I.Load(commands, holders => {
            List<UIPlayer> players = new List<UIPlayer>();
            for (int i = 0; i < charas.Count; i++) {
                // The prefab is looked up once per character inside the loop; clearing the local
                // afterwards only drops this method's reference to it.
                GameObject prefab = Resources.Load(CharacterGenerator.UIPlayerPrefabPath) as GameObject;
                GameObject go = Instantiate(prefab) as GameObject;
                prefab = null;
                if (go != null) {
                    UIPlayer player_script = go.GetComponent<UIPlayer>();
                    if (player_script != null) {
                        player_script.Init(charas[i], layer, null, null);
                        players.Add(player_script);
                    }
                }
            }

            if (onGenerateCompleted != null) onGenerateCompleted(players);
        });
    }

    private void CapcherCharactersAndGoBattleScene(UserBattleModel userBattle, List<CharacterGenerator> characterGenerators) {
        // キャプチャ用に画面外へ並べる
        for (int i = 0; i < characterGenerators.Count; i++) {
            // Each generator stops blinking and is moved to x = 1000 × i and y = -2000 with its z
            // kept, so index 0 sits at (0, -2000) and index 2 at (2000, -2000), keeping the models
            // apart from each other for the capture.
            CharacterGenerator generator = characterGenerators[i];
            generator.PauseBlink();

            Vector3 pos = generator.transform.localPosition;
            pos.x = 1000f * i;
            pos.y = -2000f;
            generator.transform.localPosition = pos;

            // Each skeleton clone is shifted 200 along every axis and given fixed local bounds of
            // size 1 centred 1.5 units up; SkinnedMeshRenderer uses these bounds for culling after
            // the move.
            GameObject skeleton = generator.SkeletonClone;
            skeleton.transform.localPosition += Vector3.one * 200f;
            skeleton.GetComponent<SkinnedMeshRenderer>().localBounds = new Bounds(new Vector3(0f, 1.5f, 0f), Vector3.one);
        }

        // After capture the panel closes, battle type becomes NORMAL, co-op is switched off when a
        // CoopManager exists, and the cached user home is cleared so the home menu reloads it
        // after battle.
        CaptureCharacter(characterGenerators.ConvertAll<GameObject>(g => g.SkeletonClone), () => {
            ClosePanel("None");

            Singleton<DataTransferManager>.I.BattleType = DataTransferManager.BATTLE_TYPE.NORMAL;
            if (Singleton<CoopManager>.I != null) {
                Singleton<CoopManager>.I.IsCoop = false;
            }

            Singleton<LocalCacheManager>.I.UserHome.Clear();

            // 会話があったら Menu_Talk に送る
            if (userBattle.pretalkevent != 0) {
                // A non-zero pre-battle talk event opens Menu_Talk with its id and version and
                // BATTLE as next menu, closing this panel and the face menu over a black
                // background; with zero the UI BGM is unloaded and the Battle scene loads
                // directly.
                Menu_Talk talkmenu = GUIManager.GetMenu<Menu_Talk>();
                talkmenu.SetExtendValue(new int[] { userBattle.pretalkevent, userBattle.pretalkeventVersion });
                talkmenu.NextMenu = Menu_Talk.NEXT_MENU.BATTLE;
                ClosePanel("None");
                Menu_Face face = GUIManager.GetMenu<Menu_Face>();
                face.ClosePanel("None");

                talkmenu.OpenPanel("None", true);
                Singleton<GUIBgManager>.I.SetBgBlack();
            } else {
                Singleton<Sounds>.I.UnloadUIBGM();
                Singleton<SceneManager>.I.Load(SceneManager.Scene.Battle);
            }
        });
    }
}
