/*
 * The queen monster character. It exposes its logic components under queen-specific types, builds
 * two hidden fan areas at Init, and answers which active, alive characters passing
 * StageObjectUtils.Friends stand inside each area. The summon area is a 45-degree fan of radius
 * 100, and the poison area is a full 360-degree circle of radius 8. ATTACK_NUMBERS indexes the
 * per-monster parameter lists, which are used for the element rate, the guard variant's skill
 * resistance and its link-skill value. AddAI reuses an existing QueenAI or adds one.
 */
using System.Linq;
using UnityEngine;

public class Queen : Monster
    , IRestorationHandler
{
    private FanArea _summonArea;

    /// <summary>
    /// These are indices into the monster's parameter and attribute lists; QueenAttackState,
    /// GetStats and LinkSkillResist read them by these constants.
    /// </summary>
    public static class ATTACK_NUMBERS
    {
        public const int ATTACK = 0;                    // 通常攻撃
        public const int SPREAD_POISON = 1;             // 毒範囲
        public const int SUMMON = 2;                    // 召喚
        public const int ELEMENT_RATE = 3;              // 属性攻撃倍率
        public const int POISON = 4;                    // 毒状態付与
        public const int POISON_TURN_COUNT = 5;         // 毒継続ターン
        public const int SKILL_RESIST = 6;              // 我が軍耐性(ターゲットへのスキル攻撃威力)
        public const int BRAVE_SKILL_RATE = 7;          // 必殺技発動率
    }

    #region Queries

    public Logic_Queen_Status Status { get { return (Logic_Queen_Status)base.Status; } }
    public Logic_Queen_State State { get { return (Logic_Queen_State)base.State; } }
    public Logic_Queen_Animation Animation { get { return (Logic_Queen_Animation)base.Animation; } }
    public Logic_Queen_Effect Effect { get { return (Logic_Queen_Effect)base.Effect; } }
    public Logic_Queen_Sound Sound { get { return (Logic_Queen_Sound)base.Sound; } }
    public QueenSEParameter SEParam { get { return (QueenSEParameter)monster_separameter; } }

    /// <summary>
    /// Every CHARA_TYPE, QUEEN included, resolves to the same model key.
    /// </summary>
    public override string GetModelPath(CHARA_TYPE char_type)
    {
        switch (char_type)
        {
            case CHARA_TYPE.QUEEN: // 引数でタイプを受け取れると考慮して記述してあります。
            default:
                return @"monster_Queen";
        }
    }


    // リソース上必要ないクラスのためダミー値、nullを返します。 AnimatorController初期化時に参照するメソッドなので、動作チェックされる方は注意。
    public override string AnimatorControllerPath { get { return null; } }

    /// <summary>
    /// Returning an existing QueenAI keeps repeated calls from stacking several AI components on
    /// one game object.
    /// </summary>
    public override ICharacterAI AddAI()
    {
        QueenAI component = GetComponent<QueenAI>();

        if (component != null)
        {
            return component;
        }

        return gameObject.AddComponent<QueenAI>();
    }

    public void OnRestored()
    {
    }

    #endregion Queries

    #region Commands

    protected override void Init(CharacterParameter param)
    {
        base.Init(param);

        _summonArea = AIUtil.CreateFanArea(this);
        _summonArea.CentralAngle = 45f;
        _summonArea.Radius = 100f;
        _summonArea.Color = new Color(1f, 0f, 0f, 0.5f);
        _summonArea.Hide();

        // 毒を撒く範囲
        _spreadPoisonArea = AIUtil.CreateFanArea(this);
        _spreadPoisonArea.CentralAngle = 360f;
        _spreadPoisonArea.Radius = 8f;
        _spreadPoisonArea.Color = new Color(1f, 0f, 0f, 0.5f);
        _spreadPoisonArea.Hide();

        // The sling skill collider submodel is reparented under the queen before ClearLocal runs
        // on its transform. If the resource lacks it, only an error is logged and Init carries on.
        GameObject submodel = resource.GetSubModel("SlingSkillCollider");
        if (submodel != null)
        {
            submodel.transform.parent = this.gameObject.transform;
            submodel.transform.ClearLocal();
        }
        else
        {
            Debug.LogError("Not Found SlingSkill Collider");
        }
    }

    protected override int ElementRateIndex
    {
        get { return ATTACK_NUMBERS.ELEMENT_RATE; }
    }

    private FanArea _spreadPoisonArea;

    /// <summary>
    /// Intersecting stage objects are narrowed to active game objects with a CharacterBase, then to
    /// alive ones, then to those passing Friends; the array can be empty.
    /// </summary>
    public CharacterBase[] GetSummonTargets()
    {
        var summonTargets = StageObjectUtils.Friends(
            StageObjectUtils.Alive(
                AIUtil.StageObjectsIntersectsWith(_summonArea)
                .GameObjects()
                .Where(go => go.activeInHierarchy)
                .Components<CharacterBase>())
        ).ToArray();

        return summonTargets;
    }

    /// <summary>
    /// Uses the same filter chain as GetSummonTargets, but over the poison circle.
    /// </summary>
    public CharacterBase[] GetSpreadPoisonTargets()
    {
        var summonTargets = StageObjectUtils.Friends(
            StageObjectUtils.Alive(
                AIUtil.StageObjectsIntersectsWith(_spreadPoisonArea)
                .GameObjects()
                .Where(go => go.activeInHierarchy)
                .Components<CharacterBase>())
        ).ToArray();

        return summonTargets;
    }

    public override BattleCharacterStats GetStats()
    {
        BattleCharacterStats stats = base.GetStats();

        if (CharacterType == CHARA_TYPE.QUEEN_GUARDS)
        {
            // 我が軍に味方得意攻撃でダメージを受ける
            stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
        }

        return stats;
    }

    public override int LinkSkillResist
    {
        get
        {
            // For the guard variant, the link-skill resistance is read from index 7 with argument
            // 0; every other type keeps the base value.
            if (CharacterType == CHARA_TYPE.QUEEN_GUARDS) return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
            return base.LinkSkillResist;
        }
    }

    #endregion Commands
}
