/*
 * Shared base for sling skills: subclasses supply launch type, effect type and curve and override
 * the virtual hooks. The base turns the user's first weapon skill and sling-skill buff into attack
 * values, builds skill damage operations, drives the charge gauge and spawns a background effect
 * that follows the user. Awake blanks the shared rubber pull and release sound names when a
 * subclass asks for custom sounds, and OnDisable puts the saved names back, so the flags must give
 * the same answer in both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class SlingSkillBase : MonoBehaviour {
    public Player User;

	public const string SS_EFFECT_WORLD_PATH = "Effects/Sling_Skill/prefab/back_ground/background_fire_SS";

    #region - Abstract Property -
    public abstract SKILL_LAUNCH_TYPE LaunchType { get; }
    public abstract SKILL_EFFECT_TYPE EffectType { get; }
    public abstract ICurve Curve { get; }
    #endregion

	#region - Virtual Property -
	public virtual string EFFECT_WORLD_PATH { get { return string.Empty; } }
	public virtual bool ShowEndPoint { get { return true; } }
	public virtual bool DontFinishSlingSkill { get { return false; } }
	public virtual bool UseCustomReleaseSE { get { return false; } }
	public virtual bool UseCustomPullSE { get { return false; } } 
	#endregion

	/// <summary>
	/// Only the five gauge-driven launch types touch the gauge. In co-op play only a skill whose
	/// user is the controllable player writes it, so a partner's skill does not move the local
	/// gauge.
	/// </summary>
	public void UpdateChargeGauge(float normalizedTime, bool isMoveGauge = false)
	{
		//チャージゲージは2体プレイでもプレイヤーIDの操作対象キャラしか触らない
		if (LaunchType != SKILL_LAUNCH_TYPE.CHARGE_BONUS &&
			LaunchType != SKILL_LAUNCH_TYPE.CHARGE_WAIT &&
			LaunchType != SKILL_LAUNCH_TYPE.CONSUME &&
			LaunchType != SKILL_LAUNCH_TYPE.CANT_TARGET &&
			LaunchType != SKILL_LAUNCH_TYPE.MOVE_GAUGE) {
			return;
		}

		if (Singleton<DataTransferManager>.I.CoopMode)
		{
			if (Singleton<CoopManager>.I.IsControllablePlayer(User.Id))
			{
				GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).SetChargeGauge(normalizedTime, isMoveGauge);
			}
		} else {
			GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).SetChargeGauge(normalizedTime, isMoveGauge);
		}
	}

    /// <summary>
    /// True only while the animator is in Base Layer.SlingHold and the sling is pulled to at least
    /// SLING_POWER_THRESHOLD (0.25).
    /// </summary>
    public bool IsReadyToShoot
    {
        get
        {
            return User.Animation.AnimatorStateInfo.nameHash == AnimatorHashes.GetHash("Base Layer.SlingHold") &&
                User.Sling.Power >= SLING_POWER_THRESHOLD;
        }
    }

	private const float SLING_POWER_THRESHOLD = 0.25f;

	public virtual void Terminate()
	{
	}

	/// <summary>
	/// Resets the trajectory colours to white; overrides that skip calling base lose this reset.
	/// </summary>
	public virtual void Pull()
	{
		var drawer = User.GetComponent<TrajectoryDrawer>();
		if(drawer != null)
		{
			drawer.SetColor(Color.white, Color.white);
		}
	}

	public virtual bool IsPullEnable()
	{
		return true;
	}

	public virtual void Shoot(ICurve curve, int? randomSeed)
	{
	}

	public virtual void Cancel()
	{
	}

	public virtual bool PrepareAssets()
	{
		LoadEffect();

		return true;
	}

	public virtual void UnprepareAssets()
    {
    }

	protected virtual void LoadEffect(){
    }
	
	private GameObject world_effect;
	
	/// <summary>
	/// SS rarity uses the shared fire background in place of the subclass path, and an empty path
	/// means no background is spawned.
	/// </summary>
	public void CreateWorld(RARITY_TYPE rarity)
	{
		string path = EFFECT_WORLD_PATH;
		switch(rarity) {
			case RARITY_TYPE.SS:
				path = SS_EFFECT_WORLD_PATH;
				break;
			default:
				break;
		}
	
		if (string.IsNullOrEmpty(path)){
			return;
		}

		world_effect = (Instantiate(Resources.Load(path)) as GameObject);
		if (world_effect != null && User != null) {
			// The spawned background gets a Chaser aimed at the user's cached transform, with zero
			// position and rotation offsets.
			var chaser = world_effect.AddComponent<Chaser>();
			chaser.PositionType = ChaserTransformType.Local;
			chaser.RotationType = ChaserTransformType.World;
			chaser.Position = Vector3.zero;
			chaser.Rotation = Vector3.zero;
	        chaser.ChangeTarget(User.CacheTrans);

		}
	}

	public virtual void DestroyWorld()
	{
		if (world_effect != null){
			Destroy (world_effect);
		}
	}

	#region - Create Damage -
	
	/// <summary>
	/// Multiplies base attack power by the first skill's rate, then applies the sling-skill buff as
	/// a percentage bonus; for example, 100 × 1.5 × (100 + 20) / 100 = 180.
	/// </summary>
	protected float GetAttackPower()
	{
		float power =
			User.WeaponControl.Parameter.AttackPower *
			(float)User.WeaponControl.Parameter.Skills[0].rate *
			((100f + User.Buff.GetBuffValue(BUFF_TYPE.SLING_SKILL)) / 100f);

		return power;
	}

	/// <summary>
	/// Same formula as GetAttackPower, with attr_rate in place of rate.
	/// </summary>
	protected float GetAttrAttackPower()
	{
		float power =
			User.WeaponControl.Parameter.AttackPower *
			(float)User.WeaponControl.Parameter.Skills[0].attr_rate *
			((100f + User.Buff.GetBuffValue(BUFF_TYPE.SLING_SKILL)) / 100f);

		return power;
	}

    /// <summary>
    /// Takes the rate directly so that each entry of the multiple-attribute table can be scaled on
    /// its own.
    /// </summary>
    private float GetAttrAttackPower(float rate)
    {
        float power =
            User.WeaponControl.Parameter.AttackPower *
            rate *
            ((100f + User.Buff.GetBuffValue(BUFF_TYPE.SLING_SKILL)) / 100f);

        return power;
    }

	/// <summary>
	/// MAX_NUM stands for no attribute; a non-empty attr that names no enum member makes Enum.Parse
	/// throw.
	/// </summary>
	protected AttackAttributes GetAttribute()
	{
		if (string.IsNullOrEmpty(User.WeaponControl.Parameter.Skills[0].attr))
			return AttackAttributes.MAX_NUM;

		return (AttackAttributes)Enum.Parse(typeof(AttackAttributes)
		 , User.WeaponControl.Parameter.Skills[0].attr);
	}

    /// <summary>
    /// Returns null, not an empty table, when the first skill has no attr_array. Otherwise it maps
    /// each attribute to its rate turned into attack power.
    /// </summary>
    protected Dictionary<AttackAttributes, float> GetMultipleAttributesAttackPowers()
    {
        var multipleAttributes = GetMultipleAttributes();
        var attackPowers = new Dictionary<AttackAttributes, float>();

        if(multipleAttributes == null) return null;

        foreach(var kv in multipleAttributes)
        {
            var atk = GetAttrAttackPower(kv.Value);
            attackPowers.Add(kv.Key, atk);

            Debug.Log("[SlingSkillBase:g]GetMultipleAttributesAttackPowers -> " + kv.Key + "  " + kv.Value);
        }

        return attackPowers;

    }

    protected Dictionary<AttackAttributes, float> GetMultipleAttributes()
    {
		if (!string.IsNullOrEmpty(User.WeaponControl.Parameter.Skills[0].attr_array)){
		    return User.WeaponControl.Parameter.Skills[0].GetMultipleAttributes();
		}
		return null;
    }

	/// <summary>
	/// Stage gimmicks bypass attack infos: DamageUtils computes the damage, a StageGimmick may
	/// adjust it through SetDamage, and the gimmick builds the operation. Other targets get one
	/// unattributed attack info plus attribute entries, none of which can crit or add combo damage.
	/// </summary>
	protected Operation CreateSkillDamageOperation(
		StageObjectBase target,
		int attackPower,
		int attr_attackpower,
		AttackAttributes attr = AttackAttributes.MAX_NUM,
		Dictionary<AttackAttributes, float> multipleAttrs = null)
    {
		if (target is StageGimmickBase)
		{
			var result = DamageUtils.CalculateDamage(User, target, attackPower);
			long damage = result.Damage;
			if (target is StageGimmick)
			{
				damage = ((StageGimmick)target).SetDamage(damage, AttackInfoFlag.IS_SKILL);
			}
			return ((StageGimmickBase)target).CreateaDamageOperation(User, damage);
		}

        int realAttackPower = attackPower;
        int realAttrAttackPower = attr_attackpower;
		DAMAGE_FLAGS damageFlags = DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_REVENGE;

		//スキルバリア判定
		bool isSkillBarrier = false;
		CharacterBase character = target as CharacterBase;
		// Only enemy characters are checked for the skill barrier.
		if(character != null && character.IsEnemy)
		{
			isSkillBarrier = character.Status.IsSkillBarrier;
		}

		// Under a barrier the operation is still returned, with both powers zeroed and the
		// SKILL_BARRIER flag set.
		if(isSkillBarrier)
		{
			Debug.Log("[SkillBarrier:y]Skill is barriered ...");
			realAttackPower = 0;
			realAttrAttackPower = 0;
			
			damageFlags |= DAMAGE_FLAGS.SKILL_BARRIER;
		}

        var attackInfoList = new List<AttackInfo>();
        // The test uses the incoming attr_attackpower, so under a barrier a zero-attack attribute
        // entry is still added.
        if (attr_attackpower != 0 && attr != AttackAttributes.MAX_NUM) attackInfoList.Add(new AttackInfo() { Attack = realAttrAttackPower, Attributes = attr, NoCritical = true, NoComboDamage = true, flag = 1 });

		// Unlike the single attribute, the multiple-attribute entries are dropped entirely under a
		// barrier rather than zeroed.
		if(multipleAttrs != null && multipleAttrs.Count > 0 && !isSkillBarrier)
		{
			foreach(var kv in multipleAttrs)
			{
				Debug.Log("[SlingSkillBase:r]" + kv.Value + "  " + kv.Key);
				attackInfoList.Add(new AttackInfo() { Attack = kv.Value, Attributes = kv.Key, NoCritical = true, NoComboDamage = true, flag = 1 });
			}
		}

        return User.CreateDamageOperation(target, new AttackInfo()
        {
            Attack = realAttackPower,
            NoCritical = true,
            NoComboDamage = true,
            flag = 1
        },
            damageFlags,
            0f,
            0f,
            attackInfoList.ToArray());
    }
	#endregion

    /// <summary>
    /// Passes zero attribute power and MAX_NUM so that only the dictionary adds attribute entries.
    /// </summary>
    protected Operation CreateMultipleAttrSkillDamageOperation(
        StageObjectBase target,
        int attackPower,
        Dictionary<AttackAttributes, float> multipleAttrs)
    {
        return CreateSkillDamageOperation(target, attackPower, 0, AttackAttributes.MAX_NUM, multipleAttrs);
    }

    /// <summary>
    /// The custom sound flags are read here and again in OnDisable. Saving each default before
    /// blanking it is what lets OnDisable restore it.
    /// </summary>
    private void Awake()
    {
        if (UseCustomPullSE)
        {
            _defaultRubberPull = Singleton<Sounds>.I.BattleSE.Player_RubberPull; // default se
            Singleton<Sounds>.I.BattleSE.Player_RubberPull = string.Empty; // set custom empty se
        }

        if (UseCustomReleaseSE)
        {
            _defaultRubberRelease = Singleton<Sounds>.I.BattleSE.Player_RubberRelease; // default se
            Singleton<Sounds>.I.BattleSE.Player_RubberRelease = string.Empty; // set custom empty se
        }
    }

    private void OnDisable()
    {
        if (UseCustomPullSE)
        {
            Singleton<Sounds>.I.BattleSE.Player_RubberPull = _defaultRubberPull; // set default se
        }

        if (UseCustomReleaseSE)
        {
            Singleton<Sounds>.I.BattleSE.Player_RubberRelease = _defaultRubberRelease; // set default se
        }
    }

    private string _defaultRubberRelease;

    private string _defaultRubberPull;

    private AssetMap _assetMap;
    public AssetMap AssetMap { get { return this._assetMap;} set { this._assetMap = value;} }


	/// <summary>
	/// Replaces each shared material's shader, inactive children included, with whatever
	/// Shader.Find returns for the same name. Because shared materials are edited, other renderers
	/// using them change too.
	/// </summary>
	protected void ResetShader(GameObject obj)
	{
		if (obj == null)
			return;
					
		var renderers = obj.GetComponentsInChildren<Renderer>(true);

		foreach (var renderer in renderers)
		{
			foreach (var material in renderer.sharedMaterials)
			{
				if (material == null)
				{
					continue;
				}
				material.shader = Shader.Find(material.shader.name);
			}
		}
	}

    public virtual void Finish()
    {
    }
}
