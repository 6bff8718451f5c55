/*
 * Runs one battle as a singleton component. Initialize reads any saved battle, finds the camera
 * root and shows the black camera, builds the battle state machine (a tower or a normal variant)
 * and picks the retire dialog, then starts coroutines that preload effects and the victory and
 * clear animations. During play, ChangeState moves the state machine or hands the target state to
 * a tutorial. Camera helpers switch or cross-fade among five cameras, four of which are created on
 * demand. GetCharacters chains filters over the stage's characters. Turn, phase, reward and death
 * state is written by SaveBattleData and read back by LoadSaveData and RestoreAllObjects.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;


/// <summary>
/// [在庫管理]
/// 現在進行中のバトルを管理するクラス
/// </summary>
public class BattleManager : Singleton<BattleManager>
{
    /// <summary>
    /// Camera の認識番号
    /// CurrentCamera の初期化で使用します
    /// </summary>
    public enum CAMERA : int
    {
        BATTLE = 0,
        EFFECT,
        LOADING,
        /// <summary>
        /// GetCamera serves EVENT with SkillCamera; there is no separate event camera field.
        /// </summary>
        EVENT,
        BLACK,
    }

    /// <summary>
    /// Used for debug traces of state changes and of changes to the acting character.
    /// </summary>
    private static Logger _logger = Logging.GetLogger("root.battlemanager");

    public NodeMap NodeMap;

    /// <summary>
    /// Set by InitCamera, ChangeCamera and the CAMERA overload of DoCrossFadeCamera. The Camera
    /// overload of DoCrossFadeCamera leaves it unchanged.
    /// </summary>
    public CAMERA CurrentCamera;       // 現在表示しているカメラ

    // ステージ指定系 ----
    [SerializeField] private List<PlayerParameter> m_PlayerParamList = null; // [在庫管理/今回持って行く編成]

    // Battle情報
    [SerializeField] private BattleData		m_BattleData = null;		// [在庫管理?]
    /// <summary>
    /// 現在のターン番号
    /// </summary>
    public int CurrentTurnNo { get; set; } // 0開始
    /// <summary>
    /// クリア条件のターン数
    /// </summary>
    public int LimitTurn { get; set; }
    /// <summary>
    /// クリアタイプ
    /// </summary>
    public int LimitType { get; set; }

    /// <summary>
    /// 破壊率
    /// </summary>
    public int DestructionRate { get; set; }
    /// <summary>
    /// 報酬で張られる保護膜の枚数
    /// </summary>
    public int DestructionParts { get; set; }

    [SerializeField] private ParameterIndex		m_ParameterIndex = null;

    // UI系 ----
    private ScreenWipe			m_ScreenWipe = null;			// [在庫管理?]
    [SerializeField] private NewBattleCamera	m_BattleCamera = null;			// [在庫管理?]
    [SerializeField] private EffectCamera		m_EffectCamera = null;			// [在庫管理?] エフェクト再生時に使用される
    [SerializeField] private LoadingCamera		m_LoadingCamera = null;			// [在庫管理?]
    [SerializeField] private Camera				m_BlackCamera = null;			// [在庫管理?]
    [SerializeField] private SkillCamera	m_SkillCamera = null;				// [在庫管理?]
    /// <summary>
    /// These arrays are expected to hold 16 entries. The public getters return a fresh zero-filled
    /// array when a stored array is shorter, and SetOffsetResist pads its inputs to 16.
    /// </summary>
    [SerializeField] private int[] m_PlayerOffsetResist = null;
    [SerializeField] private int[] m_EnemyOffsetResist = null;
    /// <summary>
    /// Built by InitState during Initialize. Progress, ChangeState and State all read it, so they
    /// need Initialize to have run first.
    /// </summary>
    private StateManager<BATTLE_STATE, BattleManager>	m_StateManager = null;			// [在庫管理?]
    /// <summary>
    /// Found by InitCamera. The on-demand camera getters parent each new camera instance under it,
    /// so a getter used before InitCamera parents its camera to null.
    /// </summary>
    private Transform			m_CameraRoot = null;					// [在庫管理?]
    /// <summary>
    /// Filled by the load callback in InitAnimation. That coroutine polls this field every frame
    /// until it stops being null.
    /// </summary>
    private ResourceHolder		m_HoldAnimationResource = null;			// [在庫管理?]
    private SmoothMove m_VictoryAnimation = null;
    private SmoothMove m_ClearAnimation = null;
    /// <summary>
    /// Saved whole by SaveBattleData. LoadSaveData replaces the instance with the saved one, so a
    /// reference taken earlier keeps pointing at the old dictionary.
    /// </summary>
    private Dictionary<string, int> m_LinkSkillEnemy = new Dictionary<string, int>();		// [在庫管理?]
    private Dictionary<int, int> m_DestroyedGimmicks = new Dictionary<int, int>();		// [在庫管理?]
    private List<SpeedCounter.Group> _groups = new List<SpeedCounter.Group>();
    /// <summary>
    /// Characters that died in the last attack. ChangePlayer removes the outgoing character from
    /// this list, and both save paths store it only as character ids.
    /// </summary>
    private List<CharacterBase> m_CurrentDiePlayerList = new List<CharacterBase>();
    private ChangeCharacterUtility change_util = new ChangeCharacterUtility();
    private Dictionary<string, ResourceHolder> loaded_Resources = new Dictionary<string, ResourceHolder>();
    /// <summary>
    /// Filled in Initialize and walked in OnDestroy to unregister the same handler instances from
    /// the root logger.
    /// </summary>
    private LogHandler[] _logHandlers;
    private BattleSaveModel m_SaveData;
    private CheckBattleExistSaveModel m_BattleExistSaveData;
    /// <summary>
    /// One-shot token copied from the save in LoadSaveData. Reading OnetimeContinueToken returns it
    /// and clears it.
    /// </summary>
    private string m_OnetimeContinueToken;

    public Dictionary<string, int> LinkSkillEnemy {       // [在庫管理?]
        get { return this.m_LinkSkillEnemy; }
        set { this.m_LinkSkillEnemy = value; }
    }

    public Dictionary<int, int> DestroyedGimmicks {     // [在庫管理?]
        get { return this.m_DestroyedGimmicks; }
        set { this.m_DestroyedGimmicks = value; }
    }

    // ステージデータ
    private StageObjectManager _stageObjectManager = null;         // [在庫管理]

    /// <summary>
    /// [在庫管理]
    /// ステージのオブジェクトを管理しているStageObjectManager.
    /// </summary>
    public StageObjectManager StageObjectManager { get { return this._stageObjectManager; } }

    /// <summary>
    /// [在庫管理]
    /// 行動順を管理するSpeedCounter.Groupのインスタンスのリスト。
    /// </summary>
    public List<SpeedCounter.Group> Groups { get { return this._groups; } }

    // -------------
    // PUBLIC STATUS
    // -------------
    
    /// <summary>
    /// [在庫管理]
    /// PlayerType保護した人の Id
    /// </summary>
    public int RescuedUserId { get; set; }

    /// <summary>
    /// True only when the current phase is the last one. For example, with 3 phases and
    /// CurrentPhaseId 2, the check is 3 == 2 + 1. The test is equality only, so an id past the end
    /// yields false.
    /// </summary>
    public bool IsBattleEnd { get { if (this.m_BattleData.Phases.Count == (this.CurrentPhaseId + 1)) return true; return false; } }

    /// <summary>
    /// Goes through CurrentPhaseData, so the main monster comes from the extra-phase chain when
    /// SavedExtraPhaseLevel is above zero.
    /// </summary>
    public CHARA_TYPE GetMainMonster() { return this.CurrentPhaseData.MainMonster; }

    /// <summary>
    /// [在庫管理]
    /// </summary>
    public SmoothMove VictoryAnimation { get { return this.m_VictoryAnimation; } }      // [在庫管理]

    /// <summary>
    /// [在庫管理]
    /// </summary>
    public SmoothMove ClearAnimation { get { return this.m_ClearAnimation; } }          // [在庫管理]
    
    /// <summary>
    /// 現在のバトル状態を更新します
    /// </summary>
    public void Progress()
    {
        (this.m_StateManager.GetState(this.m_StateManager.CurrentStateNo) as State_Battle_Base).Progress();
    }
    
    /// <summary>
    /// 指定したバトル状態に遷移します
    /// </summary>
    /// <param name="stateNo"></param>
    public void ChangeState(BATTLE_STATE stateNo)
    {
        // The tutorial check runs on every transition. When a tutorial is enabled and available
        // for stateNo, the state machine is not changed here; the state is passed to StartTutorial
        // instead.
        _logger.LogDebug("Changing battle state into {0}", stateNo);

        // チュートリアルがあるならチュートリアル状態に移行する
        if (Singleton<TutorialManager>.I.TutorialEnabled == true && Singleton<TutorialManager>.I.IsAvailable(stateNo))
        {
            Singleton<TutorialManager>.I.StartTutorial(stateNo);
        }
        else
        {
            // チュートリアルが無いならそのまま遷移する
            this.m_StateManager.Change(stateNo);
        }

        // The face menu is refreshed on both branches, but only when the menu lookup gives a live
        // object.
        if (GUIManager.GetMenu<Menu_FaceInGame>(false))
            GUIManager.GetMenu<Menu_FaceInGame>(false).UpdateUI();	
	}

    #region カメラ
    /// <summary>
    /// Each of these getters creates its camera from a Resources prefab on first use, or whenever
    /// the field is null, including a destroyed object. A newly created camera starts inactive
    /// because GetAndCreateCamera deactivates it.
    /// </summary>
    public NewBattleCamera BattleCamera { get { if (this.m_BattleCamera == null) this.m_BattleCamera = GetAndCreateCamera<NewBattleCamera>("Prefabs/Camera/BattleCamera", this.m_CameraRoot); return this.m_BattleCamera; } }

    public EffectCamera EffectCamera { get { if (this.m_EffectCamera == null) this.m_EffectCamera = GetAndCreateCamera<EffectCamera>("Prefabs/Camera/EffectCamera", this.m_CameraRoot); return this.m_EffectCamera; } }

    public LoadingCamera LoadingCamera { get { if (this.m_LoadingCamera == null) this.m_LoadingCamera = GetAndCreateCamera<LoadingCamera>("Prefabs/Camera/LoadingCamera", this.m_CameraRoot); return this.m_LoadingCamera; } }

    /// <summary>
    /// Unlike the other cameras, this one is never created here. It must come from the serialized
    /// field, because InitCamera and ChangeCamera activate it directly.
    /// </summary>
    public Camera BlackCamera { get { return this.m_BlackCamera; } }

    public SkillCamera SkillCamera { get { if (this.m_SkillCamera == null) this.m_SkillCamera = GetAndCreateCamera<SkillCamera>("Prefabs/Camera/SkillCamera", this.m_CameraRoot); return this.m_SkillCamera; } }
    #endregion

    /// <summary>
    /// [在庫管理]
    /// キャラクターを指定した条件に基づいて絞り込む。
    /// </summary>
    /// <param name="playerType">絞り込むキャラクターのタイプ。</param>
    /// <param name="teamType">絞り込むキャラクターの敵率/味方率。</param>
    /// <returns>指定した条件を満たすキャラクターのコレクション。</returns>
    public IEnumerable<CharacterBase> GetCharacters(
        GetCharactersPlayerType playerType = GetCharactersPlayerType.Any,
        GetCharactersTeamType teamType = GetCharactersTeamType.Any,
        GetCharactersLifeState lifeState = GetCharactersLifeState.Any)
    {
        // Builds a deferred LINQ chain: each filter is applied only when the caller enumerates the
        // result. The result therefore reflects activity and death at enumeration time, not at
        // call time. Existing() is applied before any filter.
        var characters = this.StageObjectManager.Characters;

        characters = characters.Existing();

        switch (playerType)
        {
            // All three player options first keep only Player instances. Player keeps both reserve
            // and active players; the inner switch then narrows to inactive players (reserve) or
            // active players (non-reserve).
            case GetCharactersPlayerType.Player:
            case GetCharactersPlayerType.ReservePlayer:
            case GetCharactersPlayerType.NonReservePlayer:
                characters = characters.Where(c => c is Player);
                switch (playerType)
                {
                    case GetCharactersPlayerType.ReservePlayer:
                        characters = characters.Where(c => !c.gameObject.activeInHierarchy);
                        break;
                    case GetCharactersPlayerType.NonReservePlayer:
                        characters = characters.Where(c => c.gameObject.activeInHierarchy);
                        break;
                }
                break;
            case GetCharactersPlayerType.NonPlayer:
                characters = characters.Where(c => !(c is Player));
                break;
            // Unlike NonReservePlayer, this keeps every active character whatever its type.
            case GetCharactersPlayerType.NonReserveCharacter:
                characters = characters.Where(c => c.gameObject.activeInHierarchy);
                break;
        }

        // Any, and any unlisted team or life value, leaves the sequence unfiltered. For example,
        // (NonPlayer, Enemy, Alive) gives active-or-not non-players that are enemies and not dead.
        switch (teamType)
        {
            case GetCharactersTeamType.Friend:
                characters = characters.Where(c => c.IsFriend);
                break;
            case GetCharactersTeamType.Enemy:
                characters = characters.Where(c => c.IsEnemy);
                break;
        }

        switch (lifeState)
        {
            case GetCharactersLifeState.Alive:
                characters = characters.Where(c => !c.IsDead);
                break;
            case GetCharactersLifeState.Dead:
                characters = characters.Where(c => c.IsDead);
                break;
        }

        return characters;
    }

    /// <summary>
    /// Starts at 0. The -1 in m_PrevActivePlayerId means no earlier actor has been recorded yet.
    /// </summary>
    private int m_ActivePlayerId;      // 行動中のキャラクター ID
    private int m_PrevActivePlayerId = -1;
    /// <summary>
    /// 行動中のキャラクターのIdを設定，または取得します。
    /// </summary>
    public int ActivePlayerId {
        // The log looks up both the old and the new id before the field changes.
        set {
            _logger.LogDebug(
                "The current character changed from `{0}' into `{1}'.",
                this.StageObjectManager.GetCharacter(this.m_ActivePlayerId),
                this.StageObjectManager.GetCharacter(value));
            // The previous id moves only on a real change. For example, going from 3 to 5 stores
            // 3, and setting 5 again leaves 3 in place.
            if (this.m_ActivePlayerId != value) this.m_PrevActivePlayerId = this.m_ActivePlayerId;
            this.m_ActivePlayerId = value;
        }
        get { return this.m_ActivePlayerId; }
    }

    /// <summary>
    /// [在庫管理]
    /// 行動中のキャラクターのId。
    /// </summary>
    public int CurrentPlayerId { get { return this.m_ActivePlayerId; } }

    /// <summary>
    /// [在庫管理]
    /// 直前に行動したキャラクターのId。
    /// </summary>
    public int PrevActivePlayerId { get { return this.m_PrevActivePlayerId; } set { this.m_PrevActivePlayerId = value; } }

    /// <summary>
    /// 行動中のキャラクター
    /// </summary>
    public CharacterBase ActiveCharacter { get { return this.GetActivePlayer(); } }   // [在庫管理]

    /// <summary>
    /// 直前に行動したキャラクター。
    /// </summary>
    public CharacterBase LastActiveCharacter { get { return this.GetPrevActivePlayer(); } }   // [在庫管理]

    /// <summary>
    /// [在庫管理]
    /// 行動中のキャラクター。
    /// </summary>
    public CharacterBase CurrentCharacter { get { return this.StageObjectManager.GetCharacter(this.m_ActivePlayerId); } }

    /// <summary>
    /// [在庫管理]
    /// 行動中のキャラクター。キャラクターが行動中でない場合 null を返す。
    /// </summary>
    public Player CurrentPlayer { get { return this.CurrentCharacter as Player; } }

    /// <summary>
    /// 行動中のキャラクターを返します
    /// </summary>
    /// <returns>行動中のキャラクター</returns>
    public CharacterBase GetActivePlayer()
    {
        return this.CurrentCharacter;
    }

    /// <summary>
    /// 直前に行動したキャラクターを返します
    /// </summary>
    /// <returns>直前に行動したキャラクター</returns>
    public CharacterBase GetPrevActivePlayer()
    {
        return this.StageObjectManager.GetCharacter(this.PrevActivePlayerId);
    }

    /// <summary>
    /// 前回の攻撃で死亡したキャラクター達
    /// </summary>
    public List<CharacterBase> CurrentDiePlayerList {
        get { return this.m_CurrentDiePlayerList; }
        set { this.m_CurrentDiePlayerList = value; }
    }

    /// <summary>
    /// プレイヤーがユーザー操作で行動しているときのみ真
    /// </summary>
    public bool IsUserTurn
    {
        get
        {
            if (this.GetActivePlayer() == null)
                return false;

            // False when nobody is acting. Otherwise it is true only for a USER-controlled
            // character whose type is not FriendlyHuman.
            return this.GetActivePlayer().PlayerType == PLAYER_TYPE.USER && this.GetActivePlayer().characterType != CharacterType.FriendlyHuman;
        }
    }

    /// <summary>
    /// [在庫管理]	
    /// 現在進行中のフェイズ情報
    /// </summary>
    public PhaseData CurrentPhaseData
    {
        get {
            // The value is computed once and cached. The first read takes Phases[CurrentPhaseId]
            // and then follows ExtraPhaseData SavedExtraPhaseLevel times; for example, level 2
            // gives Phases[id].ExtraPhaseData.ExtraPhaseData. Changing CurrentPhaseId does not
            // refresh the cache; only assigning through the setter, for example null, forces a new
            // lookup.
            if (this.m_CurrentPhaseData == null) {
                this.m_CurrentPhaseData = this.m_BattleData.Phases[this.CurrentPhaseId];

                for (
                    int i = 0;
                    i < this.SavedExtraPhaseLevel;
                    i++)
                    this.m_CurrentPhaseData = this.m_CurrentPhaseData.ExtraPhaseData;
            }
            return this.m_CurrentPhaseData;
        }
        set { this.m_CurrentPhaseData = value; }
    }
    private PhaseData m_CurrentPhaseData = null;            // [在庫管理/現在進行中のフェイズ情報]
    private PhaseData m_NextPhaseData = null;               // [在庫管理/次のフェイズ情報]


    /// <summary>
    /// [在庫管理]	
    /// 次のフェイズ情報
    /// </summary>
    public PhaseData NextPhaseData
    {
        // Refreshed only while a later phase exists. On the last phase it returns whatever was
        // stored before, which is null if it was never read earlier. For example, with 3 phases
        // and id 2, it returns the value cached while id was 1.
        get	{
            // この先まだフェイズがあるなら
            if (this.m_BattleData.Phases.Count > this.CurrentPhaseId + 1)
            {
                this.m_NextPhaseData = this.m_BattleData.Phases[this.CurrentPhaseId+1];
            }
            return this.m_NextPhaseData;
        }
    }

    /// <summary>
    /// [在庫管理]	
    /// </summary>
    public bool IsExtraPhase { get; set; }      // [在庫管理]

    public StateManager<BATTLE_STATE,  BattleManager> State {
        get { return this.m_StateManager; }
    }

    private int m_CurrentPhaseId = 0;	//		 0[在庫管理] // 現在進行中のフェイズ
    public int CurrentPhaseId {
        get { return this.m_CurrentPhaseId; }
        set { this.m_CurrentPhaseId = value; }
    }

    /// <summary>
    /// [在庫管理]
    /// </summary>
    public int SavedExtraPhaseLevel { get; set; }

    /// <summary>
    /// [在庫管理]	
    /// </summary>
    public List<PlayerParameter> PlayerParamList {      // [在庫管理]
        get { return this.m_PlayerParamList; }
        set { this.m_PlayerParamList = value; }
    }

    /// <summary>
    /// [在庫管理]	
    /// </summary>
    public BattleData BattleData {
        get { return this.m_BattleData; }
        set { this.m_BattleData = value; }
    }

    /// <summary>
    /// [在庫管理]	
    /// </summary>
    public ParameterIndex ParameterIndex {
        get { return this.m_ParameterIndex; }
        set { this.m_ParameterIndex = value; }
    }

    /// <summary>
    /// [在庫管理]	
    /// </summary>
    public ScreenWipe ScreenWipe { get { return this.m_ScreenWipe; } }      // [在庫管理]

    public int[] PlayerOffsetResistance
    {
        // When the stored array is shorter than 16, every read returns a new zero array, so writes
        // into it are lost. Otherwise the stored array itself is returned, and writes change it.
        get { if (this.m_PlayerOffsetResist.Length < 16)return new int[16]; return this.m_PlayerOffsetResist; }
        private set { this.m_PlayerOffsetResist = value; }
    }
    public int[] EnemyOffsetResistance {
        get { if (this.m_EnemyOffsetResist.Length < 16)return new int[16]; return this.m_EnemyOffsetResist; }
        private set { this.m_EnemyOffsetResist = value; } 
    }

    /// <summary>
    /// [在庫管理]	
    /// アニメーション素材の管理情報
    /// </summary>
    public ResourceHolder HoldAnimation { get { return this.m_HoldAnimationResource; } }       // [在庫管理]

    /// <summary>
    /// [在庫管理]	
    /// アニメーション素材の管理情報
    /// </summary>
    public AssetMap AnimationAssetMap
    {
        get {
            if (this.HoldAnimation == null){
                return null;
            }else{
                return this.HoldAnimation.Resource as AssetMap;
            }
        }
    }

    /// <summary>
    /// [在庫管理]	
    /// limitTurnをもとに制限ターン数を更新する。
    /// </summary>
    public void UpdateLimitTurn()
    {
        // The limit display is shown only when the battle has bonus data. The remaining count is
        // LimitTurn minus CurrentTurnNo; for example, 20 - 7 shows "13".
        BonusDataModel bonus = BattleData.BonusData;
        bool isVisibled = (bonus != null);
        GUIManager.GetMenu<Menu_TurnList>(false).SetActiveLimitTurn(isVisibled);
        if (isVisibled) {
            GUIManager.GetMenu<Menu_TurnList>(false).SetLimitTurnText((Singleton<BattleManager>.I.LimitTurn - CurrentTurnNo).ToString());
        }
    }

      //自軍と敵軍の初期状態のオフセット耐性
    public void SetOffsetResist(int[] player, int[] enemy)
    {
        // Copies both inputs into fresh 16-element arrays, so shorter inputs are padded with
        // zeros. For example, a 10-entry player array leaves indices 10 to 15 at 0. Array.Copy
        // throws for inputs longer than 16 and for null inputs.
        var N = 16;
        var p = new int[N];
        var e = new int[N];
        Array.Copy(player, p, player.Length);
        Array.Copy(enemy, e, enemy.Length);
        PlayerOffsetResistance = p;
        EnemyOffsetResistance = e;
    }

    public VictoryOrDefeatConditionBase victoryOrDefeatCondition { get; private set; }
    public void SetVictoryOrDefeatCondition(QuestType questType)
    {
        // ProtectNPC quests always use the protect condition. For other quest types, LimitType 1
        // selects the USTurn condition, and any other value selects the normal condition.
        switch (questType)
        {
            case QuestType.ProtectNPC:
                victoryOrDefeatCondition = new ProtectNPCVictoryOrDefeatCondition(StageObjectManager, questType);
                break;
            default:
                if (Singleton<BattleManager>.I.LimitType == 1)
                {
                    victoryOrDefeatCondition = new USTurnVictoryOrDefeatCondition(StageObjectManager, questType);
                }
                else
                {
                    victoryOrDefeatCondition = new NormalVictoryOrDefeatCondition(StageObjectManager, questType);
                }
                break;
        }
    }

    public bool IsPlayerProceeding { get; set; }


    #region camera_util
    public bool IsFade()
    {
        if (this.m_ScreenWipe.IsFade)
            return true;

        return false;
    }

    /// <summary>
    /// Returns without doing anything, and without changing CurrentCamera, when there is no
    /// ScreenWipe. CurrentCamera is updated as soon as the fade starts, not when it finishes.
    /// Reaching BATTLE releases the BATTLE_INITIAL_LOCK taken in InitCamera.
    /// </summary>
    public void DoCrossFadeCamera(CAMERA from, CAMERA to, float time = 0.25f, float delay = 0.0f)
    {
        if (this.m_ScreenWipe == null)
            return;

        // GetCamera can create a camera on demand here through the lazy getters.
        Camera from_camera = this.GetCamera(from);
        Camera to_camera = this.GetCamera(to);

        this.DoCrossFadeCamera(from_camera, to_camera, time, delay);
        this.CurrentCamera = to;
        if (to == CAMERA.BATTLE)
            Singleton<InputManager>.I.InputLock.Unlock("BATTLE_INITIAL_LOCK");
    }

    public void DoCrossFadeCamera(Camera from, Camera to, float time = 0.25f, float delay = 0.0f)
    {
        if (this.m_ScreenWipe == null)
            return;

        // 暗転復路時は事前にonにしておかないと
        from.gameObject.SetActive(true);
        to.gameObject.SetActive(true);
        // The fade runs as a coroutine on this component, so it stops if this object is disabled
        // or destroyed.
        StartCoroutine(this.m_ScreenWipe.CrossFadePro(from, to, time, delay));
    }

    public Camera GetCamera(CAMERA camera)
    {
        // Any value outside the five enum members returns null.
        switch (camera)
        {
            case CAMERA.BATTLE:
                return this.BattleCamera.camera;

            case CAMERA.EFFECT:
                return this.EffectCamera.camera;

            case CAMERA.LOADING:
                return this.LoadingCamera.camera;

            case CAMERA.EVENT:
                return this.SkillCamera.camera;

            case CAMERA.BLACK:
                return this.BlackCamera;

            default:
                return null;
        }
    }

    /// <summary>
    /// Reading these four getters creates any of those cameras not yet made. SkillCamera is not
    /// among the cameras switched off here, so its active state is left as it is.
    /// </summary>
    public void ChangeCamera(CAMERA camera)
	{
        this.BattleCamera.gameObject.SetActive(false);
        this.EffectCamera.gameObject.SetActive(false);
        this.LoadingCamera.gameObject.SetActive(false);
        this.BlackCamera.gameObject.SetActive(false);

        Camera cam = GetCamera(camera);
        cam.gameObject.SetActive(true);

        this.CurrentCamera = camera;

        // CAMERA_LOCK blocks input while any non-battle camera is current and is released on
        // return to BATTLE. It is separate from BATTLE_INITIAL_LOCK.
        if (camera != CAMERA.BATTLE)
        {
            Singleton<InputManager>.I.InputLock.Lock("CAMERA_LOCK");    // BATTLE 以外の時はロック
        }
        else
        {
            Singleton<InputManager>.I.InputLock.Unlock("CAMERA_LOCK");  // BATTLE の時はロックを解除
        }
    }
    #endregion
    
    /// <summary>
    /// 交代元のキャラクターの位置をもとに、交代先をリスポーンさせる位置を決める。
    /// </summary>
    /// <param name="character">交代元のキャラクター。</param>
    /// <returns>配置可能なグリッドの座標。</returns>
    private Vector3 GetRespawnPoint(CharacterBase character)
    {
        // If the character's sphere overlaps only the character itself, the character's own
        // position is kept.
        var sphere = character.GetSphere();

        var stageObjectsIntersectingSphere =
            StageObjectUtils.StageObjectsIntersectsWith(sphere);
        if (!stageObjectsIntersectingSphere.Any(x => x != character))
        {
            return character.CacheTrans.position;
        }

        // 配置可能なグリッド点のうち、最も近い位置を指定する。
        var candidates = AIUtil.GridPointsSpherePlacable(Stage.I, 0.5f, character.Radius, 0).Select(point =>
            new { point, sqrDistance = (point - character.CacheTrans.position).sqrMagnitude });

        // Candidates are ordered by squared distance, which gives the same order as true distance
        // without square roots. For example, points at distance 1 and 2 give 1 and 4, and the
        // first is chosen. If no grid point is placeable, FirstOrDefault yields the zero vector.
        var min_distance_point =
            candidates.OrderBy(a => a.sqrDistance).Select(a => a.point).FirstOrDefault();

        return min_distance_point;
    }

    /// <summary>
    /// プレイヤーキャラクターを変更する
    /// </summary>
    /// <param name="changeFromId">変更元プレイヤーID</param>
    /// <param name="changeToId">変更先プレイヤーID</param>
    public void ChangePlayer(int changeFromId, int changeToId, bool state_change=true)
    {
        // The outgoing character is set to WAIT and hidden before GetRespawnPoint runs.
        // GetRespawnPoint still reads its sphere and position and skips it in the overlap test.
        // The target is positioned and rotated before it is activated. The cast to Player requires
        // the target to be a Player.
        var currentPlayer = StageObjectManager.GetCharacter(changeFromId);
        var target = StageObjectManager.GetCharacter(changeToId);

        currentPlayer.State.Change(Logic_Character_State.STATE.WAIT);

        // 交換
        currentPlayer.gameObject.SetActive(false);
        target.CacheTrans.position = GetRespawnPoint(currentPlayer);
        target.CacheTrans.rotation = currentPlayer.CacheTrans.rotation;
        target.gameObject.SetActive(true);

        target.UI.SetAttackBaseEffect(false);
        target.State.Change(Logic_Character_State.STATE.ATTACK_HOLD);

        // ボイス付きで
        ((Player)target).Sound.ExchangedSound();


        // 速度リセット
        currentPlayer.SpeedCounter.Reset();
        // Both speed counters are reset before the turn list swaps their entries and redraws, so
        // the list shows the reset values.
        target.SpeedCounter.Reset();

        // タイムリストにも反映
        GUIManager.GetMenu<Menu_TurnList>(false).SwapItem(currentPlayer.SpeedCounter, target.SpeedCounter);
        GUIManager.GetMenu<Menu_TurnList>(false).UpdateTurnList();


        // プレイヤーが死亡していたら配列から削除
        if (this.m_CurrentDiePlayerList.Contains(currentPlayer))
        {
            // Then ActivePlayerId is set through its setter, which records the outgoing id as the
            // previous actor. Passing state_change as false lets the caller keep the current
            // battle state instead of returning to TURN_MAIN.
            this.m_CurrentDiePlayerList.Remove(currentPlayer);
        }


        // 交代先プレイヤーのIDへ
        Singleton<BattleManager>.I.ActivePlayerId = target.Id;


        if(state_change){
            // バトルの状態をターンメインへ戻す
            this.State.Change(BATTLE_STATE.TURN_MAIN);
        }


        // GUIの更新を行う
        GUIManager.GetMenu<Menu_FaceInGame>(false).UpdateUI();


        // プレイヤーに 交代されたことを通知する
        foreach (var stageObject in Singleton<BattleManager>.I.GetCharacters())
        {
            // Every existing character, of any team and life state, is notified after the new
            // active id is set. Each component on it that implements IGlobalPlayerChangeHandler is
            // called once.
            foreach (var h in stageObject.GetComponents(typeof(IGlobalPlayerChangeHandler)))
            {
                var handler = (IGlobalPlayerChangeHandler)h;
                handler.OnGlobalPlayerChange();
            }
        }
    }
    #region 保存関連

    /// <summary>
    /// LogHandlerを適切なゲームオブジェクトに割り当てて開始する。
    /// </summary>
    private IEnumerable<LogHandler> CreateLogHandlers()
    {
        yield break;
    }

    /// <summary>
    /// パスを Unity3D 形式に連結する。
    /// </summary>
    private string CombinePath(string pathA, string pathB)
    {
        if (pathA.Last() == '/')
        {
            pathA = pathA.Remove(pathA.Length - 1);
        }

        return pathA + pathB;
    }

    /// <summary>
    /// Logging に登録してある LogHandler を削除する。
    /// </summary>
    private void OnDestroy()
    {
        // These calls pair with the EnsureEffectsLoaded calls in InitEffects for the same shared
        // loaders.
        WeaponAttackEffectPlayer.SharedEffectLoader.MakeDirty();
        RubberEffectPlayer.SharedEffectLoader.MakeDirty();
        EffectPlayerTemplate<DragonEffectPlayer>.SharedEffectLoader.MakeDirty();

        // Removes exactly the handler instances added in Initialize, which is why that array was
        // materialized there.
        foreach (var handler in this._logHandlers)
        {
            Logging.GetLogger("root").RemoveHandler(handler);
        }

        // スリープ禁止を解除
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    protected override void Initialize()
    {
        // The packet setup runs once per process because of the IsInitialized guard.
        if (!Coop_Model_OperationPacket.IsInitialized)
        {
            Coop_Model_OperationPacket.Initialize_Coop_Model_OperationPacket();
        }

        // The save is read first so that restored counters, achievement data and the multiplayer
        // lobby flags are in place before InitState enters SET_UP.
        this.LoadSaveData();

        // Fresh achievement data is created when there was no save, or when the save held none.
        if (this.achievementParams == null)
        {
            this.achievementParams = new AchievementParams();
        }

        // スリープ禁止
        if (Singleton<DataTransferManager>.I.CoopMode)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        // ToArray fixes the handler set so OnDestroy later removes the same objects that were
        // added here.
        this._logHandlers = this.CreateLogHandlers().ToArray();
        foreach (var handler in this._logHandlers)
        {
            Logging.GetLogger("root").AddHandler(handler);
            Logging.LogDebug(handler.ToString());
        }

        // StageObjectManager and ScreenWipe are taken from this same GameObject. Code that reads
        // StageObjectManager, or fades through ScreenWipe, needs these components to exist.
        this._stageObjectManager = base.GetComponent<StageObjectManager>();
        this.m_ScreenWipe = base.GetComponent<ScreenWipe>();

        this.change_util.Init(this);

        // InitCamera must run before anything reads the on-demand camera getters, because it sets
        // the parent root. InitState then immediately changes to SET_UP.
        this.InitCamera();
        this.InitState();
        this.InitFaceInGame();

        StartCoroutine(InitAnimation());
        StartCoroutine(InitEffects());
    }

    /// <summary>
    ///指定したパスから Prefab を読み込みインスタンスを生成して、指定した親と結び付けます。
    ///変数を返します
    /// </summary>
    /// <param name="prefab_path"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    private static T GetAndCreateCamera<T>(string prefab_path, Transform parent) where T : Component
    {
        // Loads and instantiates the prefab, parents it, then deactivates it, so a new camera
        // never renders until a switch or fade activates it. If the prefab has no T component,
        // null is returned.
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(prefab_path)) as GameObject;
        obj.transform.parent = parent;
        T ret = obj.GetComponent<T>();

        obj.SetActive(false);
        return ret;
    }

    /// <summary>
    /// カメラの初期化を行います
    /// </summary>
    private void InitCamera()
    {
        // The black camera is the starting view, and input stays locked until the first fade to
        // the battle camera releases BATTLE_INITIAL_LOCK.
        this.m_CameraRoot = GameObject.Find("/Camera").transform;

        // BLACK maps to the serialized black camera, so nothing is created here.
        var camera = GetCamera(BattleManager.CAMERA.BLACK);
        camera.gameObject.SetActive(true);
        CurrentCamera = CAMERA.BLACK;

        Singleton<InputManager>.I.InputLock.Lock("BATTLE_INITIAL_LOCK");
    }

    private void InitFaceInGame()
    {
        if (Singleton<DataTransferManager>.I == null)
            return;

        // A tower quest gets the area-point retire dialog only when both continuous point and
        // continuous reward data are present. Every other case uses the info dialog.
        if (Singleton<DataTransferManager>.I.QuestInfo != null && Singleton<DataTransferManager>.I.QuestInfo.IsTower == true
            && Singleton<DataTransferManager>.I.BattleData.continuousPoint != null && Singleton<DataTransferManager>.I.BattleData.continuousReward != null)
        {
            // タワークエストなら
            GUIManager.GetMenu<Menu_FaceInGame>(false).RetireDialog = GUIManager.GetMenu<Menu_AreaPointRetireDialog>(false);
        }
        else
        {
            GUIManager.GetMenu<Menu_FaceInGame>(false).RetireDialog = GUIManager.GetMenu<Menu_InfoDialog>(false);
        }
    }

    /// <summary>
    /// バトル状態を初期化する
    /// </summary>
    private void InitState() {
		// The tower and normal machines differ only in their PARAM_SETUP and BATTLE_END state
		// classes; every other state is the same.
		if (Singleton<DataTransferManager>.I.QuestInfo != null && Singleton<DataTransferManager>.I.QuestInfo.IsTower == true)
        {
            InitStateTower();
        }
        else
        {
            InitStateNormal();
        }
	}

	private void InitStateNormal()
	{
		// All states are registered with this manager as owner before the single Change to SET_UP,
		// so the first transition can reach any of them.
		this.m_StateManager = new StateManager<BATTLE_STATE, BattleManager>();

		this.m_StateManager.AddState(BATTLE_STATE.SET_UP,					typeof(State_Battle_SetUp),					this);
		this.m_StateManager.AddState(BATTLE_STATE.PARAM_SETUP,					typeof(State_Battle_ParamSetup),			this);
		this.m_StateManager.AddState(BATTLE_STATE.SET_UP_PLAYER,				typeof(State_Battle_PlayerSetup),			this);
		this.m_StateManager.AddState(BATTLE_STATE.ENEMY_SETUP,					typeof(State_Battle_EnemySetup),			this);
		this.m_StateManager.AddState(BATTLE_STATE.PHASE_START,					typeof(State_Battle_PhaseStart),			this);
		this.m_StateManager.AddState(BATTLE_STATE.EXTRA_PHASE_SETUP,			typeof(State_Battle_ExtraPhaseSetup),		this);
		this.m_StateManager.AddState(BATTLE_STATE.TURN_SETUP,					typeof(State_Battle_TurnSetup),				this);
		this.m_StateManager.AddState(BATTLE_STATE.TURN_START,					typeof(State_Battle_TurnStart),				this);
        this.m_StateManager.AddState(BATTLE_STATE.TURN_MAIN,					typeof(State_Battle_TurnMain),              this);
		this.m_StateManager.AddState(BATTLE_STATE.TURN_END,						typeof(State_Battle_TurnEnd),				this);
        this.m_StateManager.AddState(BATTLE_STATE.MANUAL_EXCHANGE_PLAYERS,		typeof(State_Battle_ManualExchangePlayers),	this);
		this.m_StateManager.AddState(BATTLE_STATE.PHASE_END,					typeof(State_Battle_PhaseEnd),				this);
		this.m_StateManager.AddState(BATTLE_STATE.BATTLE_END,					typeof(State_Battle_BattleEnd),				this);
		this.m_StateManager.AddState(BATTLE_STATE.SUSPEND,						typeof(State_Battle_Suspend),				this);

        this.m_StateManager.AddState(BATTLE_STATE.LOBBY,	typeof(State_Battle_CoopLobby),	this);

        this.m_StateManager.Change(BATTLE_STATE.SET_UP);
	}

    private void InitStateTower()
    {
        this.m_StateManager = new StateManager<BATTLE_STATE, BattleManager>();

        this.m_StateManager.AddState(BATTLE_STATE.SET_UP, typeof(State_Battle_SetUp), this);
        this.m_StateManager.AddState(BATTLE_STATE.PARAM_SETUP, typeof(State_Battle_ParamSetup_Tower), this);
        this.m_StateManager.AddState(BATTLE_STATE.SET_UP_PLAYER, typeof(State_Battle_PlayerSetup), this);
        this.m_StateManager.AddState(BATTLE_STATE.ENEMY_SETUP, typeof(State_Battle_EnemySetup), this);
        this.m_StateManager.AddState(BATTLE_STATE.PHASE_START, typeof(State_Battle_PhaseStart), this);
        this.m_StateManager.AddState(BATTLE_STATE.EXTRA_PHASE_SETUP, typeof(State_Battle_ExtraPhaseSetup), this);
        this.m_StateManager.AddState(BATTLE_STATE.TURN_SETUP, typeof(State_Battle_TurnSetup), this);
        this.m_StateManager.AddState(BATTLE_STATE.TURN_START, typeof(State_Battle_TurnStart), this);
        this.m_StateManager.AddState(BATTLE_STATE.TURN_MAIN, typeof(State_Battle_TurnMain), this);
        this.m_StateManager.AddState(BATTLE_STATE.TURN_END, typeof(State_Battle_TurnEnd), this);
        this.m_StateManager.AddState(BATTLE_STATE.MANUAL_EXCHANGE_PLAYERS, typeof(State_Battle_ManualExchangePlayers), this);
        this.m_StateManager.AddState(BATTLE_STATE.PHASE_END, typeof(State_Battle_PhaseEnd), this);
        this.m_StateManager.AddState(BATTLE_STATE.BATTLE_END, typeof(State_Battle_BattleEnd_Tower), this);
        this.m_StateManager.AddState(BATTLE_STATE.SUSPEND, typeof(State_Battle_Suspend), this);

        this.m_StateManager.AddState(BATTLE_STATE.LOBBY, typeof(State_Battle_CoopLobby), this);

        this.m_StateManager.Change(BATTLE_STATE.SET_UP);
    }

	/// <summary>
	/// Each load is followed by a one-frame yield, so the preloads are spread across successive
	/// frames.
	/// </summary>
	private IEnumerator InitEffects() {
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.PhaseForward, 1);
        yield return null;
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.SlingSkill_TrajectoryPoint, 15);
        yield return null;
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.SlingSkill_ImpactPoint, 1);
        yield return null;
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.Common_DamageNumbers, 150);
        yield return null;
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.Common_ComboDamageEffect, 10);
        yield return null;
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.Common_ComboNumbers, 3);
        yield return null;
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.Common_ComboInheritedEffect, 6);
        yield return null;
        Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.Common_ComboTrail, 6);
        yield return null;
        WeaponAttackEffectPlayer.SharedEffectLoader.EnsureEffectsLoaded();
        yield return null;
        RubberEffectPlayer.SharedEffectLoader.EnsureEffectsLoaded();
        yield return null;
        EffectPlayerTemplate<DragonEffectPlayer>.SharedEffectLoader.EnsureEffectsLoaded();
        yield return null;
        AIUtil.PreloadFanAreaPrefab();
        yield return null;
        AIUtil.PreloadStraightAreaPrefab();
    }

    /// <summary>
    /// The animations become available only when this coroutine finishes; until then
    /// VictoryAnimation and ClearAnimation are null.
    /// </summary>
    private IEnumerator InitAnimation()
    {
        var key = "battle/ui/LogoAnimation";
        var commands = new List<LoadCommand>();
        commands.Add(new LoadCommand(key, 1, false));

        Singleton<ResourceManager>.I.Load(commands,
            result => { this.m_HoldAnimationResource = result[key]; });

        // Polls each frame until the ResourceManager callback stores the holder. If the callback
        // never provides the key, the loop never ends.
        while (this.m_HoldAnimationResource == null)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

        // The asset is instantiated, hidden, and given two positions offset from the GUI camera:
        // 200 and then 100 units below it, both 10 units toward the camera on z.
        this.m_VictoryAnimation = ((GameObject)Instantiate(
                Singleton<BattleManager>.I.AnimationAssetMap.GetAsset("Victory"))).GetComponent<SmoothMove>();
        this.m_VictoryAnimation.SetActive(false);
        m_VictoryAnimation.Init(Singleton<GUIManager>.I.GUICamera.transform.position + new Vector3(0, -200, -10),
            Singleton<GUIManager>.I.GUICamera.transform.position + new Vector3(0, -100, -10));

        yield return new WaitForSeconds(1.0f);

        this.m_ClearAnimation = ((GameObject)Instantiate(
                Singleton<BattleManager>.I.AnimationAssetMap.GetAsset("Clear"))).GetComponent<SmoothMove>();
        this.m_ClearAnimation.SetActive(false);
        m_ClearAnimation.Init(Singleton<GUIManager>.I.GUICamera.transform.position + new Vector3(0, -200, -10),
            Singleton<GUIManager>.I.GUICamera.transform.position + new Vector3(0, -100, -10));

        yield return null;
    }
    #endregion

    /// <summary>
    /// This counter is separate from CurrentTurnNo. TakeNextTurn advances only this one, and only
    /// CurrentTurnNo is saved and restored.
    /// </summary>
    private int m_TurnNo = 0;
    /// <summary>
    /// [在庫管理]	
    /// 現在のターン数を教えてくれるさん
    /// </summary>
    public int TurnNo	{ get { return this.m_TurnNo; } }

    private float m_SynchronizedAt = 0;
    /// <summary>
    /// [在庫管理]	
    /// いま何秒経過したかを教えてくれるさん。
    /// </summary>
    public float TurnTime
    {
        // Elapsed real time since the last sync, never negative.
        get { return Mathf.Max(Time.realtimeSinceStartup - this.m_SynchronizedAt, 0); }
    }

    /// <summary>
    /// [在庫管理]	
    /// ターン数を進める。時差指定オプション付き
    /// </summary>
    /// <param name="timeDifference">指定時間。</param>
    public void TakeNextTurn(float timeDifference = 0)
    {
        this.m_TurnNo++;
        // Back-dates the sync point by timeDifference. For example, a call at 100.0 s with 1.5
        // sets 98.5, so TurnTime reads 1.5 at once. A negative difference keeps TurnTime at 0
        // until the later moment.
        this.m_SynchronizedAt = Time.realtimeSinceStartup - timeDifference;
    }

    /// <summary>
    /// [在庫管理]	
    /// </summary>
    public void UpdateNetworkMode()
    {
        // The online branch is taken only in coop with a connected socket. It applies the current
        // network mode and clears queued packets on every character and gimmick, then clears the
        // old turn sequence. The offline branch only forces OFFLINE and leaves queued packets
        // untouched.
        if (Singleton<CoopManager>.I.IsCoop && Singleton<ValnetixWebSocket>.I.IsConnected()){
            // 通信可能状態にする。

            foreach (CharacterBase character in this.StageObjectManager.Characters) {
                Coop_Helper coopHelper = character.ComponentCache.GetComponent<Coop_Helper>(false);
                if(coopHelper != null)
                    coopHelper.ChangeNetworkMode(Singleton<CoopManager>.I.CurrentNetworkMode);
                character.PacketReceiver.EraseAllPackets();
            }

            foreach (StageGimmickBase gimmick in this.StageObjectManager.Gimmicks) {
                Coop_Helper coopHelper = gimmick.GetComponent<Coop_Helper>();
                if (coopHelper != null)
                    coopHelper.ChangeNetworkMode(Singleton<CoopManager>.I.CurrentNetworkMode);
                gimmick.PacketReceiver.EraseAllPackets();
            }

            Singleton<CoopManager>.I.ClearOldTurnReceivedPacktSequence();

        }else{
            // 通信できない状態にする。

            foreach (CharacterBase character in this.StageObjectManager.Characters) {
                // Characters look up their helper through ComponentCache, while gimmicks call
                // GetComponent directly.
                Coop_Helper coopHelper = character.ComponentCache.GetComponent<Coop_Helper>(false);
                if (coopHelper != null)
                    coopHelper.ChangeNetworkMode(COOP_NETWORK_MODE.OFFLINE);
            }

            foreach (StageGimmickBase gimmick in this.StageObjectManager.Gimmicks) {
                Coop_Helper coopHelper = gimmick.GetComponent<Coop_Helper>();
                if (coopHelper != null)
                    coopHelper.ChangeNetworkMode(COOP_NETWORK_MODE.OFFLINE);
            }
        }
    }

    /// <summary>
    /// /// バトルセーブデータを保存します
    /// </summary>
    public void SaveBattleData(string continue_token = null)
    {
        // チュートリアルなら保存しない
        if (Singleton<DataTransferManager>.I.IsFirstBattle)
            return;

        // The first battle returns before this point, so nothing is stored for it.
        BattleSaveModel save_data = new BattleSaveModel();

        save_data.ContinueToken = continue_token;
        save_data.RescuedUserId = RescuedUserId;

        // プレイヤー情報を保存
        save_data.PlayerParameters = new PlayerInfo[this.PlayerParamList.Count];
        for (int i = 0; i < this.PlayerParamList.Count; i++)
        {
            save_data.PlayerParameters[i] = new PlayerInfo();
            save_data.PlayerParameters[i].Create(PlayerParamList[i]);
        }

        List<StageObjectStatus> stageObjList = new List<StageObjectStatus>();
        foreach (StageObjectBase stageObj in StageObjectManager.I.StageObjects)
        {
            PLAYER_TYPE playerType = stageObj.PlayerType;
            Monster mons = stageObj as Monster;
            // Monsters of type FriendlyHuman are stored under the ENEMY player type rather than
            // their own.
            if (mons != null && mons.characterType == CharacterType.FriendlyHuman)
            {
                playerType = PLAYER_TYPE.ENEMY;
            }
            StageObjectStatus statusObj = new StageObjectStatus(
                    stageObj.Id,
                    playerType,
                    Restoration.DumpGameObject(stageObj.gameObject)
                );
            stageObjList.Add(statusObj);
        }
        save_data.StageObjectStatus = stageObjList.ToArray();
        
        // Only the phase id is stored here; the extra-phase depth is represented by ExtraCount
        // below.
        save_data.PhaseId = Singleton<BattleManager>.I.CurrentPhaseId;

        save_data.Token = Singleton<DataTransferManager>.I.BattleToken;
        save_data.QuestInfo = Singleton<DataTransferManager>.I.QuestInfo;
        save_data.EventToken = this.BattleData.EventToken;

        List<SpeedCountStatus> speedStatus = new List<SpeedCountStatus>();
        foreach (StageObjectBase stageObj in StageObjectManager.I.StageObjects)
        {
            SpeedCounter counter = stageObj.GetComponent<SpeedCounter>(false);
            // Only objects with a SpeedCounter get a speed entry, keyed by object id, with the
            // group's sync speed, priority and immobile flag.
            if (counter)
            {
                SpeedCountStatus status = new SpeedCountStatus();
                status.char_id = stageObj.Id;
                status.speed = counter.GetGroup().GetCurrentSpeedForSync();
                status.priority = counter.Priority;
                status.immobile = counter.Immobile;
                speedStatus.Add(status);
            }
        }
        save_data.SpeedSountStatus = speedStatus.ToArray();

        save_data.NextStageObjectId = StageObjectManager.I.NextStageObjectId;

        // Stored as ids, since character objects are recreated on load.
        save_data.CurrentDiePlayerIds = CurrentDiePlayerList.Select(x => x.Id).ToArray();

        Menu_FaceInGame menu_FaceInGame = GUIManager.GetMenu<Menu_FaceInGame>(false);
        // Reward and status-ring data are saved only when the face menu exists; otherwise those
        // fields keep their defaults.
        if (null != menu_FaceInGame) {
            QuestRewardStatus status = new QuestRewardStatus();
            CurrentPhaseData.SaveDroppedRewardCount(ref status);
            save_data.RewardInfo = status;

            save_data.StatusRingCharaIds = menu_FaceInGame.GetStatusRingPlayerIds();
        }

        // 協力してるかどうか
        save_data.IsCoop = Singleton<DataTransferManager>.I.CoopMode;

        // オーナーかどうか
        save_data.IsLobbyOwner = Singleton<DataTransferManager>.I.LobbyModel.isOwner;

        // CurrentPhaseData is used here and for rewards, so it resolves the extra-phase chain if
        // it has not been cached yet.
        save_data.ExtraCount = CurrentPhaseData.ExtraCount;

        save_data.AchievementParams = achievementParams;

        save_data.CurrentTurnNo = CurrentTurnNo;
        save_data.LimitTurn = LimitTurn;
        save_data.LimitType = LimitType;

        save_data.DestructionRate = DestructionRate;
        save_data.DestructionParts = DestructionParts;

        save_data.LinkSkillEnemy = LinkSkillEnemy;
        save_data.DestroyedGimmicks = DestroyedGimmicks;

        SerializeHelper.Serialize(SerializeHelper.BATTLE_SAVE_DATA, save_data);
        // Serialize writes through the save keys, and PlayerPrefs.Save then forces the stored
        // prefs to be written to disk.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// /// バトルセーブデータをロードします
    /// </summary>
    public void LoadSaveData()
    {
        // Both keys are read on every call, and either may be null when nothing is stored.
        this.m_SaveData = SerializeHelper.Deserialize<BattleSaveModel>(SerializeHelper.BATTLE_SAVE_DATA);
        this.m_BattleExistSaveData = SerializeHelper.Deserialize<CheckBattleExistSaveModel>(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);

        // Only a full save restores turn, limit, destruction and link or gimmick data; the
        // existence-check save never does.
        if (this.m_SaveData != null)
        {
            m_OnetimeContinueToken = m_SaveData.ContinueToken;
            achievementParams = m_SaveData.AchievementParams;
            RescuedUserId = m_SaveData.RescuedUserId;

            CurrentTurnNo = m_SaveData.CurrentTurnNo;
            LimitTurn = m_SaveData.LimitTurn;
            LimitType = m_SaveData.LimitType;
            DestructionRate = m_SaveData.DestructionRate;
            DestructionParts = m_SaveData.DestructionParts;

            LinkSkillEnemy = m_SaveData.LinkSkillEnemy;
            DestroyedGimmicks = m_SaveData.DestroyedGimmicks;
        }

        // A coop full save wins. The existence-check save switches to multiplayer only when there
        // is no coop full save. In both cases a new lobby model carries the stored owner flag.
        if (this.m_SaveData != null && this.m_SaveData.IsCoop == true)
        {
            // バトルタイプをマルチに変更
            Singleton<DataTransferManager>.I.BattleType = DataTransferManager.BATTLE_TYPE.MULTI;

            Singleton<DataTransferManager>.I.LobbyModel = new UserLobby();
            Singleton<DataTransferManager>.I.LobbyModel.isOwner = this.m_SaveData.IsLobbyOwner;
        }
        else if(this.m_BattleExistSaveData != null && this.m_BattleExistSaveData.IsCoop == true){
            // バトルタイプをマルチに変更
            Singleton<DataTransferManager>.I.BattleType = DataTransferManager.BATTLE_TYPE.MULTI;

            Singleton<DataTransferManager>.I.LobbyModel = new UserLobby();
            Singleton<DataTransferManager>.I.LobbyModel.isOwner = this.m_BattleExistSaveData.IsLobbyOwner;
        }
    }

    /// <summary>
    /// 次のバトル開始時のキャラクター配置情報を渡すために保存する
    /// </summary>
    public void SaveStageObejctStatusForNextBattle()
    {
        // Replaces any earlier InitialInfo. Stage objects are dumped with withoutTransform true,
        // and the face menu must exist here, unlike in SaveBattleData.
        Singleton<DataTransferManager>.I.InitialInfo = new QuestInitialInfo();
        Singleton<DataTransferManager>.I.InitialInfo.StageObjectStatus = ExtractStageObjectData(true);
        Singleton<DataTransferManager>.I.InitialInfo.DiePlayerIds = CurrentDiePlayerList.Select(x => x.Id).ToArray();

        Menu_FaceInGame menu_FaceInGame = GUIManager.GetMenu<Menu_FaceInGame>(false);
        Singleton<DataTransferManager>.I.InitialInfo.StatusRingCharaIds = menu_FaceInGame.GetStatusRingPlayerIds();
    }

    /// <summary>
    /// StageObject データを復元
    /// </summary>
    public void RestoreAllObjects()
    {
        // Does nothing without a save. Otherwise every current stage object must have a saved
        // entry with its id, since the first match's Status is read directly.
        if (SaveData != null)
        {
            foreach (StageObjectBase obj in StageObjectManager.I.StageObjects)
            {
                Restoration.RestoreGameObject(
                    obj.gameObject,
                    SaveData.StageObjectStatus.Where(c => c.CharaId == obj.Id)
                        .FirstOrDefault().Status
                    );
            }

            Menu_FaceInGame menu_FaceInGame = GUIManager.GetMenu<Menu_FaceInGame>(false);
            // The reward status is restored only when the face menu exists, which mirrors the
            // guard used when saving.
            if (null != menu_FaceInGame) {
                menu_FaceInGame.SetRewarsStatus(SaveData.RewardInfo);
            }
        }
    }

    /// <summary>
    /// /// バトルセーブデータを削除します
    /// </summary>
    public void ClearBattleSaveData(bool deleteBattleData = true, bool deleteCheckData = true)
    {
        Debug.Log("<color=red>ClearBattleSaveData </color>" + "deleteBattleData: " + deleteBattleData + " deleteCheckData: " + deleteCheckData);

        // Each flag clears both the in-memory copy and the stored key, so a later LoadSaveData
        // will not bring that part back.
        if (deleteBattleData == true)
        {
            this.m_SaveData = null;
            BattleSaveHelper.DeleteKey(SerializeHelper.BATTLE_SAVE_DATA);
        }

        if (deleteCheckData == true)
        {
            this.m_BattleExistSaveData = null;
            BattleSaveHelper.DeleteKey(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);
        }
    }

    /// <summary>
    /// ステージ上のオブジェクトの配置情報を抽出する
    /// </summary>
    private List<StageObjectStatus> ExtractStageObjectData(bool withoutTransform = false)
    {
        List<StageObjectStatus> stageObjList = new List<StageObjectStatus>();
        foreach (StageObjectBase stageObj in StageObjectManager.I.StageObjects)
        {
            PLAYER_TYPE playerType = stageObj.PlayerType;
            Monster mons = stageObj as Monster;
            // Objects whose CharacterType is NPC_FRIEND are recorded as ENEMY, and
            // withoutTransform is passed through to the dump.
            if (mons != null && mons.CharacterType == CHARA_TYPE.NPC_FRIEND)
            {
                playerType = PLAYER_TYPE.ENEMY;
            }
            StageObjectStatus statusObj = new StageObjectStatus(
                    stageObj.Id,
                    playerType,
                    Restoration.DumpGameObject(stageObj.gameObject, withoutTransform)
                );
            stageObjList.Add(statusObj);
        }
        return stageObjList;
    }

    public BattleSaveModel SaveData
    {
        get { return m_SaveData; }
        set { m_SaveData = value; }
    }

    public CheckBattleExistSaveModel BattleExistSaveData
    {
        get { return m_BattleExistSaveData; }
        set { m_BattleExistSaveData = value; }
    }

    public AchievementParams achievementParams { get; set; }

    public ChangeCharacterUtility ChangeUtil
    {
        get {
            return this.change_util;
        }
    }

    public Dictionary<string, ResourceHolder> LoadedResources
    {
        get { return this.loaded_Resources; }
        set { this.loaded_Resources = value; }
    }

    public string OnetimeContinueToken
    {
        get {
            // One-shot: the first read returns the token and clears it, and every later read
            // returns null until LoadSaveData sets it again.
            var token = m_OnetimeContinueToken;
            m_OnetimeContinueToken = null;
            return token;
        }
    }
}
