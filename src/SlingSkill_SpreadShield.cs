/*
 * Implements a sling skill centered on the user: on shoot it grants the user a shield, spawns a
 * blast effect and repeatedly damages the living enemies within SPLASH_ATTACK_RADIUS.
 * PrepareAssets registers the blast effect under the prefab's own name and replaces the field
 * defaults with weapon-skill and parameter values. Shoot starts one damage coroutine per target,
 * then DestroyBlast, which times the blast. is_shoot_enable stays false until the blast ends,
 * which makes IsPullEnable false and keeps DontFinishSlingSkill true. Each frame, Update reads
 * ShootStartTime to drive the charge gauge and toggles the blade-pulling effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;



public class SlingSkill_SpreadShield : SlingSkillBase
{

	private	float ShootStartTime;
	
	int ATTACK_NUM = 15;
	int ENABLED_COUNT = 1;
	float ATTACK_INTERVAL = 0.2f;
    float SPLASH_ATTACK_RADIUS = 4.5f;
    float STRONG_RANGE = 2f;
    float STRONG_RATE = 10f;
	float DAMAGE_CUT_RATE = 0.5f;
	float TO_DAMAGE_TIME = 0.02f;
	
	string EFFECT_PATH = "sling_skill_spread_shield";

    const float MAX_HEIGHT = 1.5f;
    const float MIN_RANGE = 1f;
    const float MAX_RANGE = 12f;
    const float TARGET_HEIGHT = 0.25f;

    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; } }
    public override ICurve Curve { get { return null; } }

    LinearCurve _curve;

    // 演出の表示
    EffectBase effect;

    public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }

	SlingSkillParameter m_parameter;
	
	bool is_shoot_enable = true;

    /// <summary>
    /// Blast length; with the field defaults it is 0.02 + 15 × 0.2 = 3.02 seconds.
    /// </summary>
    float DESTROY_TIME { get { return TO_DAMAGE_TIME + (ATTACK_NUM * ATTACK_INTERVAL); } }

    public override bool IsPullEnable ()
    {
        return is_shoot_enable;
    }

    public override bool DontFinishSlingSkill { get { return !is_shoot_enable; } }

    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CANT_TARGET; } }
	
	protected virtual string bulletEffectKey { get { return "bullet"; } }
	protected virtual string parameterKey { get { return "param"; } }
	
	/// <summary>
	/// Looked up with GetComponent on every access; null when the user has no ShieldStatus.
	/// </summary>
	ShieldStatus UserShieldStatus { get { return User.GetComponent<ShieldStatus>(); } }

    public override bool PrepareAssets()
    {
        var bullet_prefab = AssetMap.GetAsset<GameObject>(bulletEffectKey);
		m_parameter = AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

        if (bullet_prefab == null) 
			return false;
        
		// EFFECT_PATH becomes the prefab name, which is the key CreateEffect uses later.
		EFFECT_PATH = bullet_prefab.name;
        if (!Singleton<EffectManager>.I.RegisterEffect(bullet_prefab, EFFECT_PATH, 5))
        {
            UnprepareAssets();
            return false;
        }

        if (m_parameter == null)
            return false;
			
		// Shield settings come from the user's first weapon skill; rate2 is divided by 100, so 50
		// gives a cut rate of 0.5.
		ENABLED_COUNT = (int)User.Parameter.WeaponParam.Skills[0].count;
		DAMAGE_CUT_RATE = User.Parameter.WeaponParam.Skills[0].rate2 / 100f;

        ATTACK_NUM = m_parameter.GetIntParam("ATTACK_NUM");
        ATTACK_INTERVAL = m_parameter.GetFloatParam("ATTACK_INTERVAL");
        SPLASH_ATTACK_RADIUS = m_parameter.GetFloatParam("SPLASH_ATTACK_RADIUS");
        STRONG_RANGE = m_parameter.GetFloatParam("STRONG_RANGE");
        STRONG_RATE = m_parameter.GetFloatParam("STRONG_RATE");
		TO_DAMAGE_TIME = m_parameter.GetFloatParam("TO_DAMAGE_TIME");
		
        return true;
    }

    public override void UnprepareAssets()
    {
    }

    public override void Shoot(ICurve curve, int? randomSeed)
    {
        // The shield is applied first; targets are then gathered around the user's position at
        // this moment.
        CreateShield();
        CreateHitGroundEffect(User.CacheTrans.position);

        var hitEnemies = GetTargets();

        GiveDamage(hitEnemies);

        // Reset by DestroyBlast, so IsPullEnable reports false until the blast has ended.
        is_shoot_enable = false;
        // StartCoroutine runs DestroyBlast up to its first wait at once, so ShootStartTime is
        // already set when Update next reads it.
        StartCoroutine(DestroyBlast());
    }
    bool JudgeTarget(StageObjectBase character)
    {
        return character.IsEnemy && !character.IsDead;
    }

    IEnumerable<StageObjectBase> GetTargets()
    {
        var stage_obj =  StageObjectUtils.StageObjectsIntersectsWith(new Sphere(User.CacheTrans.position, SPLASH_ATTACK_RADIUS));
        var hit_enemy = stage_obj.Where(obj => JudgeTarget(obj));
        return hit_enemy;
    }

    IEnumerator DestroyBlast()
    {
        ShootStartTime = Time.time;
        yield return new WaitForSeconds(DESTROY_TIME);
        // The effect field holds only the latest blast, which is why pulls stay disabled until
        // this destroy runs.
        Singleton<EffectManager>.I.DestroyEffect(effect);
		
        is_shoot_enable = true;
    }
	
	void PlaySE()
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Dragon);
	}
	
    void CreateHitGroundEffect(Vector3 hit_pos)
    {
		PlaySE();
		
        Vector3 pos = GetHitEffectPosition(hit_pos);
        effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, pos);
    }
	
	protected virtual Vector3 GetHitEffectPosition(Vector3 hitpos)
	{
		return hitpos;
	}

    void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
    {
        // 現在はかならずあたるようになっているので、直接作成しているが、
        // 将来的には別のクラスで行うべき
        foreach (var enemy in hitEnemies)
        {
            // One coroutine per enemy, so each target takes its own independent series of
            // ATTACK_NUM hits.
            StartCoroutine(DamageImpl(enemy));
        }
    }
    
    IEnumerator DamageImpl(StageObjectBase enemy)
    {
        yield return new WaitForSeconds(0.02f);
        // Squared distance avoids a square root; CalculateRate compares it with STRONG_RANGE as
        // is.
        var distance = (enemy.CacheTrans.position - User.CacheTrans.position).sqrMagnitude;
        var rate = CalculateRate(distance);
        // Rate and power are fixed when the coroutine starts, and the same damage operation is
        // reused for every hit.
        var attackPower = Mathf.RoundToInt(GetAttackPower() * rate);
        var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower() * rate);

        var damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute(), null);

        // Stops early once the enemy is null or dead; with 15 hits at 0.2 s the series spans about
        // 3 seconds after the initial 0.02 s wait.
        for (int i = 0; i < ATTACK_NUM; i++)
        {
            if (enemy == null || enemy.IsDead)
                break;

            enemy.Operator.ExecuteOperations(damage);
            yield return new WaitForSeconds(ATTACK_INTERVAL);
        }
    }
    
    float CalculateRate(float dis)
    {
        float rate = 1;
        // Enemies at or within the range get the STRONG_RATE multiplier and farther ones get 1.
        // With the defaults, an enemy at distance 1 (squared 1) takes 10 times the damage.
        if (dis <= STRONG_RANGE)
        {
            rate = STRONG_RATE;
        }
        return rate;
    }
	
	void Update ()
	{
        // Every frame, keeps the blade-pulling effect chasing the primary hand while a shot is
        // ready and cancels it otherwise.
        if (IsReadyToShoot)
        {
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
        else
        {
            Cancel();
        }
		
        if (!is_shoot_enable)
        {
            // Fraction of the blast that has elapsed, e.g. 1.51 s into a 3.02 s blast gives 0.5;
            // the gauge reads full while shooting is enabled.
            UpdateChargeGauge((Time.time - ShootStartTime) / DESTROY_TIME);
        }
        else
        {
            UpdateChargeGauge(1);
        }
    }

    public override void Cancel()
    {
        // Ends the pulling effect before the base cancel logic runs.
        User.Effect.BladePulling.End();

        base.Cancel();
    }
	
	void CreateShield()
	{
		// Does nothing when the user has no ShieldStatus or its enabled count is already at or
		// above ENABLED_COUNT; otherwise it requests a shield with ENABLED_COUNT and the
		// configured cut rate.
		if ( UserShieldStatus == null || UserShieldStatus.EnabledCount >= ENABLED_COUNT )
	 		return;
		
		var op = new ToBeShieldStatusOperation(){
			enabledCount = ENABLED_COUNT,
			damageCutRate = DAMAGE_CUT_RATE
		};
		User.Operator.ExecuteOperations(op);
	}

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
		
        // A Y scale of 0 flattens the wire spheres into circles on the ground around the user.
        Gizmos.matrix = Matrix4x4.TRS(User.CacheTrans.position, Quaternion.identity, new Vector3(1, 0 , 1));
        Gizmos.DrawWireSphere(Vector3.zero, SPLASH_ATTACK_RADIUS);
        // Square root because STRONG_RANGE is compared with squared distance; the default of 2
        // draws a radius of about 1.41.
        Gizmos.DrawWireSphere(Vector3.zero, Mathf.Sqrt(STRONG_RANGE));
    }
}
