/*
 * Sets up and runs a battle character built from sibling logic components. Init may run only once.
 * It resolves the move, animation, effect, state, status, sound, buff and camera components, adds
 * the bad-status components, the path drawers and a rebound collider, and calls each child
 * Logic_Character_Base's Init with the effect logic first. It then optionally adds an AI and
 * raises Initialized. CreateDamageOperation folds buffs, passive skills on both sides and the
 * target's damage handlers into the multipliers of the main and sub AttackInfo objects, then sums
 * DamageUtils results into one DirectDamageOperation. PlayAI runs the character's AI at most once
 * per BattleManager turn number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Through ITurnMainHandler, OnTurnMain forwards to PlayAI, so a turn callback and a direct PlayAI
/// call share the same once-per-turn guard.
/// </summary>
public abstract class CharacterBase : StageObjectBase, ITurnMainHandler
{
    /// <summary>属性耐性パラメーター</summary>
    [SerializeField]
    private ResistAttributesParameter
        attack_resist_param;

    // リンク攻撃フラグ
    private const int ATTACK_FLAG_LINK = 2;

    #region Events

    /// <summary>
    /// 初期化時に発行されるイベントです。
    /// </summary>
    public event System.EventHandler Initialized;

    #endregion

    #region Fields

    /// <summary>アニメーター</summary>
    private Animator _animator;

    /// <summary>キャラクターリソース</summary>
    protected CharacterResource resource { get; private set; }

    /// <summary>コリジョン判定</summary>
    private CollisionDetector _collisionDetector = null;

    /// <summary>速度管理コンポーネント</summary>
    private SpeedCounter _speedCounter = null;

    /// <summary>パーティ設定</summary>
    private PLAYER_TYPE m_PlayerType;

    /// <summary>キャラクター設定</summary>
    private CHARA_TYPE m_CharacterType;
    /// <summary>
    /// Kept apart from m_CharacterType, which comes from the parameter's CHARA_TYPE. This field is
    /// copied from resource.characterType only when a resource is given; otherwise it stays at the
    /// enum default, and HPColor and PlayAttrEffect read it.
    /// </summary>
    private CharacterType m_characterType;
    protected Logic_Character_Move m_MoveLogic;
    protected CharacterAnimation m_AnimationLogic;
    protected Logic_Character_Effect _effect;
    protected Logic_Character_State m_StateLogic;
    protected Logic_Character_Status m_StatusLogic;
    private Rigidbody m_CacheRigdbody = null;

    /// <summary>
    /// These caches are filled lazily by the Cached* properties below, and null means not yet
    /// looked up. GetComponents returns an empty array when nothing is attached, so that empty
    /// result is cached too. Skills added after the first read are not seen unless the setter
    /// resets the field to null.
    /// </summary>
    private MonsterKillerPassiveSkill[] cached_killer_skills = null; // モンスターキラーのCache
    private RevengeAttackPassiveSkill[] cached_revenge_skills = null; // リベンジのCache
    private GutsPassiveSkill[] cached_guts_skill = null; // 根性のCache
    private CriticalPassiveSkill[] cached_critical_skills = null; // Critical付与のCache
    private AttackUPRequiredCurrentHPPassiveSkill[] cached_attackUP_requiredHP_skills = null;// HP条件付き与ダメージ倍率のCache
    /// <summary>
    /// GetComponent gives null when no ReviveReservation is attached, so CachedReviveReservation
    /// keeps repeating the lookup on every read until one exists.
    /// </summary>
    private ReviveReservation cached_revive_reservation = null;// 復活のCache

    #endregion

    #region Accessors

    /// <summary>
    /// Exposes the serialized resistance parameter. GetStats copies it into the stats, and
    /// PlayAttrEffect reads the target's copy to decide which effects to show.
    /// </summary>
    public ResistAttributesParameter AttackResistPatam {
        get { return attack_resist_param; }
        set { attack_resist_param = value; }
    }

    /// <summary>
    /// キャラクターのパラメータを取得します。
    /// </summary>
    /// <value>キャラクターのパラメータ。</value>
    public CharacterParameter Parameter { get; private set; }

    /// <summary>
    /// キャラクターのモデルの親オブジェクトを取得します。
    /// </summary>
    public Transform Model { get; protected set; }

    public Transform m_HPRing {
        get {
            // Goes through the UI property, which asks ComponentCache for Logic_Character_UI on
            // every access.
            return UI.HpRing.transform;
        }
    }

    public virtual bool AIRequired
    {
        // Only a coop client that is not the lobby owner, while CoopManager reports an active coop
        // session, gets false. For example, CoopMode on, not owner and IsCoop true yields false;
        // offline play yields true. Init adds an AI only when this is true.
        get { return !Singleton<DataTransferManager>.I.CoopMode || Singleton<DataTransferManager>.I.LobbyModel.isOwner || !Singleton<CoopManager>.I.IsCoop; }
    }

    public AssetMap EffectAssetBundle
    {
        get
        {
            // resource is null until Init stores it, and Init also accepts null, so this getter
            // can return null.
            if (resource != null)
            {
                return resource.GetEffect();
            }
            return null;
        }
    }

    public Animator CacheAnimator { get { return _animator; } }

    /// <summary>
    /// Copies the current Status values and the resistance parameter over the base stats. Status is
    /// only resolved in Init, so this depends on Init having run.
    /// </summary>
    public override BattleCharacterStats GetStats()
    {
        var stats = base.GetStats();

        stats.Defense = Status.Defense;       // 防御力
        stats.HP = Status.HP;         // 体力
        stats.AttackMultiplier = Status.AttackMultiplier;    // 攻撃上昇
        stats.DefenseMultiplier = Status.DefenseMultiplier;    //防御上昇
        stats.ComboMultiplier = Status.ComboMultiplier;      //コンボ上昇
        stats.resistance = attack_resist_param;   //ダメージ耐性
        stats.CriticalMultiplier = Status.CriticalMultiplier;   //クリティカル上昇

        return stats;
    }

    /// <summary>
    /// When false, Init disables the rebound collider and HPColor shows an enemy with the
    /// non-objective color.
    /// </summary>
    public virtual bool IsObjective { get { return true; } }
    /// <summary>
    /// ターン開始時にキャラクターの位置をリセットするかどうかを取得します。
    /// </summary>
    public virtual bool IsResetStagePosition { get { return true; } }

    /// <summary>
    /// Death is read from Status.IsDie, so it follows whatever Logic_Character_Status reports.
    /// </summary>
    public override bool IsDead { get { return this.Status.IsDie; } }

    /// <summary>
    /// By default every character forms its own group keyed by its Id. Subclasses can override this
    /// to share a group.
    /// </summary>
    public virtual string GroupId { get { return Id.ToString(); } }

    public bool HasInitialized { get; private set; }

    #endregion

    #region BadStatus

    // 状態異常コンポーネントの情報
    private List<System.Type> badStatusClasses = new List<System.Type>{
	typeof(PoisonStatus),          // 毒
	typeof(PetrifiedStatus),       // 麻痺
        typeof(StunStatus),            // スタン
        typeof(ReduceStatus),          // 能力低下
        typeof(FrozenStatus),          // 凍結
        typeof(CountDownDeathStatus),  // カウントダウン死
        typeof(SkillBarrierStatus),    // スキル封印
        typeof(ShieldStatus)           // シールド
    };

    // 状態異常コンポーネント情報渡し
    public IEnumerable<IBadStatusHandler> GetBadStatusComponentCache()
    {
        // The sequence is lazy and yields one entry per type in badStatusClasses, in list order.
        // An entry is null when the cache finds no such component or the component does not
        // implement IBadStatusHandler.
        foreach (Type t in badStatusClasses)
        {
            yield return ComponentCache.GetComponent(t, true) as IBadStatusHandler;
        }
    }

    // 状態異常コンポーネントの追加
    private void AddBadStatusComponents()
    {
        foreach (Type t in badStatusClasses)
        {
            // The component is added only when missing, so prefabs that already carry a status
            // component keep their configured instance.
            if (gameObject.GetComponent(t) == null)
            {
                gameObject.AddComponent(t);
                Debug.Log("[BadStatus:g]Add > " + t.ToString());
            }
        }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// 初期化
    /// </summary>
    // param : キャラパラメーター
    // playerType : キャラクタの種類
    public void Init(CharacterParameter param, PLAYER_TYPE playerType, CharacterResource resource)
    {
        // A second Init would add duplicate drawers, counters and colliders, so repeated
        // initialization is rejected with an exception.
        if (HasInitialized)
        {
            throw new System.InvalidOperationException("This character has already been initialized.");
        }

        // The resource may be null. EffectAssetBundle and the characterType copy below check for
        // that, but GetThumbnail does not.
        this.resource = resource;

        Parameter = param;

        // Create a path drawer.
        RawPathDrawer = gameObject.AddComponent<PathDrawer>();
        // Two drawers draw the raw path in red and the optimized path in green. Their different
        // offsets keep the two lines from overlapping.
        RawPathDrawer.color = Color.red;
        RawPathDrawer.offset = new Vector3(0.1f, 0.0f, 0.1f);

        OptimizedPathDrawer = gameObject.AddComponent<PathDrawer>();
        OptimizedPathDrawer.color = Color.green;
        OptimizedPathDrawer.offset = new Vector3(0.2f, 0.0f, 0.2f);

        // Each of these is null when the component is absent. Only CameraController gets a
        // fallback, which is added further down.
        m_MoveLogic = GetComponent<Logic_Character_Move>();
        m_AnimationLogic = GetComponent<CharacterAnimation>();
        _effect = GetComponent<Logic_Character_Effect>();
        m_StateLogic = GetComponent<Logic_Character_State>();
        m_StatusLogic = GetComponent<Logic_Character_Status>();
        Sound = GetComponent<Logic_Character_Sound>();
        Buff = GetComponent<Logic_Character_Buff>();
        CameraController = GetComponent<Logic_Character_CameraController>();

        // 状態異常コンポーネントの追加
        AddBadStatusComponents();

        InitOperator();

        _collisionDetector = GetComponent<CollisionDetector>();
        // SpeedCounter and Sync are always created here rather than looked up. The Init guard
        // ensures they are added once.
        _speedCounter = gameObject.AddComponent<SpeedCounter>();
        Sync = gameObject.AddComponent<Logic_Character_Sync>();

        if (CameraController == null)
        {
            CameraController = gameObject.AddComponent<Logic_Character_CameraController>();
        }

        ShieldStatus seild = gameObject.GetComponent<ShieldStatus>();
        if (seild == null)
        {
            gameObject.AddComponent<ShieldStatus>();
        }

        // The rebound collider lives on a new child object on its own layer. It is placed at the
        // character's origin after parenting and copies the center and radius of CacheCollider, so
        // it matches the character's own hit volume.
        SphereCollider reboundSphereCollider = new GameObject("ReboundCollider").AddComponent<SphereCollider>();
        reboundSphereCollider.gameObject.layer = Layers.GetLayer("ReboundCollider");
        reboundSphereCollider.transform.parent = this.transform;
        reboundSphereCollider.transform.localPosition = Vector3.zero;
        reboundSphereCollider.center = this.CacheCollider.center;
        reboundSphereCollider.radius = this.CacheCollider.radius;
        if (!IsObjective)
        {
            reboundSphereCollider.enabled = false;
        }

        m_PlayerType = playerType;

        // The CHARA_TYPE comes from the parameter, whereas the CharacterType field below comes
        // from the resource.
        m_CharacterType = param.CharaType;
        if (resource != null)
        {
            m_characterType = resource.characterType;
        }

        // The virtual hook runs after the components and types are assigned but before the
        // animator lookup. A subclass can therefore set Model here for the next step to use.
        Init(param);


        // The Animator is searched under Model when a model is set. Otherwise the whole hierarchy
        // is searched and a warning is logged.
        if (Model)
        {
            _animator = Model.GetComponentInChildren<Animator>();
        }
        else
        {
            _animator = this.GetComponentInChildren<Animator>();
            Logging.GetLogger("root.character-base").LogWarning("Invalid animator");
        }

        IEnumerable<Logic_Character_Base> subLogics = GetComponentsInChildren<Logic_Character_Base>();

        // OrderBy is a stable sort, so the effect logic (key -1) is initialized first. Every other
        // logic keeps the order returned by GetComponentsInChildren, including logics on child
        // objects.
        subLogics = subLogics.OrderBy(GetLogicInitializationSortKey);
        foreach (var subLogic in subLogics)
        {
            subLogic.Init(param, this);
        }

        // Subclasses get this hook only after every sub-logic has been initialized.
        OnInitLogics();

        // The base AddAI returns null and Init ignores the returned value, so only subclasses that
        // override AddAI actually attach an AI.
        if (AIRequired)
        {
            AddAI();
        }
        // The flag is set before the event fires, so Initialized handlers already see
        // HasInitialized as true.
        HasInitialized = true;
        OnInitialized(EventArgs.Empty);
    }

    // ロジックの初期化順を制御します。
    private int GetLogicInitializationSortKey(Logic_Character_Base logic)
    {
        // エフェクトの初期化を優先させます。
        if (logic is Logic_Character_Effect) return -1;
        return 0;
    }

    /// <summary>
    /// 入力による初期化の上書きな処理
    /// </summary>
    protected virtual void Init(CharacterParameter chara)
    {
        // 固有処理無し
    }

    #endregion

    #region Game Properties

    /// <summary>
    /// キャラクターが操作可能状態かを取得します。
    /// </summary>
    /// <value><c>true</c> if this instance is active character; otherwise, <c>false</c>.</value>
    public bool IsActiveCharacter { get { return IsActivePlayer(); } }

    /// <summary>
    /// キャラクターが操作可能状態かを取得します。
    /// この番号と操作番号が一致するキャラが操作対象キャラになります。
    /// 操作番号とはBattleManager.CurrentPlayerIdのこと。
    /// </summary>
    public bool IsActivePlayer()
    {
        // The match is made on Id alone, so exactly the character whose Id equals
        // BattleManager.ActivePlayerId is treated as controllable.
        return Singleton<BattleManager>.I.ActivePlayerId == this.Id;
    }

    /// <summary>
    /// このキャラクターのプレイヤー（味方、敵）を取得します。
    /// </summary>
    public override PLAYER_TYPE PlayerType
    {
        get { return m_PlayerType; }
    }

    public CHARA_TYPE CharacterType
    {
        get
        {
            return m_CharacterType;
        }
        set
        {
            m_CharacterType = value;
        }
    }

    public CharacterType characterType
    {
        get { return m_characterType; }
        set { m_characterType = value; }
    }

    #endregion

    public Logic_Character_UI UI
    {
        get { return this.ComponentCache.GetComponent<Logic_Character_UI>(true); }
    }

    public Logic_Character_Move Move { get { return m_MoveLogic; } }

    public CharacterAnimation Animation { get { return m_AnimationLogic; } }

    public Logic_Character_Effect Effect { get { return _effect; } }

    public Logic_Character_State State { get { return m_StateLogic; } }

    public Logic_Character_Status Status { get { return m_StatusLogic; } }

    public CollisionDetector CollisionDetector { get { return _collisionDetector; } }

    public SpeedCounter SpeedCounter { get { return _speedCounter; } }

    public Logic_Character_Sync Sync { get; private set; }

    public Logic_Character_Sound Sound { get; private set; }

    public Logic_Character_CameraController CameraController { get; private set; }

    public Logic_Character_Buff Buff { get; private set; }

    /// <summary>
    /// このキャラクターの移動経路を描画するコンポーネントを取得します。
    /// 絞り込みを行っていない移動経路を描画します。
    /// </summary>
    public PathDrawer RawPathDrawer { get; private set; }

    /// <summary>
    /// このキャラクターの移動経路を描画するコンポーネントを取得します。
    /// 絞り込みを行った後の移動経路を描画します。
    /// </summary>
    public PathDrawer OptimizedPathDrawer { get; private set; }

    // キャラクターに対応したリングのカラーの取得
    public Color HPColor
    {
        get
        {
            // The checks run in order: a non-objective enemy, then any other enemy, then a coop
            // ally this client cannot control, otherwise the player color. A FriendlyHuman
            // character type overrides all of them. For example, a FriendlyHuman enemy ends up
            // with FRIENDLY_NPC_COLOR.
            Color color = ColorConstants.PLAYER_COLOR;

            if (this.PlayerType == PLAYER_TYPE.ENEMY && !IsObjective)
            {
                color = ColorConstants.NON_OBJECTIVE_COLOR;
            }
            else if (this.PlayerType == PLAYER_TYPE.ENEMY)
            {
                color = ColorConstants.ENEMY_COLOR;
            }
            else if (Singleton<DataTransferManager>.I.CoopMode && !Singleton<CoopManager>.I.IsControllablePlayer(this.Id))
            {
                color = ColorConstants.COOP_FRIEND_COLOR;
            }

            if (characterType == global::CharacterType.FriendlyHuman)
            {
                color = ColorConstants.FRIENDLY_NPC_COLOR;
            }

            return color;
        }
    }

    public Rigidbody CacheRigidbody
    {
        get
        {
            // Unity's bool conversion treats a destroyed Rigidbody as false, so the cache is
            // refilled from rigidbody whenever it is missing or destroyed.
            if (!m_CacheRigdbody)
            {
                m_CacheRigdbody = rigidbody;
            }
            return m_CacheRigdbody;
        }
    }

    /// <summary>
    /// It starts at -1 so that any turn number of 0 or more passes the PlayAI check the first time.
    /// </summary>
    private int _lastTurnAIPlayed = -1;
    public int LastTurnAIPlayed { get { return _lastTurnAIPlayed; } }
    public int TurnNumberLastAttacked = -1;

    /// <summary>
    /// Both damage entry points forward to Status with CHANGE_INTO_DAMAGE_STATE set, so the
    /// defender always enters its damage state.
    /// </summary>
    public override long Damage(CharacterBase attacker, int attackNumber)
    {
        return Status.Damage(attacker, attackNumber, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE);
    }

    public override long DamageWithAttack(CharacterBase attacker, int attack)
    {
        return Status.DamageWithAttack(attacker, attack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE);
    }

    public virtual void OnTurnMain()
    {
        PlayAI();
    }

    /// <summary>
    /// ロジック各種初期化を完了したタイミングで呼び出されます。
    /// </summary>
    protected virtual void OnInitLogics()
    {
    }
    public void PlayAI()
    {
        Logging.GetLogger("root.character-base").LogDebug("Play AI@{0}", this);

        // For example, after the AI plays in turn 3 the value is 3, and any further call during
        // turn 3 returns here.
        if (_lastTurnAIPlayed >= Singleton<BattleManager>.I.TurnNo)
        {
            Logging.GetLogger("root.character-base").LogDebug("The character AI already played (turn: {0})@{1}", Singleton<BattleManager>.I.TurnNo, this);
            return;
        }

        // The lookup finds the first component implementing ICharacterAI. The turn is recorded
        // only when one exists, so a character without an AI retries on every call.
        ICharacterAI ai = (ICharacterAI)GetComponent(typeof(ICharacterAI));
        if (ai != null)
        {
            ai.Play();
            _lastTurnAIPlayed = Singleton<BattleManager>.I.TurnNo;
        }
        else
        {
            Logging.GetLogger("root.character-base").LogDebug("The character `{0}' has no AI!", this);
        }
    }

    #region Rigidbody

    public void StopRigidbody()
    {
        // Only the linear velocity is cleared. Angular velocity and constraints are left
        // unchanged.
        CacheRigidbody.velocity = Vector3.zero;
    }

    public void FreezeRigidbody()
    {
        // This locks all three positions and the rotation. UnfreezeRigidbody below releases only X
        // and Z, so the body can move on the horizontal plane while its height and rotation stay
        // fixed.
        CacheRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
    }

    public void UnfreezeRigidbody()
    {
        CacheRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
    }

    #endregion

    #region cached skills

    /// <summary>
    /// Each Cached* property fills its field on first read and then returns the stored array.
    /// Assigning null through the setter forces a fresh lookup on the next read.
    /// </summary>
    private MonsterKillerPassiveSkill[] CachedKillerSkills
    {
        get
        {
            if (cached_killer_skills == null)
            {
                cached_killer_skills = GetComponents<MonsterKillerPassiveSkill>();
            }
            return cached_killer_skills;
        }
        set
        {
            cached_killer_skills = value;
        }
    }

    private RevengeAttackPassiveSkill[] CachedRevengeSkills
    {
        get
        {
            if (cached_revenge_skills == null)
            {
                cached_revenge_skills = GetComponents<RevengeAttackPassiveSkill>();
            }
            return cached_revenge_skills;
        }
        set
        {
            cached_revenge_skills = value;
        }
    }

    public GutsPassiveSkill[] CachedGutsSkill
    {
        get
        {
            if (cached_guts_skill == null)
            {
                cached_guts_skill = GetComponents<GutsPassiveSkill>();
            }
            return cached_guts_skill;
        }
        set
        {
            cached_guts_skill = value;
        }
    }

    public CriticalPassiveSkill[] CachedCriticalSkills
    {
        get
        {
            if (cached_critical_skills == null)
            {
                cached_critical_skills = GetComponents<CriticalPassiveSkill>();
            }
            return cached_critical_skills;
        }
        set
        {
            cached_critical_skills = value;
        }
    }

    public AttackUPRequiredCurrentHPPassiveSkill[] CachedAttackUPRequiredHPSkills
    {
        get
        {
            if (cached_attackUP_requiredHP_skills == null)
            {
                cached_attackUP_requiredHP_skills = GetComponents<AttackUPRequiredCurrentHPPassiveSkill>();
            }
            return cached_attackUP_requiredHP_skills;
        }
        set
        {
            cached_attackUP_requiredHP_skills = value;
        }
    }

    public ReviveReservation CachedReviveReservation
    {
        get
        {
            if (cached_revive_reservation == null)
            {
                cached_revive_reservation = GetComponent<ReviveReservation>();
            }
            return cached_revive_reservation;
        }
        set
        {
            cached_revive_reservation = value;
        }
    }

    #endregion

    #region Damage
    /// <summary>
    /// The method builds FinalDamageMultiplier in a fixed order: attacker buff, killer skills,
    /// target multiply handlers, critical skills, revenge, HP-conditioned skills, then damage cut.
    /// Additions made after a multiplication are not scaled by it. For example, 1.0 plus a 20% buff
    /// gives 1.2; a 0.5 killer rate makes 1.7; a target handler returning 0.5 halves it to 0.85; a
    /// 0.3 critical bonus then gives 1.15. The passed AttackInfo objects are modified in place, so
    /// reusing them compounds the results.
    /// </summary>
    public DirectDamageOperation CreateDamageOperation(StageObjectBase target, AttackInfo main_attack_info, DAMAGE_FLAGS flags = DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, float knockBackSpeed = 0.0f, float knockBackDuration = 0.0f, params AttackInfo[] sub_attack_info)
    {
        // ダメージの計算
        // 各補正による通常ダメージ、コンボによるダメージを計算する
        // Defender: 防御キャラ
        // Attacker: 攻撃キャラ
        // ダメージのPlayerへの受け渡しは、各補正で算出された値とDefenderを利用して行う

        // override direction for multi target (same direction)
        main_attack_info.Direction = main_attack_info.Direction != null ? main_attack_info.Direction.Value : StageObjectUtils.DirectionForTarget(this, target);

        // A null multiplier would make every nullable sum below null, so it starts at the neutral
        // value 1.0.
        if (main_attack_info.FinalDamageMultiplier == null)
        {
            main_attack_info.FinalDamageMultiplier = 1.0;
        }

        // 与ダメージburf値の反映
        main_attack_info.FinalDamageMultiplier = main_attack_info.FinalDamageMultiplier + this.Buff.GetBuffValue(BUFF_TYPE.FINAL_DAMAGE_MULTIPLYER) / 100.0;

        #region スキル

        #region モンスターキラー

        // Each skill that matches the target adds its Rate, so several matching killer skills
        // stack additively.
        MonsterKillerPassiveSkill[] skillMK = CachedKillerSkills;
        foreach (MonsterKillerPassiveSkill skill in skillMK)
        {
            if (skill.IsTarget(target) == true)
            {
                main_attack_info.FinalDamageMultiplier = main_attack_info.FinalDamageMultiplier + skill.Rate;
            }
        }

        #endregion

        #endregion

        #region 相手に依存する

        // ダメージを受けるキャラのダメージ補正を反映
        foreach (ICharacterDamageMultiplyHandler handler in target.GetComponents(typeof(ICharacterDamageMultiplyHandler)))
        {
            // Every multiply handler on the target scales the main multiplier. A sub attack with a
            // null multiplier takes the handler value t directly, which is the same as treating it
            // as 1.0. The buff and killer bonuses added above reach the main attack only.
            var t = handler.OnCharacterDamageMultiply(this, main_attack_info.Attributes, flags);
            main_attack_info.FinalDamageMultiplier = main_attack_info.FinalDamageMultiplier * t;

            if (sub_attack_info != null)
            {
                foreach (AttackInfo attack_info in sub_attack_info)
                {
                    if (attack_info.FinalDamageMultiplier == null)
                    {
                        attack_info.FinalDamageMultiplier = t;
                    }
                    else
                    {
                        attack_info.FinalDamageMultiplier = attack_info.FinalDamageMultiplier * t;
                    }
                }
            }
        }

        // Critical付与
        foreach (CriticalPassiveSkill cps in CachedCriticalSkills)
        {
            // The lottery is refreshed before IsActive is read, so each skill's activation is
            // re-evaluated on every damage operation. Gravity sub attacks never receive the
            // critical bonus.
            cps.UpdateLottery();

            if (cps.IsActive)
            {
                main_attack_info.FinalDamageMultiplier = main_attack_info.FinalDamageMultiplier + cps.DamageMultiplier;
                flags |= DAMAGE_FLAGS.SHOW_AS_SKILL_CRITICAL;

                if (sub_attack_info != null)
                {
                    foreach (AttackInfo attack_info in sub_attack_info)
                    {
                        if (attack_info.Attributes == AttackAttributes.Gravity)
                        {
                            continue;
                        }

                        // This adds to the nullable multiplier; a sub attack whose multiplier
                        // is still null is treated as 1.0 before the addition.
                        attack_info.FinalDamageMultiplier = (attack_info.FinalDamageMultiplier ?? 1.0) + cps.DamageMultiplier;
                    }
                }
            }
        }

        #region リベンジスキル

        // リベンジアタックスキル
        if ((flags & DAMAGE_FLAGS.DISABLE_REVENGE) == 0)
        {
            // The revenge bonus depends on the attacker's own current and maximum HP. It applies
            // to the main attack only and is skipped when DISABLE_REVENGE is set.
            RevengeAttackPassiveSkill[] skillRAS = CachedRevengeSkills;
            foreach (RevengeAttackPassiveSkill skill in skillRAS)
            {
                main_attack_info.FinalDamageMultiplier = main_attack_info.FinalDamageMultiplier + skill.CalcDamageRate(this.Status.HP, this.Status.MaxHP);
            }
        }

        #endregion

        #endregion

        #region 根性

        // Targets that are not characters skip guts, the defMaxHP and link-resist setup, and the
        // revive check below.
        CharacterBase targetBase = (target as CharacterBase);
        if (targetBase != null)
        {
            // 根性スキル
            if (targetBase.CachedGutsSkill != null)
            {
                foreach (GutsPassiveSkill skill in targetBase.CachedGutsSkill)
                {
                    if (skill.IsEnableHpRate(targetBase.Status.HP, targetBase.Status.MaxHP))
                    {
                        // One guts skill enabled at the target's current HP is enough to set
                        // DONT_DIE, so the loop stops at the first match.
                        flags |= DAMAGE_FLAGS.DONT_DIE;
                        break;
                    }
                }
            }
        }

        if (targetBase != null)
        {
            int defMaxHP = targetBase.Status.MaxHP;
            main_attack_info.defMaxHP = defMaxHP;

            // An attack carrying the link bit gets the target's LinkSkillResist added to
            // DownResist. Because this is +=, calling again with the same AttackInfo adds it
            // again.
            if ((main_attack_info.flag & ATTACK_FLAG_LINK) != 0)
            {
                main_attack_info.DownResist += target.LinkSkillResist;
            }

            if (sub_attack_info != null)
            {
                foreach (AttackInfo attack_info in sub_attack_info)
                {
                    attack_info.defMaxHP = defMaxHP;

                    if ((attack_info.flag & ATTACK_FLAG_LINK) != 0)
                    {
                        attack_info.DownResist += target.LinkSkillResist;
                    }
                }
            }
        }

        // HP-conditioned bonuses are checked against the attacker's HP and apply only while the
        // attacker is not in its skill state. Gravity sub attacks are skipped, the same as for
        // criticals.
        if (CachedAttackUPRequiredHPSkills != null && State.IsSkillState == false)
        {
            foreach (AttackUPRequiredCurrentHPPassiveSkill skill in CachedAttackUPRequiredHPSkills)
            {
                if (skill.IsEnableHpRate(Status.HP, Status.MaxHP))
                {
                    main_attack_info.FinalDamageMultiplier = main_attack_info.FinalDamageMultiplier + skill.DamageMultiplier;
                    if (sub_attack_info != null)
                    {
                        foreach (AttackInfo attack_info in sub_attack_info)
                        {
                            if (attack_info.Attributes == AttackAttributes.Gravity)
                            {
                                continue;
                            }

                            attack_info.FinalDamageMultiplier = (attack_info.FinalDamageMultiplier ?? 1.0) + skill.DamageMultiplier;
                        }
                    }
                }
            }
        }

        #endregion

        #region ComponentCache

        // ダメージを受けるキャラのダメージ補正を反映
        float damageResistScale = 0f;
        // All damage-cut values are summed. A positive sum s turns into the scale 1 − s, clamped
        // at 0. For example, 0.3 + 0.2 gives 0.5 and halves the damage, while 0.7 + 0.6 gives
        // −0.3, clamped to 0, which removes it. A sum of zero or less leaves the multipliers
        // unchanged and does not set DEFENSE.
        foreach (ICharacterDamageCutMultiplyHandler handler in target.GetComponents(typeof(ICharacterDamageCutMultiplyHandler)))
        {
            damageResistScale += handler.OnCharacterDamageCutMultiply(this, main_attack_info.Attributes, flags);
        }

        if (damageResistScale > 0f)
        {
            flags |= DAMAGE_FLAGS.DEFENSE;
            damageResistScale = 1f - damageResistScale;
            if (damageResistScale < 0f)
            {
                damageResistScale = 0f;
            }

            main_attack_info.FinalDamageMultiplier = main_attack_info.FinalDamageMultiplier * damageResistScale;

            if (sub_attack_info != null)
            {
                foreach (AttackInfo attack_info in sub_attack_info)
                {
                    if (attack_info.FinalDamageMultiplier == null)
                    {
                        attack_info.FinalDamageMultiplier = damageResistScale;
                    }
                    else
                    {
                        attack_info.FinalDamageMultiplier = attack_info.FinalDamageMultiplier * damageResistScale;
                    }
                }
            }
        }

        #endregion

        #region リザレクション

        #region 復活リザーブ

        // RESURRECTION is flagged only when the target has an active reservation with at least one
        // enabled count left.
        if (targetBase != null &&
            targetBase.CachedReviveReservation != null && targetBase.CachedReviveReservation.EnabledCount > 0 &&
            targetBase.CachedReviveReservation.IsActive)
        {
            flags |= DAMAGE_FLAGS.RESURRECTION;
        }

        #endregion

        #endregion

        #region ダメージ算出計算

        // atkParam, attributes は手動で上書き
        AttackParam atkParam = main_attack_info.atkParam;
        // atkParam refers to the main attack's AttackParam object. When that object is not null,
        // the sub-attack values merged below are added into it directly.
        AttackAttributes attributes = main_attack_info.Attributes;

        // Each AttackInfo is calculated on its own. A critical on any of them sets
        // SHOW_AS_CRITICAL for the whole operation, and a sub attack without a direction gets the
        // same target direction as the main one.
        DamageResult damageResult = DamageUtils.CalculateDamage(this, target, main_attack_info);
        if (damageResult.IsCritical) flags |= DAMAGE_FLAGS.SHOW_AS_CRITICAL;

        // Sub AttackInfoがあったらダメージを加算しておく
        if (sub_attack_info != null)
        {
            foreach (AttackInfo attack_info in sub_attack_info)
            {
                attack_info.Direction = attack_info.Direction != null ? attack_info.Direction.Value : StageObjectUtils.DirectionForTarget(this, target);
                DamageResult damageResultSub = DamageUtils.CalculateDamage(this, target, attack_info);
                
                // override critical flag for individual attack_info
                if (damageResultSub.IsCritical) flags |= DAMAGE_FLAGS.SHOW_AS_CRITICAL;
                
                // Only BaseDamage and ComboDamage are summed from the sub results. The operation
                // later reads Damage from the combined result.
                damageResult.BaseDamage += damageResultSub.BaseDamage;
                damageResult.ComboDamage += damageResultSub.ComboDamage;

                // Priority: mainAtkInfo > subAtkInfo > MyStat
                if (attack_info.atkParam != null)
                {
                    if (atkParam == null)
                    {
                        atkParam = new AttackParam();
                    }

                    atkParam.spDamage += attack_info.atkParam.spDamage;
                    atkParam.decreaseCombo += attack_info.atkParam.decreaseCombo;
                    atkParam.decreaseComboRate += attack_info.atkParam.decreaseComboRate;
                }
            }
        }

        // This applies only when the attacker's owner is a Player and the target's stats convert
        // combos into damage. For example, a combo count of 12 gives BaseDamage 1 and ComboDamage
        // 12, replacing everything calculated above.
        Player attackerPlayer = Status.Owner as Player;
        if (attackerPlayer != null)
        {
            BattleCharacterStats defStats = target.GetStats();
            if (defStats.ComboCountConvertDamage)
            {
                damageResult.BaseDamage = 1L;   // BaseDamage は最低値 1 を保障される
                damageResult.ComboDamage = attackerPlayer.ComboCounter.ComboCount;
            }
        }

        // main_attack_info.Direction was filled at the start of the method, so Value is always
        // available here for the knockback direction.
        DirectDamageOperation operation = new DirectDamageOperation()
        {
            Attacker = this,

            Damage = damageResult.Damage,
            ComboDamage = damageResult.ComboDamage,

            atkParam = atkParam,
            DamageFlags = flags,
            AttackAttributes = attributes,
            KnockBackParameter = new KnockBackParameter { Direction = main_attack_info.Direction.Value, InitialSpeed = knockBackSpeed, Duration = knockBackDuration },
            Direction = main_attack_info.Direction
        };

        // A random seed is attached unless NO_RANDOM is set. Operations built with NO_RANDOM keep
        // RandomSeed at its default.
        if ((flags & DAMAGE_FLAGS.NO_RANDOM) == 0)
        {
            operation.RandomSeed = GetRandomSeed();
        }

        return operation;

        #endregion
    }

    /// <summary>
    /// CHANGE_INTO_DAMAGE_STATE is always ORed into the caller's flags, so this overload cannot
    /// produce an operation without it. The main overload takes the flags as given.
    /// </summary>
    public DirectDamageOperation CreateDamageOperation(StageObjectBase target, int attack, Vector3? attackDirection = null, float knockBackSpeed = 0, float knockBackDuration = 0, double? finalDamageMultiplier = null, AttackInfo[] sub_attack = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {
        DAMAGE_FLAGS operationFlags = DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE;
        operationFlags |= flags;

        return CreateDamageOperation(target,
            new AttackInfo() { Attack = attack, Direction = attackDirection, FinalDamageMultiplier = finalDamageMultiplier },
            operationFlags, knockBackSpeed, knockBackDuration, sub_attack);
    }

    /// <summary>
    /// The damage is a fixed value: no multipliers, skills, resistances or critical checks apply. A
    /// random seed is always attached, and the direction is used only for knockback.
    /// </summary>
    public DirectDamageOperation CreateDirectDamageOperation(StageObjectBase target, int damage, float knockBackSpeed = 0, float knockBackDuration = 0, DAMAGE_FLAGS damageFlag = DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE)
    {
        Vector3 direction = StageObjectUtils.DirectionForTarget(this, target);
        return new DirectDamageOperation()
        {
            Attacker = this,
            Damage = damage,
            DamageFlags = damageFlag,
            RandomSeed = GetRandomSeed(),
            KnockBackParameter = new KnockBackParameter { Direction = direction, InitialSpeed = knockBackSpeed, Duration = knockBackDuration }
        };
    }
    #endregion

    #region Collision

    /// <summary>
    /// 前回の移動ポイントを取得して、その地点の球体範囲を取得します。
    /// </summary>
    /// <returns></returns>
    public Sphere GetLastSphere()
    {
        // The sphere uses this character's Radius, centered on the move logic's previous position
        // or, failing that, its current one.
        return new Sphere(Move.PreviousOrCurrentPosition, Radius);
    }

    /// <summary>
    /// 方向ベクトルからベクトル反射を行い、法線ベクトルに対しての反射方向を算出
    /// </summary>
    /// <param name="velocity">向かって来る方向ベクトル</param>
    /// <param name="normal">法線ベクトル</param>
    /// <param name="weight">0.0～1.0での反射方向の影響度指定</param>
    /// <returns>velocityの方向ベクトルを壁</returns>
    public static Vector3 CalculateReflectedDirection(Vector3 velocity, Vector3 normal, float weight)
    {
        // 0～1の間に補正
        weight = Mathf.Clamp01(weight);

        // ベクトル反射した値を算出
        Vector3 reflectVelo = Vector3.Reflect(velocity, normal);

        // ベクトルの取得
        return Vector3.Lerp(reflectVelo, velocity, weight).normalized;
    }

    /// <summary>
    /// プレイヤ同士が当たった場合の当たり判定
    /// </summary>
    public Vector3 CalculateReflectedDirection(Vector3 velocity, Vector3 normal, StageObjectBase otherStageObj)
    {
        // The weight comes from the other object's PlayerReflectionWeight. The static overload
        // clamps it to 0–1 and lerps from the reflected direction (at 0) toward the incoming
        // direction (at 1). For example, with velocity (1,0,0), normal (−1,0,0) and weight 0.5,
        // the lerp gives (0,0,0), and normalized returns the zero vector.
        return CalculateReflectedDirection(velocity, normal, otherStageObj.PlayerReflectionWeight);
    }

    #endregion
#region Events

    /// <summary>
    /// 初期化時に発行されるイベントを起動します。
    /// </summary>
    /// <param name="e">イベントで受け渡す情報。</param>
    protected virtual void OnInitialized(System.EventArgs e)
    {
        // The null check skips raising the event when no handler has subscribed.
        if (Initialized != null)
        {
            Initialized(this, e);
        }
    }

    #endregion

    #region 3D

    /// <summary>
    /// サムネイルの取得
    /// </summary>
    public Texture2D GetThumbnail()
    {
        // This relies on a non-null resource having been passed to Init.
        return resource.GetThumbnail();
    }

    /// <summary>
    /// 攻撃属性に対するエフェクト
    /// </summary>
    /// <param name="attack_info">Attack info.</param>
    ///  <param name="target">Target.</param>
    public void PlayAttrEffect(AttackInfo attack_info, CharacterBase target)
    {
        // 耐性などを持つ場合はエフェクトを出す
        if (attack_info.Attributes == AttackAttributes.Unknown) return;

        // An enemy target with positive resistance shows nothing. A player target with positive
        // resistance gets the shell effect unless it is a FriendlyHuman, and every player target
        // gets the attribute effect. The defense effect plays for any target that reaches the end
        // while DefenseUP is set.
        int resis_value = target.AttackResistPatam.GetResistance(attack_info.Attributes);

        if (target.PlayerType == PLAYER_TYPE.ENEMY && resis_value > 0)
        {
            return;
        }

        // 味方キャラには属性シェルエフェクトを再生
        if (target.PlayerType == PLAYER_TYPE.PLAYER && resis_value > 0 && target.characterType != global::CharacterType.FriendlyHuman)
        {
            Effect.PlayAttributeShellEffect(attack_info.Attributes, target, resis_value);
        }

        // 属性エフェクトを再生
        if (target.PlayerType == PLAYER_TYPE.PLAYER)
        {
            Effect.PlayAttributeEffect(attack_info.Attributes, target.CacheTrans.position, -25);
        }

        // 防御バフ中のエフェクト再生
        if (target.Status.DefenseUP)
        {
            Effect.PlayDefenseEffect(target);
        }
    }

    #endregion

#region Status

    /// <summary>
    /// デュアルスキル時の状態異常解除
    /// </summary>
    public void CancelBadStatusOnDualSkill()
    {
        // Only statuses that report IsCancelableOnDualSkill are cleared. Types the cache does not
        // resolve to an IBadStatusHandler are skipped.
        foreach (Type t in badStatusClasses)
        {
            IBadStatusHandler badStatus = ComponentCache.GetComponent(t, true) as IBadStatusHandler;
            // キャンセル可能な状態異常を解除する
            if (badStatus != null && badStatus.IsCancelableOnDualSkill == true)
            {
                badStatus.ClearStatus();
                Debug.Log("[BadStatus:g]Clear > " + badStatus.GetType().ToString());
            }
        }
    }

    /// <summary>
    /// 全ての状態異常の解除
    /// </summary>
    public void CancelAllBadStatus()
    {
        // Every bad status type in badStatusClasses that resolves to a handler is cleared, whether
        // or not it can be cancelled by a dual skill.
        foreach (Type t in badStatusClasses)
        {
            IBadStatusHandler badStatus = ComponentCache.GetComponent(t, true) as IBadStatusHandler;
            // 状態異常を解除する
            if (badStatus != null)
            {
                badStatus.ClearStatus();
                Debug.Log("[BadStatus:g]Clear > " + badStatus.GetType().ToString());
            }
        }
    }

#endregion 

    /// <summary>An operation that heals this character by the value, showing the number.</summary>
    public RecoverOperation CreateRecoverOperation(int value)
    {
        // The receiver is this character's own Id, and the healed amount is shown as a number.
        return new RecoverOperation { RecieverId = Id, RecoverValue = value, ShowNumber = true };
    }

    /// <summary>
    /// This base version attaches nothing. Subclasses override it to add an AI component that
    /// PlayAI can then find.
    /// </summary>
    public virtual ICharacterAI AddAI()
    {
        return null;
    }
}
