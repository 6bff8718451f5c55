/*
 * Charge-wait skill. While ready, Update rebuilds a bounce curve whose reach and height scale with
 * sling power, keeps the pulling effect on the hand, and drives the charge gauge by time elapsed
 * out of DESTROY_TIME. Shoot blocks further pulls, places the effect at the end of the passed
 * curve, and gathers enemies within SPLASH_ATTACK_RADIUS of the end of the curve last built by
 * Update. Each enemy gets its own coroutine: after a wind-up it takes up to ATTACK_NUM hits, then
 * a status reduction. shootBullets counts running coroutines and holds the skill open.
 * DestroyEffect removes the effect after DESTROY_TIME and re-enables pulling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SlingSkill_StatusDestruction : SlingSkill_BlastBase
{
	const float MAX_HEIGHT = 1.5f;
	const float MIN_RANGE = 1.0f;
	const float MAX_RANGE = 12.0f;
	const float TARGET_HEIGHT = 0.25f;
	const float PARTICLE_SCALE = 0.18f;
	EffectBase effect = null;
	EffectObjectLinker effectRoot;
	BounceCurve _curve;
	//shoot
	float ShootStartTime;
	/// <summary>
	/// Number of per-enemy damage coroutines still running. DontFinishSlingSkill stays true while
	/// this is above zero.
	/// </summary>
	int shootBullets;
	/// <summary>
	/// Cleared by Shoot and set again only by DestroyEffect, so only one cast is active at a time.
	/// </summary>
	bool isShootEnable = true;
	
	public override string EFFECT_WORLD_PATH { get {return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }}
	
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SlingSkill_StatusDestruction"; } }
	
	public override ICurve Curve
	{
		get { return _curve; }
	}
	
	public override SKILL_LAUNCH_TYPE LaunchType
	{
		get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; }
	}
		
	protected override float DESTROY_TIME { get { return 3.8f; } }

	
	protected override int ATTACK_NUM { get { return 10; } }
	
	protected virtual float ATTACK_INTERVAL { get { return 0.09f; } }
	
	protected override float SPLASH_ATTACK_RADIUS { get { return 5.5f; } }
	
	/// <summary>
	/// Type value copied into the status reduction operation; the default is 0.
	/// </summary>
	protected virtual int REDUCE_TYPE { get { return 0; } }
	
	/// <summary>
	/// With the defaults this is 5.5 × 0.18 = 0.99, which scales the particle sizes and the linked
	/// root object.
	/// </summary>
	protected virtual float RootParticleScale { get { return SPLASH_ATTACK_RADIUS * PARTICLE_SCALE; } }
	
	public override bool PrepareAssets()
	{
		GameObject prefab = this.AssetMap.GetAsset<GameObject>("Hit");
		if (null == prefab) { return false; }
				
		if (!Singleton<EffectManager>.I.RegisterEffect(prefab, EFFECT_PATH, 1))
		{
			this.UnprepareAssets();
			return false;
		}
		
		return true;
	}
	
	protected override Vector3 GetHitEffectPosition(Vector3 hitpos)
	{
		return hitpos.YReplacedBy(0.02f);
	}
	
	public override bool IsPullEnable()
	{
		return isShootEnable;
	}
	
	public override void Shoot(ICurve curve, int? randomSeed)
	{
		isShootEnable = false;
		ShootStartTime = Time.time;
			
		// Evaluate(1.0) is the end point of the curve, and the effect is placed just above the
		// ground there.
		Vector3 target = curve.Evaluate(1.0f).YReplacedBy(0.02f);
		
		effect = Singleton<EffectManager>.I.CreateEffect (EFFECT_PATH, target); 
		// The linker must be found before AdjustParticleScale, because that method scales it.
		effectRoot = effect.GetComponentInChildren<EffectObjectLinker>();
		AdjustParticleScale(effect);

		IEnumerable<StageObjectBase> hitEnemies = GetHitEnemies(_curve, SPLASH_ATTACK_RADIUS);
		GiveDamage(hitEnemies);
	}
	
	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
	}
	
	private void AdjustParticleScale(EffectBase effect)
	{
		var particles = effect.GetComponentsInChildren<ParticleSystem>();
		if (particles != null && particles.Length > 0)
		{
			foreach (var particle in particles)
			{
				// Simulation is switched to local space so particles follow the scaled root rather
				// than staying in world space.
				particle.startSize *= RootParticleScale;
				particle.simulationSpace = ParticleSystemSimulationSpace.Local;
			}
		}
		
		if (effectRoot != null)
		{
			effectRoot.transform.localScale = Vector3.one * RootParticleScale;
		}
	}
	
	public override bool DontFinishSlingSkill
	{
		get
		{
			return shootBullets > 0;
		}
	}
	
	IEnumerable<StageObjectBase> GetHitEnemies(BounceCurve bounceCurve, float radius, float t = 1.0f)
	{
		// The sphere is centred on the curve point at t, by default its end, so only enemies
		// around the landing point are hit.
		var sphere = new Sphere(bounceCurve.Evaluate(t) , radius);
		var enemies = StageObjectUtils.StageObjectsIntersectsWith(sphere)
			.Where(obj => JudgeTarget(obj));
		
		return enemies;
	}
	
	protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
	{
		foreach (var enemy in hitEnemies)
		{
			// StartCoroutine runs each coroutine up to its first yield at once. That means
			// shootBullets is raised for every enemy before this loop ends.
			StartCoroutine(DamageImpl(enemy));
		}
		
		StartCoroutine(DestroyEffect());
	}
	
	IEnumerator DestroyEffect()
	{
		yield return new WaitForSeconds(DESTROY_TIME);

		Singleton<EffectManager>.I.DestroyEffect(effect);
		isShootEnable = true;
	}
	
	IEnumerator DamageImpl(StageObjectBase enemy)
	{
		shootBullets++;
		
		yield return new WaitForSeconds(0.02f);

		var attackPower = Mathf.RoundToInt(GetAttackPower());
		var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
		// The damage operation is built once, about 0.02 seconds after the shot, and reused for
		// every hit on this enemy.
		var damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute());
		
		Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Pull_Cosmic);
		
		yield return new WaitForSeconds(3.0f);
		
		// The hits stop early once the enemy is null or dead. With all 10 landing, this coroutine
		// lasts about 0.02 + 3.0 + 0.9 + 0.8 seconds, roughly 4.72 seconds, plus a frame.
		for (var i = 0; i < ATTACK_NUM; ++i)
		{
			if (enemy != null && !enemy.IsDead)
			{
				enemy.Operator.ExecuteOperations(damage);
				Singleton<Sounds>.I.PlayBattleSE (Singleton<Sounds>.I.BattleSE.Player_AttackFirstSlash);
				yield return new WaitForSeconds(ATTACK_INTERVAL);
			}
			else
			{
				break;
			}
		}
		
		yield return new WaitForSeconds(0.8f);
		
		if (enemy != null && !enemy.IsDead)
		{
			var reduceParamOp = CreateReduceStatusOperation(enemy);
			enemy.Operator.ExecuteOperations(reduceParamOp);
			Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Icicle_edge);
			Debug.Log ("[SlingSkill]Reduce! " + (REDUCED_PARAM_TYPE)reduceParamOp.type + " " + reduceParamOp.reduceRate + " " + reduceParamOp.turnCount);
		}
		
		yield return new WaitForEndOfFrame();
		
		// The counter falls only here, so an enemy keeps the skill open for its whole timeline
		// even after it dies.
		shootBullets--;
	}

	protected ToBeReducedStatusOperation CreateReduceStatusOperation(StageObjectBase enemy)
	{
		var type = REDUCE_TYPE;
		// rate2 is truncated to an int and then clamped to 0 to 100; count is truncated without a
		// clamp. Both come from the first skill entry.
		var reduceRate = Mathf.Clamp((int)User.WeaponControl.Parameter.Skills[0].rate2, 0, 100);
		var turnCount = (int)User.WeaponControl.Parameter.Skills[0].count;
		
		var reduceParam = new ToBeReducedStatusOperation();
		reduceParam.type = type;
		reduceParam.reduceRate = reduceRate;
		reduceParam.turnCount = turnCount;
		
		return reduceParam;
	}
	
	public override void Finish()
	{
		base.Finish();
		
		StopAllCoroutines();
		// The stopped coroutines never reach their decrement, so the counter is zeroed here to let
		// the skill finish.
		shootBullets = 0;
	}

	void OnDestroy()
	{
		if (Singleton<EffectManager>.I != null)
		{
			// Unloads the registered effect only while the EffectManager singleton is available.
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH, false);
		}
	}
	
	void Update()
	{
		if (IsReadyToShoot)
		{
			var origin = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MIN_RANGE;
			
			// Reach scales with sling power. For example, power 0.5 gives 6 units forward from the
			// firing point, with the height fixed at 0.25.
			var target = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MAX_RANGE * User.Sling.Power;
			target.y = TARGET_HEIGHT;
			
			// The arc height also scales with power; power 0.5 gives a peak parameter of 0.75.
			_curve = new BounceCurve(origin, target, MAX_HEIGHT * User.Sling.Power, 1, 0.0f);
			
			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);	
		}
		else
		{
			Cancel();
		}
		
		if (!isShootEnable)
		{	
			// Fraction of the cooldown elapsed. For example, 1.9 seconds after shooting gives 1.9
			// / 3.8 = 0.5.
			float t = (Time.time - ShootStartTime) / DESTROY_TIME;

			UpdateChargeGauge(t);
		}
		else
		{
			UpdateChargeGauge(1.0f);
		}
	}
}
