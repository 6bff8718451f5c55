/*
 * Defines the DarkLightDemon monster: its bones and hit colliders, its AI component, its stats,
 * its effects and the guide areas drawn between lightning rods. Two fields, the lightning type and
 * the exhausted flag, are tagged for restoration, and OnRestored uses them to replay the matching
 * animation and effects. While exhausted, GetStats scales defense by the CORE_DAMAGE_RATE
 * percentage. Update rebuilds the rod guide areas whenever none exist. On death, the live rods are
 * staged out, the areas are redrawn and both effects are destroyed. The idle and lightning effects
 * are created on first use and then reused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
                                                                                                                                           /// <summary>
/// 闇属性光魔族。
/// </summary>
[RestorableClass]
public class DarkLightDemon : Monster, ICharacterDeathHandler, IRestorationHandler {
    /// <summary>
    /// Indices passed to GetParameter to read this monster's tuning values. ELEMENT_RATE is also
    /// returned by ElementRateIndex.
    /// </summary>
    public static class ATTACK_NUMBERS {
        public const int ENERGY_BALL = 0;
        public const int STUN_BALL = 1;
        public const int POINTER = 2;
        public const int LIGHTNING = 3;
        public const int ELEMENT_RATE = 4;
        public const int ENERGY_BALL_RANGE = 5;
        public const int STUN_BALL_RANGE = 6;
        public const int PILLER_RANGE = 7;
        public const int LIGHTNING_WIDTH = 8;
        public const int SCATTER_NUM = 9;
        public const int CORE_DAMAGE_RATE = 10;
        public const int STUN_TURN = 11;
        public const int CHOICE_RATE_ENERGY_BALL = 12;
        public const int CHOICE_RATE_STUN_BALL = 13;
        public const int CHOICE_RATE_LIGHTNING = 14;
    }

    #region Bone

    public Transform LeftHand
    {
        get { return GetBone("l_hand"); }
    }

    public Transform RightHand
    {
        get { return GetBone("r_hand"); }
    }

    #endregion

    #region Operation

    public enum LightningType {
        None,
        Lightning,
        Down,
    }

    /// <summary>
    /// Restored under this key. Play in the AI and the damage state both branch on it, and
    /// OnRestored rebuilds the visuals from it.
    /// </summary>
    [RestoreField("dld_lightning_type")]
    LightningType m_lightningType;

    public LightningType LightningState {
        get { return m_lightningType; }
        set { m_lightningType = value; }
    }

    /// <summary>
    /// Also restored. It lowers defense in GetStats and selects the down-damage animations in the
    /// damage state.
    /// </summary>
    [RestoreField("dld_exhaust")]
    bool m_isExhausted = false;

    public bool IsExhausted {
        get { return m_isExhausted; }
        private set { m_isExhausted = value; }
    }


    /// <summary>
    /// Public entry point for changing the exhausted flag, because the IsExhausted setter is
    /// private.
    /// </summary>
    public void SetExhaust(bool isEnable) {
        IsExhausted = isEnable;
    }

    #endregion

    #region IRestorationHandler

    /// <summary>
    /// The exhausted state is checked before the lightning state, so a down monster never replays
    /// the lightning idle. When neither state is set, nothing is replayed.
    /// </summary>
    public void OnRestored() {
        if (IsExhausted) {
            CacheAnimator.Play(AnimatorHashes.GetHash("Lightning_down"));
            SetIdleEffect(false);
        } else if (LightningState != LightningType.None) {
            CacheAnimator.Play(AnimatorHashes.GetHash("Lightning_Idle"));
            SetIdleEffect(false);
            SetLightningEffect(true);
        }
    }

    #endregion
    
    #region Stats

    public override BattleCharacterStats GetStats() {
        var stats = base.GetStats();

        if (IsExhausted) {
            // The value is read as a percentage, for example a rate of 50 turns defense 200 into
            // 200 * (50 / 100.0) = 100. The 100.0f literal keeps the division in floating point.
            stats.Defense = stats.Defense * (GetParameter(ATTACK_NUMBERS.CORE_DAMAGE_RATE, 0) / 100.0f);
        }

        return stats;
    }

    /// <summary>
    /// Hides the base property with a cast, so the call throws InvalidCastException if the base
    /// effect logic is of another type.
    /// </summary>
    public new Logic_DarkLightDemon_Effect Effect
    {
        get { return (Logic_DarkLightDemon_Effect)base.Effect; }
    }

    public new Logic_DarkLightDemon_Sound Sound
    {
        get { return (Logic_DarkLightDemon_Sound)base.Sound; }
    }

    /// <summary>
    /// Same cast pattern for the SE parameters stored in monster_separameter.
    /// </summary>
    public DarkLightDemonSEParameter SEParam
    {
        get { return (DarkLightDemonSEParameter) monster_separameter; }
    }
    #endregion

    #region CharacterBase

    private const string MODEL_PATH = "monster_DarkLightDemon";

    /// <summary>
    /// Fixed bounds that are returned no matter what model is loaded.
    /// </summary>
    public override Vector3 GetMaxBounds() {
        var ret = new Vector3(4.0f, 5.0f, 4.0f);
        return ret;
    }

    public override float CameraDistance
    {
        get { return base.CameraDistance + 3.0f; }
    }

    public override bool CanKnockBack
    {
        get { return true; }
    }

    public override float KnockBackWeight
    {
        get { return 1.0f; }
    }

    public override string AnimatorControllerPath
    {
        get { return null; }
    }

    public override string GetModelPath(CHARA_TYPE char_type) {
        return MODEL_PATH;
    }

    protected override Dictionary<string, string> BoneNamesForAliases {
        get { return BONE_NAMES_FOR_ALIASES; }
    }
    /// <summary>
    /// Its keys match the bone keys used in the collider list below and the l_hand and r_hand names
    /// that LeftHand and RightHand request.
    /// </summary>
    private static Dictionary<string, string> BONE_NAMES_FOR_ALIASES = new Dictionary<string, string>
    {
        {"body", "root/top"},
        {"l_arm", "root/top/Left_shoulder/Left_arm"},
        {"r_arm", "root/top/Right_shoulder/Right_arm"},
        {"tail", "root/top/tail_root/tail_middle_01"},
        {"tail_end", "root/top/tail_root/tail_middle_01/tail_middle_02/tail_end"},
        {"l_hand", "root/top/Left_shoulder/Left_arm/Left_hand/Left_finger_01"},
        {"r_hand", "root/top/Right_shoulder/Right_arm/Right_hand/Right_finger_01"},
    };

    protected override IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames {
        get { return PREFAB_PATHS_FOR_BONE_NAMES; }
    }
    /// <summary>
    /// A list of pairs is used instead of a dictionary because "body" carries three colliders.
    /// </summary>
    private static List<KeyValuePair<string, string>> PREFAB_PATHS_FOR_BONE_NAMES = new List<KeyValuePair<string, string>>
    {
        new KeyValuePair<string, string>("body", "DemonBodyCollider"),
        new KeyValuePair<string, string>("body", "DemonLeftWingCollider"),
        new KeyValuePair<string, string>("body", "DemonRightWingCollider"),
        new KeyValuePair<string, string>("l_arm", "DemonLeftArmCollider"),
        new KeyValuePair<string, string>("r_arm", "DemonRightArmCollider"),
        new KeyValuePair<string, string>("tail", "DemonTailCollider"),
        new KeyValuePair<string, string>("tail_end", "DemonTailEndCollider")
    };

    /// <summary>
    /// Reuses an existing DarkLightDemonAI component if one is present, so repeated calls do not
    /// stack several AI components.
    /// </summary>
    public override ICharacterAI AddAI()
    {
        m_baseAI = GetComponent<DarkLightDemonAI>();
        if (m_baseAI != null) {
            return m_baseAI;
        }
        m_baseAI = gameObject.AddComponent<DarkLightDemonAI>();
        return m_baseAI;
    }

    DarkLightDemonAI m_baseAI;

    protected override void Init(CharacterParameter param)
    {
        base.Init(param);
    }
    #endregion

    #region Weapon

    /// <summary>
    /// When there are fewer than two rods, no areas are created, so the list stays empty and this
    /// redraw repeats every frame.
    /// </summary>
    void Update() {
        if (m_lightningArea.Count <= 0)
        {
            DrawLightningArea();
        }
    }

    EffectBase m_idleEffect;
    EffectBase m_lightningEffect;

    /// <summary>
    /// The effect is created once, at the origin, and then a Chaser makes it follow the body
    /// transform. Later calls only play or stop it.
    /// </summary>
    public void SetIdleEffect(bool isEnable) {
        if (m_idleEffect == null) {
            m_idleEffect = Effect.ActivateEffect(Effect.Parameter.DarkLightDemon_Idle, Vector3.zero, false);
            m_idleEffect.GetComponent<Chaser>().ChangeTarget(CacheTrans);
        }

        if (isEnable) {
            m_idleEffect.Play();
        }
        else {
            m_idleEffect.Stop();
        }
    }

    /// <summary>
    /// The effect is first placed at the left hand and then chases it, so it does not start at the
    /// origin.
    /// </summary>
    public void SetLightningEffect(bool isEnable) {
        if (m_lightningEffect == null) {
            m_lightningEffect = Effect.ActivateEffect(Effect.Parameter.DarkLightDemon_LightningIdle, Vector3.zero, false);
            m_lightningEffect.CacheTrans.position = LeftHand.position;
            m_lightningEffect.GetComponent<Chaser>().ChangeTarget(LeftHand);
        }

        if (isEnable) {
            m_lightningEffect.Play();
        } else {
            m_lightningEffect.Stop();
        }
    }


    List<StraightArea> m_lightningArea = new List<StraightArea>();
    public void DrawLightningArea() {
        DrawLightningArea(null);
    }

    /// <summary>
    /// Collects the rods that are alive and showing a guide, drops any in _ignore, destroys the old
    /// areas, and creates one area for each unordered pair of rods, so n rods give n(n-1)/2 areas,
    /// for example 4 rods give 6.
    /// </summary>
    public void DrawLightningArea(List<LightningRod> _ignore) {
        var lightningRods = StageObjectUtils.Alive(StageObjectManager.I.Gimmicks.Where(g => g is LightningRod)).Cast<LightningRod>().Where(g => g.IsShowGuide == true).ToList();
        //除外リストにあるオブジェクトは除外する
        if (_ignore != null && _ignore.Count > 0) {
            // The loop runs backwards so that RemoveAt does not shift indices that have not been
            // checked yet.
            for (int i = lightningRods.Count - 1; i >= 0; i--) {
                for (int j = 0; j < _ignore.Count; j++) {
                    if (lightningRods[i] == _ignore[j]) {
                        lightningRods.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        //初期化
        for (int i = m_lightningArea.Count - 1; i >= 0; i--) {
            Destroy(m_lightningArea[i].gameObject);
        }
        m_lightningArea.Clear();
        //再描画
        for (int i = 0; i < lightningRods.Count() - 1; i++) {
            for (int j = i + 1; j < lightningRods.Count(); j++) {
                var srcPos = lightningRods[i].CacheTrans.position;
                var dstPos = lightningRods[j].CacheTrans.position;

                var area = AIUtil.CreateStraightArea();
                // The area is parented to rod i, sits at its origin, faces rod j and is stretched
                // to the distance between them, so it spans the pair exactly.
                area.transform.parent = lightningRods[i].CacheTrans;
                area.transform.localPosition = Vector3.zero;
                area.transform.rotation = Quaternion.LookRotation(dstPos - srcPos);

                // The width comes from LIGHTNING_WIDTH, with 1 passed as the second argument.
                area.Width = GetParameter(ATTACK_NUMBERS.LIGHTNING_WIDTH, 1);
                area.isFixLength = false;
                area.flowLength = Vector3.Distance(dstPos, srcPos);
                area.Show(false);

                m_lightningArea.Add(area);
            }
        }
    }

    /// <summary>
    /// The rods are staged out before the redraw, so the rebuilt areas reflect their state after
    /// StageOut. Each effect is destroyed only if it was ever created.
    /// </summary>
    public void OnCharacterDie(CharacterBase owner) {
        var lightningRods = StageObjectUtils.Alive(StageObjectManager.I.Gimmicks.Where(g => g is LightningRod)).Cast<LightningRod>();
        foreach (var r in lightningRods)
            r.StageOut(this);
        DrawLightningArea();
        if (m_idleEffect != null)
            Singleton<EffectManager>.I.DestroyEffect(m_idleEffect);
        if (m_lightningEffect != null)
            Singleton<EffectManager>.I.DestroyEffect(m_lightningEffect);
    }

    #endregion

    public override string GroupId
    {
        // Includes the character type, so demons of different types get different group ids.
        get { return "DARK_LIGHT_DEMON_" + CharacterType.ToString(); }
    }

    protected override int ElementRateIndex
    {
        get { return ATTACK_NUMBERS.ELEMENT_RATE; }
    }
}
