/*
 * Base behaviour for dragon monsters. It narrows the inherited parameter, animation and sound
 * objects to their dragon types, and supplies model paths, bone aliases and per-bone collider
 * prefabs. It also tunes the camera distance, knock-back and flying checks. Init creates the
 * FanArea gizmo and starts the looped idle effect, so FanArea is null until Init has run.
 * Shockwave plays an effect and then sends a damage operation to every active, living opponent.
 * The virtual tornado and mini-dragon hooks return fixed defaults that subclasses may override.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// ドラゴン大魔人の基底クラス。
public class Dragon : Monster
{
    /// <summary>
    /// Indexes into Parameter.AttackPowers: Shockwave reads slot 3 and ElementRateIndex reports
    /// slot 4.
    /// </summary>
    public static class ATTACK_NUMBERS
    {
        public const int FIRE_BALL = 0;
        public const int METEOR = 1;
        public const int TAIL_ATTACK = 2;
        public const int SHOCKWAVE = 3;
        public const int ELEMENT_RATE = 4;
    }
    
    #region オーバライド対象
    /// <summary>
    /// A hard cast, so a non-null base parameter that isn't a DragonParameter throws
    /// InvalidCastException here; Animation and SEParam below behave the same way.
    /// </summary>
    public new DragonParameter Parameter
    {
        get
        {
            return (DragonParameter)base.Parameter;
        }
    }

    public new Logic_Dragon_Animation Animation
    {
        get
        {
            return (Logic_Dragon_Animation)base.Animation;
        }
    }
    
    // 扇形の攻撃範囲を示すギズモ。
    public FanArea FanArea
    {
        get;
        private set;
    }

    // 今の骨の配置に対して後から追加したプロパティ。
    public Transform Head
    {
        get
        {
            // "head" is a key of BONE_NAMES_FOR_ALIASES, which maps it to the b_head path; Nose
            // and the tail properties use their own keys from the same table.
            return GetBone("head");
        }
    }

    public Transform Nose
    {
        get
        {
            return GetBone("nose");
        }
    }

    public Transform TailA
    {
        get
        {
            return GetBone("tail_a");
        }
    }

    public Transform TailB
    {
        get
        {
            return GetBone("tail_b");
        }
    }

    public Transform TailC
    {
        get
        {
            return GetBone("tail_c");
        }
    }

    public EffectPlayer EffectPlayer
    {
        get
        {
            return ComponentCache.GetComponent<EffectPlayer>(true);
        }
    }

    public new DragonSEParameter SEParam
    {
        get
        {
            return (DragonSEParameter)monster_separameter;
        }
    }

    public override Vector3 GetMaxBounds()
    {
        // Editor / StageObjectDirectoryWindow で、モデルを表示すると四角くなって
        // 非常に見辛いので決定し打ち込んだ値。 2013/04/08 現在衝突判定によさそうな値だとは、おもってない。
        Vector3 boundsMax = new Vector3(5.0f, 4.7f, 6.0f);

        return boundsMax;
    }

    public override float CameraDistance
    {
        get
        {
            // Moves the camera 3 units farther out than the base distance, so a base of 10 gives
            // 13.
            return base.CameraDistance + 3.0f;
        }
    }

    public override bool CanKnockBack
    {
        // ドラゴンは相打ちシステムの採用のために吹っ飛ばされます。
        get
        {
            return true;
        }
    }

    public override float KnockBackWeight
    {
        get
        {
            return 1.0f;
        }
    }

    /// <summary>
    /// Example: with Radius 3, a dragon at y = 4 counts as flying even in a ground state, while one
    /// at y = 2 counts only during first landing, flying up or flying down. Because of Mathf.Abs,
    /// positions below zero count the same way.
    /// </summary>
    public override bool IsFlying
    {
        get
        {
            // 空を飛んでいる時か、飛んでないけど、サイズが大きいと一応飛扱いして全方位当たり判定発生に引っかかるんで。
            return State.Current == Logic_Character_State.STATE.DRAGON_FIRST_LANDING ||
                   State.Current == Logic_Character_State.STATE.DRAGON_FLYING_UP ||
                   State.Current == Logic_Character_State.STATE.DRAGON_FLYING_DOWN ||
                   Mathf.Abs(CacheTrans.position.y) > Radius;
        }
    }

    public override string GetModelPath(CHARA_TYPE char_type)
    {
        // Only BLUE_DRAGON has its own model; every other type falls back to the default dragon
        // model.
        switch (char_type)
        {
            case CHARA_TYPE.BLUE_DRAGON:
                return "monster_dragon_blue";
        }

        return "monster_dragon";
    }

    public override string AnimatorControllerPath
    {
        // No animator controller path is supplied for dragons.
        get { return null; }
    }
    
    /// <summary>
    /// Maps each alias to a hierarchy path from the model root. spine_b and neck name the same
    /// path.
    /// </summary>
    private static readonly Dictionary<string, string> BONE_NAMES_FOR_ALIASES = new Dictionary<string, string>
    {
        { "body", "chr_null/b_root/b_spine_a" },
        { "neck", "chr_null/b_root/b_spine_a/b_spine_b" },
        { "head", "chr_null/b_root/b_spine_a/b_spine_b/b_head" },
        { "nose", "chr_null/b_root/b_spine_a/b_spine_b/b_head/b_jaw/b_jaw_end" },
        { "left_upper_arm", "chr_null/b_root/b_spine_a/b_spine_b/b_uparm_L" },
        { "right_upper_arm", "chr_null/b_root/b_spine_a/b_spine_b/b_uparm_R" },
        { "left_forearm", "chr_null/b_root/b_spine_a/b_spine_b/b_uparm_L/b_hand_L/b_wrist_L" },
        { "right_forearm", "chr_null/b_root/b_spine_a/b_spine_b/b_uparm_R/b_hand_R/b_wrist_R" },
        { "left_wing_arm", "chr_null/b_root/b_spine_a/b_spine_b/b_wing_L1" },
        { "right_wing_arm", "chr_null/b_root/b_spine_a/b_spine_b/b_wing_R1" },
        { "left_wing", "chr_null/b_root/b_spine_a/b_spine_b/b_wing_L1/b_wing_L2/b_wing_L3" },
        { "right_wing", "chr_null/b_root/b_spine_a/b_spine_b/b_wing_R1/b_wing_R2/b_wing_R3" },
        { "left_thigh", "chr_null/b_root/b_hip/b_femur_L" },
        { "right_thigh", "chr_null/b_root/b_hip/b_femur_R" },
        { "left_shank", "chr_null/b_root/b_hip/b_femur_L/b_tibia_L/b_foot_L" },
        { "right_shank", "chr_null/b_root/b_hip/b_femur_R/b_tibia_R/b_foot_R" },
        { "tail_a", "chr_null/b_root/b_hip/b_tail1" },
        { "tail_b", "chr_null/b_root/b_hip/b_tail1/b_tail2" },
        { "tail_c", "chr_null/b_root/b_hip/b_tail1/b_tail2/b_tail4" },
        { "tail_d", "chr_null/b_root/b_hip/b_tail1/b_tail2/b_tail4/b_tail5" },
        { "tail_e", "chr_null/b_root/b_hip/b_tail1/b_tail2/b_tail4/b_tail5/b_tail6"},
        { "spine_b", "chr_null/b_root/b_spine_a/b_spine_b"},
    };
    protected override Dictionary<string, string> BoneNamesForAliases
    {
        get { return BONE_NAMES_FOR_ALIASES; }
    }

    /// <summary>
    /// This is a list rather than a dictionary because left_wing and right_wing each appear twice,
    /// once for the main wing collider and once for the sub wing collider. A Dictionary initialiser
    /// would throw on those duplicate keys.
    /// </summary>
    private static readonly List<KeyValuePair<string, string>> PREFAB_PATHS_FOR_BONE_NAMES = new List<KeyValuePair<string, string>>
    {
        new KeyValuePair<string, string>("body", "DragonBodyCollider"),
        new KeyValuePair<string, string>("neck", "DragonNeckCollider"),
        new KeyValuePair<string, string>("head", "DragonHeadCollider"),
        new KeyValuePair<string, string>("left_upper_arm", "DragonLeftUpperArmCollider"),
        new KeyValuePair<string, string>("right_upper_arm", "DragonRightUpperArmCollider"),
        new KeyValuePair<string, string>("left_forearm", "DragonLeftForearmCollider"),
        new KeyValuePair<string, string>("right_forearm", "DragonRightForearmCollider"),
        new KeyValuePair<string, string>("left_thigh", "DragonLeftThighCollider"),
        new KeyValuePair<string, string>("right_thigh", "DragonRightThighCollider"),
        new KeyValuePair<string, string>("left_shank", "DragonLeftShankCollider"),
        new KeyValuePair<string, string>("right_shank", "DragonRightShankCollider"),
        new KeyValuePair<string, string>("left_wing", "DragonLeftMainWingCollider"),
        new KeyValuePair<string, string>("right_wing", "DragonRightMainWingCollider"),
        new KeyValuePair<string, string>("left_wing", "DragonLeftSubWingCollider"),
        new KeyValuePair<string, string>("right_wing", "DragonRightSubWingCollider"),
        new KeyValuePair<string, string>("tail_b", "DragonTailRootCollider"),
        new KeyValuePair<string, string>("tail_c", "DragonTailMiddleCollider"),
        new KeyValuePair<string, string>("tail_d", "DragonTailEndCollider"),
    };
    protected override IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames
    {
        get { return PREFAB_PATHS_FOR_BONE_NAMES; }
    }
    #endregion

    #region ビッグバランスド・アウトパフォーム
    // 揺れ吹っ飛びます。
    public void Shockwave(bool withDamage)
    {
        // The effect is placed at the dragon's position projected onto the plane whose normal is
        // Vector3.up, not at the raw position.
        EffectPlayer.PlayEffectOneShot("SHOCKWAVE", Vector3Utils.ProjectOnPlane(CacheTrans.position, Vector3.up));

        // If AttackPowers has fewer than four entries, ElementAtOrDefault yields the element
        // type's default instead of throwing.
        AttackInfo attack = new AttackInfo { Attack = Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.SHOCKWAVE), Attributes = AttackAttributes.Slash };
        // Opponents that are inactive in the hierarchy or not alive are skipped. Each remaining
        // one gets its own operation, executed at once.
        foreach (var target in StageObjectUtils.GetOpponents(this).Where(c => c.gameObject.activeInHierarchy).Alive())
        {
            if (withDamage)
            {
                // The damaging path adds DONT_DIE and DISABLE_COUNTER. It also passes the sub
                // attacks from GetShockwaveSubAttack, which the base returns as null.
                DirectDamageOperation damageOp = CreateDamageOperation(target, attack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DONT_DIE | DAMAGE_FLAGS.DISABLE_COUNTER, 5.0f, 2.0f, GetShockwaveSubAttack());
                target.Operator.ExecuteOperations(new Operation[] { damageOp });
            }
            else
            {
                // Without damage, a direct operation with amount 0 and only
                // CHANGE_INTO_DAMAGE_STATE is sent, using the same 5.0 and 2.0 arguments as the
                // damaging path.
                DirectDamageOperation damageOp = CreateDirectDamageOperation(target, 0, 5.0f, 2.0f, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE);
                target.Operator.ExecuteOperations(new Operation[] { damageOp });
            }
        }
    }

    protected virtual AttackInfo[] GetShockwaveSubAttack()
    {
        return null;
    }

    public override IEnumerable<LoadCommand> GetResourceLoadingCommands(MonsterParameter parameter)
    {
        // Adds no commands of its own; the base sequence passes through unchanged and in order.
        foreach (var command in base.GetResourceLoadingCommands(parameter))
        {
            yield return command;
        }
    }

    protected override void Init(CharacterParameter chara)
    {
        // base.Init runs first, so the character is set up before the fan area, head controller
        // and idle effect are attached.
        base.Init(chara);

        FanArea = AIUtil.CreateFanArea(this, false);
        // A 45 degree, 12 unit fan drawn in half-transparent red, hidden until other code shows
        // it.
        FanArea.CentralAngle = 45f;
        FanArea.Radius = 12f;
        FanArea.Color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
        FanArea.Hide();

        DragonHeadController dragonHeadController = GetComponent<DragonHeadController>();
        // The head controller is optional; when one is present, it is switched on here.
        if (dragonHeadController)
        {
            dragonHeadController.enabled = true;
        }

        // Starts the looped effect under the IDLE alias.
        EffectPlayer.GetLoopedEffect("IDLE").Begin();
    }
    #endregion
    #region AI生成
    public override ICharacterAI AddAI()
    {
        // Reuses an existing DragonAI, so repeated calls don't add a second component.
        DragonAI aiComponent = GetComponent<DragonAI>();
        if (aiComponent != null)
        {
            return aiComponent;
        }
        else
        {
            return gameObject.AddComponent<DragonAI>();
        }
    }
    #endregion
    #region メテオ生成に使うオブジェクトの取得
    //メテオ生成に紐づけ出来るギミックのIndex指定
    public GimmickResource GetMeteorResource()
    {
        //コモンパラメータから取ってくる
        return resource.GetGimmickResource(0);
    }
    #endregion

    /// <summary>
    /// Empty hook; a subclass can change the mini dragon parameter through the ref argument.
    /// </summary>
    public virtual void SetMiniDraParam(ref MiniDragonParameter _param)
    {
    }

    /// <summary>
    /// Tornado defaults are 3 turns, 30 rotation, a speed rate of 1 and a minimum speed of 1, each
    /// overridable by subclasses.
    /// </summary>
    public virtual int GetTornadoTurn()
    {
        return 3;
    }

    public virtual float GetTornadoRot()
    {
        return 30.0f;
    }

    public virtual float GetTornadoSpeedRate()
    {
        return 1.0f;
    }

    public virtual float GetTornadeMinSpeed()
    {
        return 1.0f;
    }

    protected override int ElementRateIndex
    {
        get
        {
            // Reports slot 4 of the attack list as the element rate index.
            return ATTACK_NUMBERS.ELEMENT_RATE;
        }
    }
}
