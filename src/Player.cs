/*
 * Defines the player-controlled battle character: it casts the shared character parts to their
 * player-specific forms, builds the model and weapon, and decides what happens on each of the
 * player's turns. Init runs once. It caches sibling components, hooks combo events to the face UI
 * and the skill gauge, calls UpdateWeapon to build the body, head and weapon model, then looks up
 * hand bones inside that model. OnTurnMain picks the turn's starting state from status ailments in
 * a fixed priority order. Squash and Unsquash share a flag so each scale tween runs only on a real
 * change. AddAI swaps player input for a PlayerAI component.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
public class Player : CharacterBase, ITurnMainHandler
{
    public PlayerParameter Parameter { get { return (PlayerParameter)base.Parameter; } }
    public Logic_Player_Effect Effect { get { return (Logic_Player_Effect)base.Effect; } }
    public Logic_Player_Status Status { get { return (Logic_Player_Status)base.Status; } }
    public Logic_Player_Sound Sound { get { return (Logic_Player_Sound)base.Sound; } }

    private Sling _sling;

    protected CharacterGenerator m_CharacterGenerator;
    protected WeaponControl m_WeaponControl;

    private bool _squashed = false;

    /// <summary>
    /// Public serialized flag that is not read anywhere in this class.
    /// </summary>
    public bool us_multiSkillButton = false;

    private AttackAttributeParam m_AttributeParam;
    public AttackAttributeParam AttributeParam { get { return m_AttributeParam; } }

    [SerializeField]
    private float m_ReflectJudgeRate = 0.95f;
    // AIフラグ（プレイヤーなので常に False）
    public override bool AIRequired { get { return false; } }
    /// <summary>
    /// Set in Init from the Sling component on the same object.
    /// </summary>
    public Sling Sling { get { return _sling; } }
    // プレイヤーのエフェクト管理クラス
    public PlayerEffectPlayer EffectPlayer { get { return ComponentCache.GetComponent<PlayerEffectPlayer>(true); } }
    // シールド管理クラス
    public Logic_Player_Shield Shield { get; private set; }
    // 武器取得クラス
    public Logic_Player_WeaponTrans WeaponTrans { get; private set; }

    // プレイヤーが場に出現しているか
    public bool IsAppear { get { return gameObject.activeSelf; } }
    // プレイヤーをチェンジされて控え状態に移行出来るか
    public bool CanReserve { get { return !IsAppear && !Status.IsDie; } }

    /// <summary>
    /// キャラクタージェネレータの参照
    /// </summary>
    public CharacterGenerator CharacterGenerator { get { return m_CharacterGenerator; } }
    /// <summary>
    /// ウェポンコントロールの参照
    /// </summary>
    public WeaponControl WeaponControl { get { return m_WeaponControl; } }

    public float ReflectJudgeRate { get { return m_ReflectJudgeRate; } }
    public Transform Hip { get; private set; }
    public Transform RightHand { get; private set; }
    public Transform LeftHand { get; private set; }
    /// <summary>
    /// メイン武器手
    /// </summary>
    public Transform PrimaryHandNull
    {
        get
        {
            // A glove weapon is held in the left hand and every other weapon type in the right, so
            // the primary weapon mount follows the weapon type.
            if (Parameter.WeaponParam.GetWeaponType() == WeaponParameter.TYPE.GLOVE)
            {
                return CharacterGenerator.LeftWeaponNull;
            }
            return CharacterGenerator.RightWeaponNull;
        }
    }

    /// <summary>
    /// メイン武器手
    /// </summary>
    public Transform PrimaryHand
    {
        get { return Parameter.WeaponParam.GetWeaponType() == WeaponParameter.TYPE.GLOVE ? LeftHand : RightHand; }
    }

    /// <summary>
    /// サブ武器手
    /// </summary>
    public Transform SecondaryHand
    {
        // Always the hand opposite PrimaryHand, so a glove user's secondary hand is the right
        // hand.
        get { return PrimaryHand == RightHand ? LeftHand : RightHand; }
    }

    public override Vector3 GetMaxBounds()
    {
        // While a monster has eaten the player, the player uses the eater's bounds. Otherwise it
        // uses a fixed 1.2 x 1.8 x 1.2 box.
        if (Status.IsEatenByMonster)
        {
            return Status.Eater.GetMaxBounds();
        }
        return new Vector3(1.2f, 1.8f, 1.2f);
    }

    public override float CameraDistance
    {
        get
        {
            // While eaten, the camera distance follows the eater, so the view frames the monster
            // rather than the hidden player.
            if (Status.IsEatenByMonster)
            {
                return Status.Eater.CameraDistance;
            }
            return base.CameraDistance;
        }
    }

    public ComboCounter ComboCounter
    {
        get { return ComponentCache.GetComponent<ComboCounter>(true); }
    }

    public override BattleCharacterStats GetStats()
    {
        var stats = base.GetStats();
        // Replaces the base attack powers with a single entry taken from the equipped weapon.
        var attackPower = Parameter.WeaponParam.AttackPower;
        stats.AttackPowers = new float[] { attackPower };
        return stats;
    }

    protected void LateUpdate()
    {
        // Clears vertical velocity every frame, so physics can only move the player across the
        // horizontal plane.
        var v = CacheRigidbody.velocity;
        CacheRigidbody.velocity = new Vector3(v.x, 0, v.z);
    }

    public void ChangeSkillMode(PLAYER_SKILL_MODE skillMode)
    {
        // Each branch refreshes the face UI after the state change, so the in-game menu matches
        // the new mode. Any mode other than the two sling skills goes back to ATTACK_HOLD.
        switch (skillMode)
        {
            case PLAYER_SKILL_MODE.SLING_SKILL:
                State.Change(Logic_Character_State.STATE.SLING_HOLD, true);
                GUIManager.GetMenu<Menu_FaceInGame>().UpdateUI();
                break;
            case PLAYER_SKILL_MODE.ALL_SLING_SKILL:
                State.Change(Logic_Character_State.STATE.ALL_SLING_SKILL, true);
                GUIManager.GetMenu<Menu_FaceInGame>().UpdateUI();
                break;
            default:
                State.Change(Logic_Character_State.STATE.ATTACK_HOLD, true);
                GUIManager.GetMenu<Menu_FaceInGame>().UpdateUI();
                break;
        }
    }

    // プレイヤーをつぶす
    public void Squash(bool effect)
    {
        // The flag stops a second squash from restarting the tween and replaying the effect while
        // the player is already flattened.
        if (_squashed)
        {
            return;
        }
        // Flattens the player to 1.5 x 0.5 x 1.5 over 0.2 seconds.
        _squashed = true;

        // てきとー？
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", new Vector3(1.5f, 0.5f, 1.5f),
            "time", 0.2f,
            "easetype", iTween.EaseType.easeOutQuad));
        if (effect)
        {
            Effect.SquashEffect();
        }
    }

    // プレイヤーを平えにもどす
    public void Unsquash(bool effect)
    {
        // Does nothing unless the player is currently squashed, so the call in OnTurnMain is
        // harmless on normal turns.
        if (!_squashed)
        {
            return;
        }
        _squashed = false;

        // てきとー？
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", Vector3.one,
            "time", 1f,
            "easetype", iTween.EaseType.easeOutElastic));

        if (effect)
        {
            Effect.UnsquashEffect();
        }
    }

    public override void OnTurnMain()
    {
        Sound.ActivatedSound();
        // Ailments are checked in priority order: eaten, stun, petrified, then frozen. Only the
        // first match sets the state, so a player who is both stunned and frozen starts in STUN.
        if (Status.IsEatenByMonster)
        {
            Operator.ExecuteOperations(new Operation[]
            {
                new CharacterStateOperation
                {
                    State = Logic_Character_State.STATE.EATEN_BY_MONSTER
                },
            });
        }
        else if (Status.IsStun)
        {
            Operator.ExecuteOperations(new Operation[]
            {
                new CharacterStateOperation
                {
                    State = Logic_Character_State.STATE.STUN
                },
            });
        }
        else if (Status.IsPetrified)
        {
            Operator.ExecuteOperations(new Operation[]
            {
                new CharacterStateOperation
                {
                    State = Logic_Character_State.STATE.PETRIFIED
                },
            });
        }
        else if (Status.IsFrozen)
        {
            Operator.ExecuteOperations(new Operation[]
            {
                new CharacterStateOperation{ State = Logic_Character_State.STATE.FROZEN },
            });
        }
        else
        {
            // Only an unhindered turn starts in ATTACK_HOLD and restores a squashed player, with
            // the effect.
            Operator.ExecuteOperations(new Operation[]
            {
                new CharacterStateOperation() { State = Logic_Character_State.STATE.ATTACK_HOLD }
            });

            Unsquash(true);
        }

        // The base turn handling runs after the state has been queued, in every branch.
        base.OnTurnMain();
    }

    public void SetWeaponLayer(string name)
    {
        // Reads WeaponControl directly rather than the cached field. It does nothing when no
        // weapon has been created.
        var weapon = GetComponent<WeaponControl>().Weapon;
        if (weapon)
        {
            weapon.SetLayer(name);
        }
    }

    protected override void OnInitLogics()
    {
        InitializeResistance();
        // The reset must come first: every attribute is cleared, then the battle-wide player
        // offset resistances are merged on top.
        AttackResistPatam.MergeResistances(Singleton<BattleManager>.I.PlayerOffsetResistance);
    }

    public void OnInitializedAllPlayer()
    {
        ApplyPassiveSkills();
    }

    private void InitializeResistance()
    {
        if (AttackResistPatam == null)
        {
            // On first use it creates the parameter with a 16-entry table, one slot per attack
            // attribute index.
            AttackResistPatam = ScriptableObject.CreateInstance<ResistAttributesParameter>();
            AttackResistPatam.SetResistance(new int[16]);
        }

        // Sets all 16 attributes to zero, so resistances from any earlier setup are dropped before
        // the merge in OnInitLogics.
        for (int i = 0; i < 16; ++i)
        {
            AttackResistPatam.SetResistance((AttackAttributes)i, 0);
        }
    }


    private void ApplyPassiveSkills()
    {
        // Skills are grouped by passive type. Each model in a group is applied separately, so two
        // skills of the same type both take effect.
        var passiveSkills = PassiveSkillUtils.GetPassiveSkills(Parameter.Skills);
        foreach (var kv in passiveSkills)
        {
            var passiveType = kv.Key;
            var passiveModels = kv.Value;
            foreach (var passiveModel in passiveModels)
            {
                Debug.Log(string.Format("apply skill:{0} rate:{1}", passiveType, passiveModel.rate));
                PassiveSkillUtils.ApplyPassiveSkill(passiveType, this, passiveModel);
            }
        }
    }

    public void UpdateWeapon()
    {
        // The parameter must be set before Init, because Init reads it. SetMotion below uses the
        // weapon type that Init produces.
        m_WeaponControl.Parameter = Parameter.WeaponParam;
        m_WeaponControl.Init(Parameter, this);

        // Each asset comes from the ResourceManager cache when it holds the path, and from
        // Resources.Load otherwise.
        ResourceHolder resource = Singleton<ResourceManager>.I.GetResource(Parameter.BodyPath);
        Object body = (resource != null) ? resource.Resource : Resources.Load(Parameter.BodyPath);

        resource = Singleton<ResourceManager>.I.GetResource(Parameter.HeadPath);
        Object head = (resource != null) ? resource.Resource : Resources.Load(Parameter.HeadPath);

        resource = Singleton<ResourceManager>.I.GetResource(Parameter.WeaponParam.Name);
        Object weapon = (resource != null) ? resource.Resource : Resources.Load(Parameter.WeaponParam.Name);

        // Generating the model replaces Model with the new skeleton. The bone lookups in Init
        // depend on this having run first.
        Model = m_CharacterGenerator.Generate(body, head, weapon, true).transform;

        m_CharacterGenerator.SetMotion(m_WeaponControl.Type);
        m_CharacterGenerator.SetEyeType(Parameter.IsMan, Parameter.EyeType, false);

        // アタック時に矢印オブジェクト生成するためのもの
        AttackTrajectoryController controller = this.ComponentCache.GetComponent<AttackTrajectoryController>();
        if ((controller))
        {
            // The weapon type decides how the attack arrow behaves at a wall. Blade, glove and rod
            // bounce, hammer stops and lance passes through. Any other type throws, but only when
            // a trajectory controller is present.
            switch (Parameter.WeaponParam.GetWeaponType())
            {
                case WeaponParameter.TYPE.BLADE:
                case WeaponParameter.TYPE.GLOVE:
                case WeaponParameter.TYPE.ROD:
                    controller.ReflectionType = AttackReflectionType.Reflection;
                    break;
                case WeaponParameter.TYPE.HAMMER:
                    controller.ReflectionType = AttackReflectionType.Stop;
                    break;
                case WeaponParameter.TYPE.LANCE:
                    controller.ReflectionType = AttackReflectionType.GoingThrough;
                    break;
                default:
                    throw new System.InvalidOperationException ();
            }
        }
    }

    protected override void Init(CharacterParameter chara)
    {
        // These references must be cached before UpdateWeapon, which uses the generator and the
        // weapon control.
        m_CharacterGenerator = GetComponentInChildren<CharacterGenerator>();
        m_WeaponControl = GetComponent<WeaponControl>();
        _sling = GetComponent<Sling>();

        // When combo is inherited from another counter, the UI counts up from the old total. For
        // example, a count of 12 after inheriting 5 animates from 7 to 12.
        ComboCounter.ComboCountInheritFrom += (sender, e) =>
        {
            UI.EffectUIHelper.ShowComboLinkLabel(this);

            // 引き継ぎ元の、魔弾のエフェクトを引き継ぐ
            UI.ComboUI.InheritBulletEffectTo(e.OtherCounter.GetComponent<Player>(), e.InheritCount);
        
            // UIに表示しているコンボ数を、引き継いだ分だけ増やす
            int fromCombo = ComboCounter.ComboCount - e.InheritCount;
            int toCombo = ComboCounter.ComboCount;
            GUIManager.GetMenu<Menu_FaceInGame>().PlayComboLinkCountUpTo(fromCombo, toCombo);
        };

        // Each hit that raises the combo fills the skill gauge by the weapon's points for that count.
        int lastComboCount = 0;
        ComboCounter.ComboCountChanged += (sender, e) =>
        {
            // The check covers drops as well as rises. A reset to 0 adds no points but lowers
            // lastComboCount, so the next hit at 1 fills the gauge again.
            if (ComboCounter.ComboCount > lastComboCount) Status.AddSkillPoint(Parameter.GetSkillPoint(ComboCounter.ComboCount));
            lastComboCount = ComboCounter.ComboCount;
        };

        UpdateWeapon();

        // These paths point into the skeleton created by UpdateWeapon, so they resolve only after
        // that call.
        Hip = CacheTrans.Find("Model/Skeleton(Clone)/chr_null/Hips/Hips_root");
        RightHand = CacheTrans.Find("Model/Skeleton(Clone)/chr_null/Hips/Spine/Spine1/Spine2/RightArm/RightForeArm/RightHand");
        LeftHand = CacheTrans.Find("Model/Skeleton(Clone)/chr_null/Hips/Spine/Spine1/Spine2/LeftArm/LeftForeArm/LeftHand");

        // Renderers of all three parts are checked against each asset path.
        Renderer[] renderers = m_CharacterGenerator.SkeletonClone.GetComponentsInChildren<Renderer>();
        CharacterModelUtil.CheckAndSetRarefyShader(Parameter.BodyPath, renderers);
        CharacterModelUtil.CheckAndSetRarefyShader(Parameter.HeadPath, renderers);
        CharacterModelUtil.CheckAndSetRarefyShader(Parameter.WeaponParam.Name, renderers);

        // In coop mode, a component is added that skips the turn on timeout.
        if (Singleton<DataTransferManager>.I.CoopMode)
        {
            TimeoutTurnSkip skip = gameObject.AddComponent<TimeoutTurnSkip>();
        }

        m_AttributeParam = gameObject.AddComponent<AttackAttributeParam>();
        LinkSkillBase.Attach(this);

        // WeaponTrans is set in Awake, so Awake must have run before Init.
        WeaponTrans.Init(Parameter);
    }

    // CPUの生成
    public override ICharacterAI AddAI()
    {
        // プレイヤーには入力側のScriptとAIのScriptが付いているため削除
        Destroy(GetComponent<Logic_Player_Input>());

        // 生成済みか確認（生成済みならComponentを返して終了）
        PlayerAI ai = GetComponent<PlayerAI>();
        // Returns the existing AI if there is one, so repeated calls never stack AI components.
        if (ai != null)
        {
            return ai;
        }

        // Componentに追加
        return gameObject.AddComponent<PlayerAI>();
    }

    // 初期化関数
    protected void Awake()
    {
        // Cached here rather than in Init, so both are available even before Init runs.
        Shield = GetComponent<Logic_Player_Shield>();
        WeaponTrans = GetComponent<Logic_Player_WeaponTrans>();
    }

    protected void OnDisable()
    {
        // Resets the scale when the player leaves the field, so a squash tween in progress does
        // not leave a flattened model.
        CacheTrans.localScale = Vector3.one;
    }

    /// <summary>
    /// ターンを強制終了させる
    /// </summary>
    public void ForceTurnEnd()
    {
        // During a solo sling skill the turn ends by finishing that skill state. During the
        // all-player sling skill nothing is done here. In any other state the character state is
        // reset and the turn is finished.
        if (State.Current == Logic_Character_State.STATE.SLING_HOLD)
        {
            var state = ComponentCache.GetComponent<SoloSlingSkillState>();
            state.FinishImmidiately();
        }
        else if (State.Current == Logic_Character_State.STATE.ALL_SLING_SKILL)
        {
        }
        else
        {
            Operator.ExecuteOperations(new Operation[] {
                new CharacterStateOperation(),
                new FinishTurnOperation(),
            });
        }
    }
}
