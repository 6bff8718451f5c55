/*
 * Bull monster shared by many bull variants. It picks a model by character type and, in Init,
 * finds the head, hip and tail bones and parents any collider sub-models found in its resource
 * onto them. Only the BULL_GUARDS type swaps in its own skill resist and skill damage values.
 * AddAI attaches BullAI, whose BullSkillAttackOperation is handled by BullOperator.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モンスターキャラ管理クラス
/// </summary>
public class Bull : Monster
{
    /// <summary>
    /// Indexes into the bull's parameter list; CHARGE_ELEMENT is also what ElementRateIndex
    /// returns.
    /// </summary>
    public static class ATTACK_NUMBERS
    {
        public const int CHARGE = 0;
        public const int CHARGE_ELEMENT = 1;
        public const int SCALE_RATE = 2;
        public const int DELAY_RATE = 3;
        public const int DELAY_TURN = 4;
        public const int SKILL_RESIST = 5;
        public const int BRAVE_SKILL_RATE = 6;
    }

    #region field

    // キャラタイプのモデルパスを格納
    Dictionary<CHARA_TYPE, string> model_paths = new Dictionary<CHARA_TYPE, string>
    {
        { CHARA_TYPE.BULL, "monster_d_002" },
        { CHARA_TYPE.BULL_FIRE, "monster_bull_fire" },
        { CHARA_TYPE.BULL_ICE, "monster_bull_ice" },
        { CHARA_TYPE.BULL_ELEC, "monster_bull_elec" },
        { CHARA_TYPE.BULL_AERO, "monster_bull_aero" },
        { CHARA_TYPE.BULL_HOLY, "monster_bull_holy" },
        { CHARA_TYPE.BULL_CHAOS, "monster_bull_chaos" },
        { CHARA_TYPE.HORNLESS_BULL, "monster_horn_less" },
        { CHARA_TYPE.BULL_REINDEER, "monster_bull_reindeer" },
        { CHARA_TYPE.MINI_BULL, "monster_mini_bull" },
        { CHARA_TYPE.MINI_BULL_FIRE, "monster_mini_bull_fire" },
        { CHARA_TYPE.MINI_BULL_ICE, "monster_mini_bull_ice" },
        { CHARA_TYPE.MINI_BULL_ELEC, "monster_mini_bull_elec" },
        { CHARA_TYPE.MINI_BULL_AERO, "monster_mini_bull_aero" },
        { CHARA_TYPE.MINI_BULL_HOLY, "monster_mini_bull_holy" },
        { CHARA_TYPE.MINI_BULL_CHAOS, "monster_mini_bull_chaos" },
        { CHARA_TYPE.MINI_BULL_HORNLESS, "monster_mini_horn_less" },
        { CHARA_TYPE.MINI_BULL_REINDEER, "monster_mini_bull_reindeer" },
        {CHARA_TYPE.ARMOR_BULL,"monster_armor_bull" },
    };

    #endregion

    #region property

    /// <summary>
    /// モンスター毎のSEのパラメータ
    /// </summary>
    public BullSEParameter SEParam { get { return (BullSEParameter)monster_separameter; } }

    /// <summary>
    /// アニメーター制御
    /// </summary>
    public new Logic_Bull_Animation Animation
    {
        get { return (Logic_Bull_Animation)base.Animation; }
    }

    /// <summary>
    /// エフェクト制御
    /// </summary>
    public new Logic_Bull_Effect Effect
    {
        get { return (Logic_Bull_Effect)base.Effect; }
    }

    /// <summary>
    /// サウンド制御
    /// </summary>
    public new Logic_Bull_Sound Sound
    {
        get { return (Logic_Bull_Sound)base.Sound; }
    }

    // 頭の当たり判定を配置する骨格
    public Transform Head { get; private set; }

    // 腰の当たり判定を配置する骨格
    public Transform Hip { get; private set; }

    // 尻尾の当たり判定を配置する骨格
    public Transform Tail { get; private set; }
    #endregion

    #region override

    // キャラタイプによるモデルパスを返す。
    public override string GetModelPath(CHARA_TYPE char_type)
    {
        // The initial value is always overwritten, because TryGetValue assigns its out argument.
        string mdel_path = string.Empty; 

        // char_typeからモデルパスを辞書から引いてくる。
        if (model_paths.TryGetValue(char_type, out mdel_path))
        {
            return mdel_path;
        }
        // Types missing from the dictionary, such as BULL_GUARDS, fall back to the BULL model
        // path.
        return model_paths[CHARA_TYPE.BULL];
    }

    public override string AnimatorControllerPath
    {
         get { return null; }
    }

    // スキル耐性
    public override int LinkSkillResist { get { if (this.CharacterType == CHARA_TYPE.BULL_GUARDS)
                                                    {
                                                        // BULL_GUARDS reads BRAVE_SKILL_RATE with a fallback
                                                        // of 0; every other type keeps the Monster value.
                                                        return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
                                                    }
                                                    else
                                                    {
                                                        return base.LinkSkillResist;
                                                    }         
                                              }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);

        // The bones must be found first, because the collider sub-models below are parented to
        // them.
        Head = Model.Find("chr_null/rot/b_root/b_spine/b_head_a/b_head_b");
        Hip = Model.Find("chr_null/rot/b_root/b_hip");
        Tail = Model.Find("chr_null/rot/b_root/b_hip/b_tail_a/b_tail_b/b_tail_b 1");

        // Each collider sub-model is optional, and a missing one is simply skipped; the front and
        // rear hip colliders both go under Hip.
        GameObject headCollider = resource.GetSubModel("HeadCollider");
        if (headCollider != null) 
        {
            headCollider.transform.parent = Head;
            // Called after the parent change, so it works on the transform relative to the new
            // bone.
            headCollider.transform.ClearLocal();
        }

        GameObject frontHipCollider = resource.GetSubModel("FrontHipCollider");
        if (frontHipCollider != null) 
        {
            frontHipCollider.transform.parent = Hip;
            frontHipCollider.transform.ClearLocal();
        }

        GameObject rearHipCollider = resource.GetSubModel("RearHipCollider");
        if (rearHipCollider != null) 
        {
            rearHipCollider.transform.parent = Hip;
            rearHipCollider.transform.ClearLocal();
        }

        GameObject tailCollider = resource.GetSubModel("TailCollider");
        if (tailCollider != null) 
        {
            tailCollider.transform.parent = Tail;
            tailCollider.transform.ClearLocal();
        }
    }

    /// <summary>
    /// Bullの与えるダメージ減少
    /// </summary>
    /// <returns></returns>
    public override BattleCharacterStats GetStats()
    {
        BattleCharacterStats stats = base.GetStats();
        
        // ステータスからスキル分のプラス倍率を考える
        if (this.CharacterType == CHARA_TYPE.BULL_GUARDS)
        {
            // Only BULL_GUARDS scales its skill damage, for example 99 → (100 - 99) / 100f = 0.01;
            // other types keep the base multiplier.
            stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
        }

        return stats;

    }

    /// <summary>
    /// An existing BullAI is reused, so repeated calls never add a second one.
    /// </summary>
    public override ICharacterAI AddAI()
    {

        var ai = GetComponent<BullAI>();

        if (ai != null)
        {
            return ai;
        }
        return gameObject.AddComponent<BullAI>();
    }

    /// <summary>
    /// エレメント倍率種別
    /// </summary>
    protected override int ElementRateIndex
    {
        // The element rate is read from parameter index 1 (CHARGE_ELEMENT).
        get { return ATTACK_NUMBERS.CHARGE_ELEMENT; }
    }
    #endregion

};
