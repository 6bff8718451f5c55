/*
 * Sets up a frog-type monster. Init runs the base setup, halves the model's scale and looks up
 * three named bone transforms used as bubble holes. It also takes the Frog_BubbleScatter component
 * and creates a hidden fan area, then enlarges the berserk variant. Character type drives most
 * choices: the model name, the berserk scale and, for guards, a skill-damage multiplier and a
 * link-skill resist read from indexed parameters. The holes and the fan area are set only in Init,
 * so the hole helpers and ShowTongueWarning depend on it having run.
 */
using UnityEngine;

public class Frog : Monster, IJumpAttacker
{
    /// <summary>
    /// Indexes passed to GetParameter and ElementRateIndex; of these, this class reads
    /// ELEMENT_RATE, SKILL_RESIST and BRAVE_SKILL_RATE.
    /// </summary>
    public static class ATTACK_NUMBERS
    {
        public const int JUMP_ATTACK = 0;
        public const int BUBBLE_ATTACK = 1;
        public const int SLEEP = 2;
        public const int TONGUE_ATTACK = 3;
        public const int ELEMENT_RATE = 4;
        public const int SKILL_RESIST = 5;
        public const int BRAVE_SKILL_RATE = 6;
    }

    protected const string INDICATOR_MODEL_PATH = "Prefabs/Battle/Monster/Frog/FrogIndicator";
    /// <summary>
    /// Transform.Find paths under Model, resolved once in Init; Find yields null when the model
    /// lacks a path, leaving that hole null.
    /// </summary>
    protected const string TOP_HOLE_HIERARCHY = "chr_null/root/Spine_chn/back_a1/back_a1_middle/head_end";
    protected const string MIDDLE_HOLE_HIERARCHY = "chr_null/root/Spine_chn/Spine/back_a/back_a_middle/head_end 2";
    protected const string BOTTOM_HOLE_HIERARCHY = "chr_null/root/hip/back_a2/back_a2_middle/head_end 1";
    /// <summary>
    /// Root scale for FROG_BERSERK, shared by SetScale and FlogJumpAfterScale so both use the same
    /// factor.
    /// </summary>
    private const float FROG_BERSERK_SCALE = 2f;
    
    public FrogSEParameter SEParam
    {
        get
        {
            return (FrogSEParameter)monster_separameter;
        }
    }

    public new FrogParameter Parameter
    {
        get
        {
            return (FrogParameter)base.Parameter;
        }
    }
    
    [SerializeField]
    JumpAttackThrowable _FirstJumpAttack;
    [SerializeField]
    JumpAttackThrowable _SecondJumpAttack;

    protected FanArea _fanArea;

    public new Logic_Frog_Animation Animation
    {
        get
        {
            return (Logic_Frog_Animation)base.Animation;
        }
    }

    public new Logic_Frog_Effect Effect
    {
        get
        {
            return (Logic_Frog_Effect)base.Effect;
        }
    }

    public new Logic_Frog_Sound Sound
    {
        get
        {
            return (Logic_Frog_Sound)base.Sound;
        }
    }

    public JumpAttackThrowable FirstJumpAttack
    {
        get
        {
            return _FirstJumpAttack;
        }
    }

    public JumpAttackThrowable SecondJumpAttack
    {
        get
        {
            return _SecondJumpAttack;
        }
    }

    public FanArea FanArea
    {
        get
        {
            return _fanArea;
        }
    }

    public Transform TopHole { get; private set; }
    public Transform MiddleHole { get; private set; }
    public Transform BottomHole { get; private set; }
    public Frog_BubbleScatter BubbleScatter { get; private set; }

    /// <summary>
    /// Matches the root scale SetScale applies: 2 for FROG_BERSERK, 1 for every other type.
    /// </summary>
    public float FlogJumpAfterScale {
        get {
            return CharacterType == CHARA_TYPE.FROG_BERSERK ? FROG_BERSERK_SCALE : 1f;
        }
    }

    /// <summary>
    /// Berserk maps to the red model; any type not listed, FROG_GUARDS included, falls back to the
    /// default frog model.
    /// </summary>
    public override string GetModelPath (CHARA_TYPE char_type)
    {
        switch (char_type) {
            case CHARA_TYPE.FROG_FIRE:
                return "monster_frog_fire";
            case CHARA_TYPE.FROG_ICE:
                return "monster_frog_ice";
            case CHARA_TYPE.FROG_AERO:
                return "monster_frog_aero";
            case CHARA_TYPE.FROG_ELEC:
                return "monster_frog_elec";
            case CHARA_TYPE.FROG_CHAOS:
                return "monster_frog_chaos";
            case CHARA_TYPE.FROG_HOLY:
                return "monster_frog_holy";
            case CHARA_TYPE.FROG_BERSERK:
                return "monster_frog_red";
            default:
                return "monster_frog";
        }
    }

    /// <summary>
    /// Only FROG_GUARDS replaces the inherited resist, reading it from the BRAVE_SKILL_RATE
    /// parameter.
    /// </summary>
    public override int LinkSkillResist {
        get {
            if (CharacterType == CHARA_TYPE.FROG_GUARDS) {
                return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
            }

            return base.LinkSkillResist;
        }
    }

    public override string AnimatorControllerPath {
        get {
            return null;
        }
    }

    /// <summary>
    /// Returns a transform cached in Init; any value other than TOP, MIDDLE or BOTTOM gives null.
    /// </summary>
    public Transform GetHole(FROG_BUBBLE_HOLE_TYPE holeType)
    {
        switch (holeType)
        {
            case FROG_BUBBLE_HOLE_TYPE.TOP:
                return TopHole;
            case FROG_BUBBLE_HOLE_TYPE.MIDDLE:
                return MiddleHole;
            case FROG_BUBBLE_HOLE_TYPE.BOTTOM:
                return BottomHole;
            default:
                return null;
        }
    }

    /// <summary>
    /// The hole's negative local X axis in world space; GetHole's result is dereferenced directly,
    /// so the hole type must map to a transform found in Init.
    /// </summary>
    public Vector3 GetHoleDirection(FROG_BUBBLE_HOLE_TYPE holeType)
    {
        return -GetHole(holeType).right;
    }

    public Vector3 GetHolePosition(FROG_BUBBLE_HOLE_TYPE holeType)
    {
        return GetHole(holeType).position;
    }

    protected override void Init(CharacterParameter param)
    {
        base.Init (param);

        Model.localScale = Vector3.one * 0.5f;

        TopHole = Model.Find(TOP_HOLE_HIERARCHY);
        MiddleHole = Model.Find(MIDDLE_HOLE_HIERARCHY);
        BottomHole = Model.Find(BOTTOM_HOLE_HIERARCHY);
        BubbleScatter = GetComponent<Frog_BubbleScatter>();

        // The fan area stays hidden until ShowTongueWarning sizes, colours and shows it.
        _fanArea = AIUtil.CreateFanArea(this, false);
        _fanArea.Hide();

        SetScale(param.CharaType);
    }

    /// <summary>
    /// Only FROG_BERSERK changes the root scale; other types keep whatever scale the root already
    /// has.
    /// </summary>
    void SetScale(CHARA_TYPE charaType)
    {
        switch (charaType)
        {
            case CHARA_TYPE.FROG_BERSERK:
                CacheTrans.localScale = Vector3.one * FROG_BERSERK_SCALE;
                break;
        }
    }

    public override ICharacterAI AddAI() {
        // Reuses an existing FrogAI, so repeated calls never add a second component.
        var ai = GetComponent<FrogAI>();
        if (ai != null) {
            return ai;
        }
        return gameObject.AddComponent<FrogAI>();
    }
    
    public override BattleCharacterStats GetStats() {
        var stats = base.GetStats();

        if (CharacterType == CHARA_TYPE.FROG_GUARDS)
        {
            // For guards the multiplier is (100 - SKILL_RESIST) / 100, with integer subtraction
            // before float division: a parameter of 30 gives 70 / 100f = 0.7, and 100 gives 0.
            stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
        }

        return stats;
    }

    protected override int ElementRateIndex
    {
        get
        {
            return ATTACK_NUMBERS.ELEMENT_RATE;
        }
    }

    public void ShowTongueWarning()
    {
        // A 60-degree fan of radius 10 in half-transparent red marks the area that FrogAI's tongue
        // attack covers on the following turn.
        FanArea.CentralAngle = 60.0f;
        FanArea.Radius = 10.0f;
        FanArea.Color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
        FanArea.Show(false);
    }

    public GimmickResource GetNormalBubbleResource()
    {
        // The three bubble kinds are read from gimmick resource slots 0, 1 and 2.
        return resource.GetGimmickResource(0);
    }

    public GimmickResource GetPoisonBubbleResource()
    {
        return resource.GetGimmickResource(1);
    }

    public GimmickResource GetStickyBubbleResource()
    {
        return resource.GetGimmickResource(2);
    }
}
