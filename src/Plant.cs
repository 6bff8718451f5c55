/*
 * Plant monster. Init picks a model for the character type, gives the material the plant shader
 * and withered texture, and finds the neck, head and arm bones the animation code drives. It also
 * parents a collider to the neck and creates the fan-shaped area PlantAI uses to find targets.
 * Attack settings are read by ATTACK_NUMBERS index with fallback defaults. Eating is kept in
 * Status.EatingTarget; SpitUpTargetImpl places that target at the nearest placeable point, plays
 * the spit-up, applies optional damage, unlinks the target and turns the neck back.
 */
using STATE = Logic_Character_State.STATE;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Plant : Monster
{
	/// <summary>
	/// Indexes into the plant's parameter list, read through GetParameter or AttackPowers.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int EATING_ATTACK = 0;
		public const int ELEMENT_RATE = 1;
		public const int ATTACK_ANGLE = 2;
		public const int ATTACK_RADIUS = 3;
		public const int SCALE_RATE = 4;
		public const int SKILL_RESIST = 5;
        public const int BRAVE_SKILL_RATE = 6;
	}
	
	private Dictionary<CHARA_TYPE, string> model_paths = new Dictionary<CHARA_TYPE, string>() {
        { CHARA_TYPE.PLANT, "monster_hungry_plant" },
        { CHARA_TYPE.POISON_PLANT, "monster_PoisonPlant" },
        { CHARA_TYPE.STONE_PLANT, "monster_StonePlant" },
        { CHARA_TYPE.CHERRY_PLANT, "monster_SakuraPlant" },
        { CHARA_TYPE.ICE_PLANT, "monster_IcePlant" },
        { CHARA_TYPE.PLANT_STAR, "monster_PlantStar" },
        { CHARA_TYPE.PLANT_KADOMATSU, "monster_PlantKadomatsu" },
        { CHARA_TYPE.PLANT_FIRE, "monster_plant_fire" },
        { CHARA_TYPE.PLANT_AERO, "monster_plant_aero" },
        { CHARA_TYPE.PLANT_ELEC, "monster_plant_elec" },
        { CHARA_TYPE.PLANT_HOLY, "monster_plant_holy" },
        { CHARA_TYPE.PLANT_CHAOS, "monster_plant_chaos" },
        { CHARA_TYPE.PLANT_GRASP, "monster_plant_grasp" },
        { CHARA_TYPE.PLANT_GRASP_FIRE, "monster_plant_grasp_fire" },
        { CHARA_TYPE.PLANT_GRASP_ICE, "monster_plant_grasp_ice" },
        { CHARA_TYPE.PLANT_GRASP_ELEC, "monster_plant_grasp_elec" },
        { CHARA_TYPE.PLANT_GRASP_AERO, "monster_plant_grasp_aero" },
        { CHARA_TYPE.PLANT_GRASP_CHAOS, "monster_plant_grasp_chaos" },
        { CHARA_TYPE.PLANT_GRASP_HOLY, "monster_plant_grasp_holy" },
        { CHARA_TYPE.PLANT_BOUQUET, "monster_plant_bouquet" },
    };

    public PlantSEParameter SEParam
    {
        get { return (PlantSEParameter)monster_separameter; }
    }

	public override bool CanKnockBack { get { return false; } }

    /// <summary>
    /// モンスターのパラメータ.
    /// </summary>
    public PlantParameter Parameter
    {
        get
        {
            return (PlantParameter)base.Parameter;
        }
    }

    /// <summary>
    /// モンスターのアニメーションロジック.
    /// </summary>
    public Logic_Plant_Animation Animation
    {
        get
        {
            return (Logic_Plant_Animation)base.Animation;
        }
    }

    /// <summary>
    /// モンスターのエフェクトロジック.
    /// </summary>
	public Logic_Plant_Effect Effect
    {
        get
        {
            return (Logic_Plant_Effect)base.Effect;
        }
    }

    /// <summary>
    /// モンスターのステータスロジック.
    /// </summary>
	public Logic_Plant_Status Status
    {
        get
        {
            return (Logic_Plant_Status)base.Status;
        }
    }

    /// <summary>
    /// モンスターの音声ロジック.
    /// </summary>
    public Logic_Plant_Sound Sound
    {
		get
        {
            return (Logic_Plant_Sound)base.Sound;
        }
    }

    public Transform Neck
    {
        get; private set;
    }

    public Transform Head
    {
        get; private set;
    }

    public Transform LeftArm
    {
        get; private set;
    }
    
    public Transform RightArm
    {
        get; private set;
    }

    public HPRing SubHPRing
    {
        get; private set;
    }
    
    public FanArea FanArea
    {
        get; private set;
    }

    public override int LinkSkillResist
    {
        get
        {
            if (CharacterType == CHARA_TYPE.PLANT_GUARDS)
                return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);

            return base.LinkSkillResist;
        }
    }

    public override string GetModelPath(CHARA_TYPE char_type)
    {
        string path = string.Empty;

        // Types missing from model_paths fall back to the hungry plant model.
        if (model_paths.TryGetValue(char_type, out path))
        {
            return path;
        }

        return "monster_hungry_plant";
    }

    public override string AnimatorControllerPath { get { return null; } }

    public override float PlayerReflectionWeight
    {
        get { return 0; }
    }

    protected override void Init(CharacterParameter param)
    {
        // The base Init runs first because Model and resource are used below.
        base.Init(param);

        var texture = UnityUtils.LoadAsset<Texture2D>("Model/Monster/Plant/e_n_1004_01_withered");
        
        var mtl = Model.GetComponentInChildren<SkinnedMeshRenderer>().material;

        // The withered texture goes into _SubTex; Logic_Plant_Animation later tweens the
        // material's _Blending value.
        mtl.shader = Shader.Find("SlingShot/PlantShader");
        mtl.SetTexture("_SubTex", texture);
        


        // Transform.Find returns null if a path is missing, and the animation code dereferences
        // these bones every frame.
        Neck = Model.Find("chr_null/hip_Leftoot/spine/neck");
        Head = Model.Find("chr_null/hip_Leftoot/spine/neck/head1");
        LeftArm = Model.Find("chr_null/hip_Leftoot/arm1_Left");
        RightArm = Model.Find("chr_null/hip_Leftoot/arm1_Right");

        // The collider is parented to the neck with a zeroed local pose, so it follows the neck's
        // rotation.
        GameObject collider = resource.GetSubModel("PlantNeckCollider");
        collider.transform.parent = Neck;
        collider.transform.localPosition = Vector3.zero;
        collider.transform.localRotation = Quaternion.identity;

        //ターゲットを見つけるのに使うFanArea初期化.
        FanArea = AIUtil.CreateFanArea(this, false);
        // Detached from the plant's hierarchy so it keeps its own world placement, sized by
        // AttackAngle (default 45) and AttackRadius (default 8).
        FanArea.transform.parent = null;
        FanArea.CentralAngle = AttackAngle();
        FanArea.Radius = AttackRadius();
        FanArea.Show(false);
    }

    public override ICharacterAI AddAI()
    {
        // Reuses an existing PlantAI instead of adding a second one.
        var ai = GetComponent<PlantAI>();

        if (ai != null) return ai;

        return gameObject.AddComponent<PlantAI>();
    }

    public override BattleCharacterStats GetStats()
    {
        var stats = base.GetStats();

        if (CharacterType == CHARA_TYPE.PLANT_GUARDS)
        {
            // Resist is a percentage: the default of 99 gives a multiplier of 0.01, and 30 gives
            // 0.7.
            stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100.0f;
        }

        return stats;
    }

    /// <summary>
    /// 物理攻撃.
    /// </summary>
    /// <returns></returns>
    public AttackInfo GetPhysicalAttack()
    {
        return new AttackInfo { Attack = Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.EATING_ATTACK) };
    }

    /// <summary>
    /// このモンスターの属性攻撃を返す.
    /// </summary>
    /// <returns></returns>
    public AttackInfo GetElementAttack()
    {
        return new AttackInfo
            {
                Attack      = GetElementAttackPower(ATTACK_NUMBERS.EATING_ATTACK),
                Attributes  = attributes[0],
            };
    }

    /// <summary>
    /// 吐き出し操作を作り出す.
    /// </summary>
    /// <returns></returns>
    public PlantSpitUpOperation CreateSpitUpOperation()
    {
        // The spit-up point is chosen now, and the damage is built from the physical attack plus
        // the element attack as a sub-attack against the current eaten target.
        return new PlantSpitUpOperation()
            {
                Point   = GetSpitUpPoint(),
                Damage  = CreateDamageOperation(
                Status.EatingTarget,
                    GetPhysicalAttack(),
                    DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
                    sub_attack_info: new[] { GetElementAttack() }).Damage
            };
    }

    /// <summary>
    /// 食べていたターゲットを吐き出す.
    /// </summary>
    public Coroutine SpitUpTarget()
    {
        var spitUpPoint = GetSpitUpPoint();
        // Zero damage skips the damage branch in SpitUpTargetImpl; Logic_Plant_Status.Die uses
        // this path on death.
        var damage      = 0;
        return StartCoroutine(SpitUpTargetImpl(spitUpPoint, damage));
    }

    public IEnumerator SpitUpTargetThenFinishturn(Vector3 point, long damage)
    {
        yield return StartCoroutine(SpitUpTargetImpl(point, damage));

        // After the spit-up, the state is forced back to wait and the turn is ended.
        State.Change(STATE.WAIT, true);
        Operator.ExecuteOperations(new FinishTurnOperation());
    }

    private Vector3 GetSpitUpPoint()
    {
        // Candidate points are sorted by squared distance to the plant. FirstOrDefault yields
        // Vector3.zero when there are none.
        var points = AIUtil.GridPointsSpherePlacable(Singleton<Stage>.I, 0.5f, Radius)
            .Select(point => new { point, sqrDistance = (point - CacheTrans.position).sqrMagnitude })
            .OrderBy(a => a.sqrDistance)
            .Select(a => a.point);

        return points.FirstOrDefault();
    }

    private IEnumerator SpitUpTargetImpl(Vector3 spitUpPoint, long damage)
    {
        // EatingTarget must stay non-null for the whole of this method, since every step below
        // reads it.
        yield return new WaitForSeconds(0.5f);

        Animation.EndEating();

        //食われているモンスターを吐き出して解放.
        Status.EatingTarget.CacheTrans.position = spitUpPoint;
        // The released target faces opposite to the plant's forward.
        Status.EatingTarget.CacheTrans.rotation = Quaternion.LookRotation(-CacheTrans.forward);
        Animation.RotateNeck(CacheTrans.forward, (spitUpPoint - CacheTrans.position).normalized, null);

        yield return Animation.SpitUp(Status.EatingTarget);

        if (damage > 0)
        {
            Status.EatingTarget.Status.DirectDamage(damage, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, this);

            PlayAttrEffect(new[] { GetPhysicalAttack(), GetElementAttack() }, Status.EatingTarget);
        }

        // Clears the target's link to its eater before the plant forgets it.
        Status.EatingTarget.Status.EaterId = -1;

        Status.EatingTarget = null;

        // The neck turns back from its last tweened direction, and RotationNeck is turned off only
        // once that tween finishes.
        Animation.RotateNeck(Animation.NeckDirVector, CacheTrans.forward, () => Animation.RotationNeck = false);
    }

    protected override int ElementRateIndex { get { return ATTACK_NUMBERS.ELEMENT_RATE; } }

    public float AttackAngle()
    {
        return GetParameter(ATTACK_NUMBERS.ATTACK_ANGLE, 45);
    }

    public float AttackRadius()
    {
        return GetParameter(ATTACK_NUMBERS.ATTACK_RADIUS, 8);
    }
}
