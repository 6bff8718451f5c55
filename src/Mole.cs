/*
 * Drives a burrowing monster that switches between attacking on the surface and staying
 * underground for several turns. It keeps its dive flag, turn counters and collision mode in
 * fields that are saved and restored. It reads its tuning values from Parameter.AttackPowers at
 * the ATTACK_NUMBERS indices. MoleAI reads AttackProbability, DefenseUPTurn and DiveTurn to choose
 * each turn's action. The state classes set Dive and then call StartOrStopDive, which hides or
 * shows the HP ring and the idle effect. ChangeCollision switches the body collider, the skill
 * collider and the model, and sets noDamage, which GetStats copies into the battle stats; Init
 * must run first because it assigns _skillCollider and ModelObj.
 */
using System.Linq;
using UnityEngine;

[RestorableClass]
public class Mole : Monster, IRestorationHandler
{
    private const string SKILL_COLLIDER = "SlingSkillCollider";
    private const string MODEL_NAME = "e_n_mole";

    /// <summary>
    /// Only ChangeCollision writes this flag. NoDamage exposes it, and GetStats copies it into
    /// BattleCharacterStats.
    /// </summary>
    private bool noDamage;
    private GameObject ModelObj;

    /// <summary>
    /// Holds the collision mode last recorded by SetCollisionState. OnRestored applies it again
    /// after loading.
    /// </summary>
    [RestoreField("mole_colllision_state")]
    private COLLISION_STATE _collisionState;

    [RestoreField("mole_dive")]
    protected bool dive;
    /// <summary>
    /// MoleAI raises this once per turn before comparing it with DefenseUPTurn. AttackProbability
    /// also compares it with DefenseUPTurn.
    /// </summary>
    [RestoreField("mole_turncount")]
    protected int turnCount;
    /// <summary>
    /// MoleDiveState and MoleDiveAttackState reset this to 0. While the mole is diving, MoleAI
    /// raises it by one each turn and launches the dive attack when it equals DiveTurn.
    /// </summary>
    [RestoreField("mole_dive_turncount")]
    protected int diveTurnCount;

    protected override int ElementRateIndex { get { return ATTACK_NUMBERS.ELEMENT_RATE; } }

    #region アタック

    // 連続攻撃データ群
    public static class ATTACK_NUMBERS
    {
        /// <summary>
        /// These are indices into Parameter.AttackPowers. DIVE_ATTACK is read as a damage value,
        /// ELEMENT_RATE through ElementRateIndex, and the rest by the accessor methods at the end
        /// of the class.
        /// </summary>
        public const int SCRATCH_ATTACK = 0;
        public const int GRAVE_ATTACK = 1;
        public const int DIVE_ATTACK = 2;
        public const int ELEMENT_RATE = 3;
        public const int SCRATCH_PROBABILITY = 4;
        public const int GRAVE_PROBABILITY = 5;
        public const int DEFENSE_UP_TURN = 6;
        public const int DEFENSE_UP_RATE = 7;
        public const int DIVE_TURN = 8;
        public const int SKILL_RESIST = 9;
        public const int BRAVE_SKILL_RATE = 10;
    }
    /// <summary>
    /// Init uses these two values to shape _fanArea.
    /// </summary>
    public const float GRAVE_ATTACK_RADIUS = 20f;
    public const float GRAVE_ATTACK_ANGLE = 25f;
    public bool NoDamage { get { return noDamage; } }
    /// <summary>
    /// This is the radius of the 360-degree _circleArea that MoleDiveAttackState queries to find
    /// who is caught by the dive attack.
    /// </summary>
    public float DIVE_ATTACK_RADIUS { get { return 5f; } }
    #endregion
    #region コンポーネント

    public Logic_Mole_Animation Animation
    {
        get { return (Logic_Mole_Animation)base.Animation; }
    }

    public MoleSEParameter SEParam
    {
        get { return (MoleSEParameter)monster_separameter; }
    }

    public Logic_Mole_Sound Sound
    {
        get { return (Logic_Mole_Sound)base.Sound; }
    }

    public EffectPlayer EffectPlayer
    {
        get { return ComponentCache.GetComponent<EffectPlayer>(); }
    }

    public Logic_Mole_Effect Effect
    {
        get { return (Logic_Mole_Effect)base.Effect; }
    }

    /// <summary>
    /// Init assigns this from the SlingSkillCollider sub-model. ChangeCollision switches it
    /// independently of the body SphereCollider.
    /// </summary>
    public BoxCollider _skillCollider
    {
        get;
        private set;
    }

    public SphereCollider _collider
    {
        get
        {
            return ComponentCache.GetComponent<SphereCollider>();
        }
    }

    public FanArea _fanArea { get; set; }
    public FanArea _circleArea { get; set; }


    #endregion

    #region 通常状態でのカメラの引きを調整

    public override float CameraDistance
    {
        get
        {
            return base.CameraDistance + 3f;
        }
    }

    #endregion
    public GameObject HPRing
    {
        get { return UI.HpRing.gameObject; }
    }

    public COLLISION_STATE collisionState
    {
        get { return _collisionState; }
    }
    public bool Dive
    {
        get { return dive; }
        set { dive = value; }
    }
    public int TurnCount
    {
        get { return turnCount; }
        set { turnCount = value; }
    }
    public int DiveTurnCount
    {
        get { return diveTurnCount; }
        set { diveTurnCount = value; }
    }

    /// <summary>
    /// This calls ChangeCollision rather than SetCollisionState because _collisionState already
    /// holds the restored value, and SetCollisionState would return early. A restored dive also
    /// replays the dive animation and hides the ring and idle effect.
    /// </summary>
    public void OnRestored()
    {
        ChangeCollision(_collisionState);
        if (dive)
        {
            Animation.PlayDive();
            HPRing.SetActive(false);

            Effect.IdleEffect.End();
        }
    }

    #region モデル変更対応

    /// <summary>
    /// Any character type not listed, such as MOLE_GUARDS, falls back to the base mole model.
    /// </summary>
    public override string GetModelPath(CHARA_TYPE char_type)
    {
        switch (char_type)
        {
            case CHARA_TYPE.MOLE:
                return "monster_mole";
            case CHARA_TYPE.MOLE_FIRE:
                return "monster_mole_fire";
            case CHARA_TYPE.MOLE_ICE:
                return "monster_mole_ice";
            case CHARA_TYPE.MOLE_AERO:
                return "monster_mole_aero";
            case CHARA_TYPE.MOLE_ELEC:
                return "monster_mole_elec";
            case CHARA_TYPE.MOLE_CHAOS:
                return "monster_mole_chaos";
            case CHARA_TYPE.MOLE_HOLY:
                return "monster_mole_holy";
            default:
                return "monster_mole";
        }
    }
    #endregion

    /// <summary>
    /// This is the list that MoleDefenseUPState buffs: characters that StageObjectUtils.Enemies and
    /// Alive keep from the stage's character list.
    /// </summary>
    public CharacterBase[] GetMonsters()
    {
        return StageObjectUtils.Alive(StageObjectUtils.Enemies(StageObjectManager.I.Characters)).ToArray();
    }
    public override string AnimatorControllerPath
    {
        get
        {
            return null;
        }
    }
    /// <summary>
    /// This reads only the dive flag, so callers set Dive first and then call this to match the HP
    /// ring and idle effect to it.
    /// </summary>
    public void StartOrStopDive()
    {
        if (dive)
        {
            HPRing.SetActive(false);
            Effect.IdleEffect.End();
        }
        else
        {
            HPRing.SetActive(true);
            Effect.IdleEffect.Begin();
        }
    }

    protected override void Init(CharacterParameter param)
    {
        base.Init(param);

        // The collider sub-model is parented to the mole and its local transform is reset with
        // ClearLocal, so it follows the mole.
        GameObject skillCol = resource.GetSubModel(SKILL_COLLIDER);
        skillCol.transform.parent = this.gameObject.transform;
        skillCol.transform.ClearLocal();
        _skillCollider = skillCol.GetComponent<BoxCollider>(true);
        ModelObj = Model.Find(MODEL_NAME).gameObject;

        // This builds two hidden areas. The red fan uses the grave-attack angle and radius, and
        // the green full circle with DIVE_ATTACK_RADIUS is the area MoleDiveAttackState queries
        // for targets.
        _fanArea = AIUtil.CreateFanArea(this);
        _fanArea.CentralAngle = GRAVE_ATTACK_ANGLE;
        _fanArea.Radius = GRAVE_ATTACK_RADIUS;
        _fanArea.Color = new Color(1f, 0, 0, 0.5f);
        _fanArea.Hide();
        _circleArea = AIUtil.CreateFanArea(this);
        _circleArea.CentralAngle = 360f;
        _circleArea.Radius = DIVE_ATTACK_RADIUS;
        _circleArea.Color = new Color(0, 1f, 0, 0.5f);
        _circleArea.Hide();
    }
    /// <summary>
    /// Each target receives one direct damage operation with the given knockback. _damage defaults
    /// to 0, and MoleDiveAttackState passes no damage, so there it only knocks targets back.
    /// </summary>
    public void PlayShockWave(CharacterBase[] _targets, float _knockBackSpeed, float _knockBackDuration, int _damage = 0)
    {
        foreach (CharacterBase target in _targets)
        {
            Operation damage = CreateDirectDamageOperation(target, _damage, _knockBackSpeed, _knockBackDuration, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE);

            target.Operator.ExecuteOperations(new Operation[] { damage });
        }
    }
    #region スキル抵抗度
    // LinkSkillReisit = スキル抵抗。独自計算で用いるので、BaseのLinkSkillResistAtquisitionを基に、モグ親衛隊の抵抗を求める。
    public override int LinkSkillResist
    {
        get
        {
            // Only MOLE_GUARDS takes its resistance from the BRAVE_SKILL_RATE entry, which
            // defaults to 0. Every other type keeps the base value.
            if (CharacterType == CHARA_TYPE.MOLE_GUARDS)
            {
                return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
            }
            return base.LinkSkillResist;
        }
    }
    #endregion
    #region 攻撃確率を求める
    /// <summary>
    /// The three weights are returned in the order scratch, grave, dive, which matches the MoleAI
    /// switch cases 0, 1 and 2. For example, scratch 40 and grave 30 leave dive 30. While turnCount
    /// is at most DefenseUPTurn, or the mole is already diving, that 30 is split to give 55, 45 and
    /// 0.
    /// </summary>
    public double[] AttackProbability()
    {
        double scratchProb = ScratchAttackProbability();
        double graveProb = GraveAttackProbability();
        double divingProb = 100 - (scratchProb + graveProb);
        if (turnCount <= DefenseUPTurn() || dive)
        {
            scratchProb += divingProb / 2;
            graveProb += divingProb / 2;
            divingProb = 0;
        }
        return new double[] { scratchProb, graveProb, divingProb };
    }
    #endregion
    #region AI追加
    /// <summary>
    /// An existing MoleAI is reused so that a second component is never added.
    /// </summary>
    public override ICharacterAI AddAI()
    {
        MoleAI ai = GetComponent<MoleAI>();
        if (ai != null) { return ai; }
        return gameObject.AddComponent<MoleAI>();
    }
    #endregion
    #region 攻撃方法による当たり判定を変える
    /// <summary>
    /// If the state is unchanged, this returns without touching colliders or the model. Otherwise
    /// it applies the new state and records it.
    /// </summary>
    public void SetCollisionState(COLLISION_STATE state)
    {
        if (state == _collisionState) { return; }
        ChangeCollision(state);
        _collisionState = state;
    }
    /// <summary>
    /// NORMAL and any unknown value enable everything. DISABLE_ATTACK turns off only the body
    /// collider. DISABLE_SLINGSKILL turns off both colliders and hides the model. Both disabled
    /// modes set noDamage.
    /// </summary>
    public void ChangeCollision(COLLISION_STATE state)
    {
        switch (state)
        {
            case COLLISION_STATE.NORMAL:
            default:
                _collider.enabled = true;
                _skillCollider.enabled = true;
                ModelObj.SetActive(true);
                noDamage = false;
                break;
            case COLLISION_STATE.DISABLE_ATTACK:
                _collider.enabled = false;
                _skillCollider.enabled = true;
                ModelObj.SetActive(true);
                noDamage = true;
                break;
            case COLLISION_STATE.DISABLE_SLINGSKILL:
                _collider.enabled = false;
                _skillCollider.enabled = false;
                ModelObj.SetActive(false);
                noDamage = true;
                break;
        }
    }
    #endregion
    #region スキルダメ軽減(モグ親衛隊)
    public override BattleCharacterStats GetStats()
    {
        var retStat = base.GetStats();
        retStat.NoDamage = noDamage;
        if (CharacterType == CHARA_TYPE.MOLE_GUARDS)
        {
            // For example, SKILL_RESIST 30 gives (100 - 30) / 100 = 0.7 as the skill damage
            // multiplier. A missing entry uses 99, which gives 0.01.
            float rate = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
            retStat.SkillDmgMultiplier = rate;
        }
        return retStat;
    }
    #endregion

    public double ScratchAttackProbability()
    {
        // ElementAtOrDefault returns 0 when AttackPowers is too short. A missing entry therefore
        // yields a 0 probability, a 0 turn or a 0 rate in these accessors.
        return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.SCRATCH_PROBABILITY);
    }
    public double GraveAttackProbability()
    {
        return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.GRAVE_PROBABILITY);
    }
    public int DefenseUPTurn()
    {
        return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.DEFENSE_UP_TURN);
    }
    /// <summary>
    /// The percentage is turned into a factor, so 150 becomes 1.5.
    /// </summary>
    public float DefenseUPRate()
    {
        return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.DEFENSE_UP_RATE) / 100f;
    }
    public int DiveTurn()
    {
        return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.DIVE_TURN);
    }
    public enum COLLISION_STATE
    {
        NORMAL,
        DISABLE_ATTACK,
        DISABLE_SLINGSKILL,
    }
}
