/*
 * Runs a charge-style sling skill with two outcomes. A quick release flies one sword effect
 * forward along the user's facing and damages enemies it touches. A long enough pull spawns a
 * multi-blade charge effect that rotates and then damages every enemy found by sphere casts from
 * its blades, one after another. PrepareAssets must run first: it registers the effect prefabs
 * under per-instance keys and loads tuning values that overwrite the field defaults. Pull starts
 * the charge timer, Update rebuilds the aim curve, spawns the charge sword and drives the gauge
 * each frame, and Shoot picks the path, while _shootingBullets, _pulling and _dealingDamage keep
 * DontFinishSlingSkill true until the attack is done.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;

public class SlingSkill_MultiplePoursSword : SlingSkillBase
{
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }}
	/// <summary>
	/// Each key is prefixed with this component's instance ID, so two skill instances register and
	/// unload separate entries in EffectManager; PrepareAssets and OnDestroy read the same
	/// properties, so their keys match.
	/// </summary>
	protected virtual string SWORD_PATH { get { return GetInstanceID() + "Effects/Skil/s_Skill_makeone"; }}
	protected virtual string CHARGE_SWORD_PATH { get { return GetInstanceID() + "Effects/Skil/PoursSword"; }}
	protected virtual string HIT_EFFECT_PATH { get { return GetInstanceID() + "Effects/Skil/s_Skill_make_HIT"; }}
	protected virtual string WAVE_EFFECT_PATH { get { return GetInstanceID() + "Effects/Skill/pours_sword_wave"; }}
	
	public override bool IsPullEnable() { return _is_pull_enabled; }
	
	private LinearCurve _curve;
	
	private int _shootingBullets;
	private EffectBase currentEffect;
	/// <summary>
	/// Starts at positive infinity, so Time.time minus it is negative infinity; EmergeSword stays
	/// false and the gauge stays at its lowest until Pull records a real start time.
	/// </summary>
	private float _pullingStartTime = float.PositiveInfinity;
	/// <summary>
	/// Seconds that Update has added since the first Pull; it is compared with SWORD_LIFE_TIME and
	/// used in the solo charge formula.
	/// </summary>
	private float skillTime;

	private bool _pulling = false;
	private bool _pullingStart;
	private bool _dealingDamage = false;
	private bool _is_pull_enabled = true; // AllSlingSkillで発射中に引き込んだり、発射してない時に引き込むのを防ぐ用

	/// <summary>
	/// These defaults are replaced by SlingSkillParameter values in PrepareAssets, and SWORD_NUM
	/// becomes the charge prefab's child count.
	/// </summary>
	private float DAMAGE_INTERVAL = 0.03f;
	private float STRONG_CHARGE_TIME = 10f;
	private float CHARGE_RATE = 2f;
	private float CHARGE_SWORD_POS_Z = 1.5f;
	private float CHARGE_SWORD_POS_Y = 1f;
	private float CHARGE_SWORD_ROT_X = -90f;
	private float CHARGE_SWORD_DESTROY_TIME = 0.5f;
	private float ROTATE_SWORD_X = 20f;
	private float ROTATE_SWORD_TIME = 0.2f;
	private float EFFECT_POS_Y = 0.4f;
	private float EFFECT_POS_Z = 2f;
	private float DURATION = 1f;
	private float SPEED = 2f;
	private float EMERGE_SWORD_TIME = 2;
	private float SWORD_LIFE_TIME = 10f;
	private float RADIUS_RATE = 1;
	int SWORD_NUM = 1;

	private SlingSkillParameter m_parameter;

	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_BONUS; } }
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }

	protected virtual string hitEffectKey { get { return "hitEffect"; } }
	protected virtual string swordEffectKey { get { return "sword"; } }
	protected virtual string chargeEffectKey { get { return "charge"; } }
	protected virtual string parameterKey { get { return "param"; } }
	protected virtual string waveEffectKey { get { return "wave"; } }

	public override ICurve Curve { get { return _curve; } }
	public override bool ShowEndPoint { get { return false; } }
	/// <summary>
	/// Stays true while any shot sword is still alive, the charge is held, or DealDamage is still
	/// iterating, so the skill reports that it should not finish mid-attack.
	/// </summary>
	public override bool DontFinishSlingSkill { get { return _shootingBullets > 0 || _pulling || _dealingDamage; } }
	/// <summary>
	/// True once the pull has lasted longer than EMERGE_SWORD_TIME; with 2 seconds, a pull started
	/// at t=10 reports true from just after t=12.
	/// </summary>
	public bool EmergeSword { get { return Time.time - _pullingStartTime > EMERGE_SWORD_TIME; } }

	/// <summary>
	/// Damage multiplier that grows linearly from 1 to 1 + CHARGE_RATE over STRONG_CHARGE_TIME
	/// seconds of pulling; with a rate of 2 and 10 seconds, a 5 second pull gives 1 + 2 * 0.5 = 2,
	/// and 10 seconds or more gives 3.
	/// </summary>
	float ChargeRate { get
	{
		if (User.State.currentState is SoloSlingSkillState) // Solo版
		{
			if (Time.time - _pullingStartTime < STRONG_CHARGE_TIME && User.Status.SkillTime > 0)
			{
				return 1 + CHARGE_RATE * ( (Time.time - _pullingStartTime) / STRONG_CHARGE_TIME );
			}
			else if (User.Status.SkillTime <= 0)
			{
				// Once solo skill time has run out, the elapsed pull time is reduced by skillTime
				// minus GetConvertedSkillPointToTime(), and the ratio is capped at 1, so the
				// multiplier cannot go past 1 + CHARGE_RATE.
				return 1 + CHARGE_RATE * Mathf.Min( 1.0f, (Time.time - _pullingStartTime - ( skillTime - User.Status.GetConvertedSkillPointToTime() )) / STRONG_CHARGE_TIME );
			}
			else
			{
				return 1 + CHARGE_RATE;
			}
		}
		else if (User.State.currentState is AllSlingSkillState) // ALL版
		{
			// In the all-player state the ramp continues only while AllSlingSkillManager reports
			// it is in use; otherwise the full multiplier applies.
			if (Time.time - _pullingStartTime < STRONG_CHARGE_TIME && AllSlingSkillManager.I.IsUsing)
			{
				return 1 + CHARGE_RATE * ( (Time.time - _pullingStartTime) / STRONG_CHARGE_TIME );
			}
			else
			{
				return 1 + CHARGE_RATE;
			}
		}
		else
		{
			return 1 + CHARGE_RATE;
		}
	} }
	/// <summary>
	/// Evaluated when read, so it reflects the charge at that moment; attack 100 at a multiplier of
	/// 2.5 gives 250.
	/// </summary>
	int ChargeAttackPower { get{ return Mathf.RoundToInt(ChargeRate * GetAttackPower()); } }
	public int ChargeAttrAttackPower { get { return Mathf.RoundToInt(ChargeRate * GetAttrAttackPower()); } }

	/// <summary>
	/// Only the emerged charge sword gets the wider cast; the quick shot uses the plain user
	/// radius.
	/// </summary>
	float GetRadiusRate(bool charge) 
	{
		if (charge)
		{
			return RADIUS_RATE;
		}
		else {return 1;}
	}

	/// <summary>
	/// Registers four effects with a pool size argument of 5, and calls UnprepareAssets if any
	/// registration fails; a missing prefab returns false before anything is registered.
	/// </summary>
	public override bool PrepareAssets() 
	{
		GameObject hitEffect = this.AssetMap.GetAsset<GameObject>(hitEffectKey);
		GameObject chargeEffect = this.AssetMap.GetAsset<GameObject>(chargeEffectKey);
		GameObject swordEffect = this.AssetMap.GetAsset<GameObject>(swordEffectKey);
		GameObject waveEffect = this.AssetMap.GetAsset<GameObject>(waveEffectKey);
		m_parameter = this.AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

		if (hitEffect == null || swordEffect == null || chargeEffect == null || waveEffect == null) { return false; }
		
		if (!Singleton<EffectManager>.I.RegisterEffect(hitEffect, HIT_EFFECT_PATH, 5))
		{
			UnprepareAssets();
			return false;
		}

		if (!Singleton<EffectManager>.I.RegisterEffect(swordEffect, SWORD_PATH, 5))
		{
			UnprepareAssets();
			return false;
		}

		if (!Singleton<EffectManager>.I.RegisterEffect(chargeEffect, CHARGE_SWORD_PATH, 5))
		{
			UnprepareAssets();
			return false;
		}
		
		if (!Singleton<EffectManager>.I.RegisterEffect(waveEffect, WAVE_EFFECT_PATH, 5))
		{
			UnprepareAssets();
			return false;
		}

		if (m_parameter == null)
		{
			return false;
		}

		// パラメーターの設定
		{
			DURATION = m_parameter.GetFloatParam("SHOOT_SWORD_DURATION");
			SPEED = m_parameter.GetFloatParam("SHOOT_SWORD_SPEED");
			EMERGE_SWORD_TIME = m_parameter.GetFloatParam("EMERGE_SWORD_TIME");
			DAMAGE_INTERVAL = m_parameter.GetFloatParam("DAMAGE_INTERVAL");
			STRONG_CHARGE_TIME = m_parameter.GetFloatParam("STRONG_CHARGE_TIME");
			CHARGE_RATE = m_parameter.GetFloatParam("CHARGE_RATE");
			CHARGE_SWORD_POS_Z = m_parameter.GetFloatParam("CHARGE_SWORD_POS_Z");
			CHARGE_SWORD_ROT_X = m_parameter.GetFloatParam("CHARGE_SWORD_ROT_X");
			CHARGE_SWORD_DESTROY_TIME = m_parameter.GetFloatParam("CHARGE_SWORD_DESTROY_TIME");
			ROTATE_SWORD_X = m_parameter.GetFloatParam("ROTATE_SWORD_X");
			ROTATE_SWORD_TIME = m_parameter.GetFloatParam("ROTATE_SWORD_TIME");
			EFFECT_POS_Y = m_parameter.GetFloatParam("EFFECT_POS_Y");
			EFFECT_POS_Z = m_parameter.GetFloatParam("EFFECT_POS_Z");
			SWORD_LIFE_TIME = m_parameter.GetFloatParam("SWORD_LIFE_TIME");
			RADIUS_RATE = m_parameter.GetFloatParam("RADIUS_RATE");
			CHARGE_SWORD_POS_Y = m_parameter.GetFloatParam("CHARGE_SWORD_POS_Y");
			// Shoot casts once per child of the charge effect, so the blade count follows the
			// prefab's hierarchy.
			SWORD_NUM = chargeEffect.transform.childCount;
		}

		ResetShader(hitEffect);
		ResetShader(chargeEffect);
		ResetShader(swordEffect);
		ResetShader(waveEffect);

		return true;
	}
	
	// 引き込んでる
	public override void Pull()
	{
		// skillTime restarts only on the first Pull, because _pullingStart is never set back to
		// false in this class.
		if (!_pullingStart)
		{
			skillTime = 0;
			_pullingStart = true;
		}
		// Pull can be called every frame while held; this guard keeps the first start time so the
		// charge timer is not reset, and it starts no new charge while a charge sword still
		// exists.
		if (_pulling == false && currentEffect == null)
		{
			_pulling = true;
			_pullingStartTime = Time.time;
		}
	}

	/// <summary>
	/// Called from Update each frame while charging; it returns early after the first spawn, so
	/// only one charge sword is attached to the user.
	/// </summary>
	private void ReadyToRotateSword()
	{
		if (currentEffect != null) {return;}
		
		currentEffect = Singleton<EffectManager>.I.CreateEffect(CHARGE_SWORD_PATH);
		currentEffect.CacheTrans.parent = User.CacheTrans;
		currentEffect.CacheTrans.localPosition = new Vector3(0, CHARGE_SWORD_POS_Y, CHARGE_SWORD_POS_Z);
		currentEffect.CacheTrans.localEulerAngles = new Vector3(CHARGE_SWORD_ROT_X, 0, 0);
	}

	public virtual void CreateHitGroundEffect(Vector3 hit_pos)
	{
		Singleton<EffectManager>.I.CreateEffect(HIT_EFFECT_PATH, hit_pos);
	}

	public override void Shoot(ICurve curve, int? randomSeed)
	{
		_is_pull_enabled = false;
		PlaySkillSE();
		// 剣を出さずにショットした場合はソードをショットする
		if (!EmergeSword || currentEffect == null)
		{
			// This is the quick path: the pull ends and pulling is allowed again at once, and the
			// sword is removed through DestroyEffect once its flight completes.
			_pulling = false;
			_is_pull_enabled = true;
			var bulletobj = Singleton<EffectManager>.I.CreateEffect(SWORD_PATH);
			var weapon_transform = User.WeaponControl.Weapon.transform;
			bulletobj.CacheTrans.position = weapon_transform.position;
			bulletobj.CacheTrans.rotation = User.CacheTrans.rotation;
			ShootSword(bulletobj.CacheTrans.forward, bulletobj, (eff) => {
				if (eff != null)
				{
					DestroyEffect(eff, 0);
				}
			});
			return;
		}
		EffectBase chargeSword = currentEffect;

		if (chargeSword == null)
		{
			Cancel(); return;
		}

		// Targets are gathered now, before the rotation plays, and are not deduplicated, so an
		// enemy found by two blades' casts appears twice and DealDamage hits it twice.
		List<StageObjectBase> targets = new List<StageObjectBase>();
		for (int i = 0; i < SWORD_NUM; i ++)
		{
			Transform child = chargeSword.CacheTrans.GetChild(i);
			targets.AddRange(GetTargets(child));
		}

		// Runs after the rotation tween, and ChargeAttackPower is read at that time, so the
		// multiplier can keep ramping during ROTATE_SWORD_TIME. The charge sword is destroyed
		// CHARGE_SWORD_DESTROY_TIME later, and clearing currentEffect lets Pull start a new
		// charge.
		var onComplete = new System.Action<EffectBase>( (eff) => 
		{
			StartCoroutine(DealDamage(targets, ChargeAttackPower, ChargeAttrAttackPower));
			if (eff != null)
			{
				User.InvokeAfterSeconds(CHARGE_SWORD_DESTROY_TIME, () => { Singleton<EffectManager>.I.DestroyEffect(eff); });
				_pulling = false;
				_is_pull_enabled = true;
			}
			currentEffect = null;
		});
		Vector3 shootPos = GetShootPos(chargeSword, curve);
		
		// Set before the tween, so DontFinishSlingSkill holds until DealDamage finishes its loop.
		_dealingDamage = true;
		RotateSwordAttack(shootPos, chargeSword, onComplete);
	}

	Vector3 GetShootPos(EffectBase effect, ICurve curve)
	{
		// Returns the vector from the curve's end to the effect; an effect at (0,0,0) with the end
		// at (0,0,10) gives (0,0,-10).
		return -(curve.Evaluate(1f) - effect.CacheTrans.position); // 終点と始点の差
	}

	protected virtual void PlaySkillSE()
	{
		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);
	}

	/// <summary>
	/// Tweens the sword to an x rotation of ROTATE_SWORD_X over ROTATE_SWORD_TIME with an
	/// overshooting ease, then spawns the wave effect two units in front of the user before
	/// invoking the callback.
	/// </summary>
	void RotateSwordAttack(Vector3 dir, EffectBase bulletobj, System.Action<EffectBase> oncomplete)
	{
		var ht = new Hashtable();
		ht["name"] = "rotate";
		ht["x"] = ROTATE_SWORD_X;
		ht["time"] = ROTATE_SWORD_TIME;
		ht["oncomplete"] = new System.Action(() => {
			if (bulletobj != null)
			{
				Vector3 wave_pos = User.CacheTrans.position + User.CacheTrans.forward * 2;
				Singleton<EffectManager>.I.CreateEffect(WAVE_EFFECT_PATH, wave_pos);
			}
			
			if (oncomplete != null) { oncomplete(bulletobj); }
		});
		ht["easetype"] = iTween.EaseType.easeInOutBack;
		iTween.RotateTo(bulletobj.gameObject, ht);
	}

	/// <summary>
	/// Moves the sword by hand in onupdate rather than tweening its position. iTween feeds t from 0
	/// up to DURATION, and each update adds dir * t * SPEED, so the steps grow over the flight;
	/// with SPEED 2, t = 0.5 moves it one unit that frame.
	/// </summary>
	void ShootSword(Vector3 dir, EffectBase bulletobj, System.Action<EffectBase> oncomplete)
	{
		_shootingBullets++;
		Transform bulletTransform = bulletobj.CacheTrans;
		SlingSkillBullet bullet = bulletobj.gameObject.GetComponent<SlingSkillBullet>();
		// Each collision deals the base, uncharged attack power and then calls bullet.Clear().
		bullet.OnCollidedEvent = new System.Action<StageObjectBase>((enemy) => {						
			int attackpower = Mathf.RoundToInt(GetAttackPower());
			int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
			var damage = CreateSkillDamageOperation(enemy, attackpower, attr_attackpower, GetAttribute());

			if (enemy != null && !enemy.IsDead)
			{
				CreateHitGroundEffect(enemy.CacheTrans.position);
				enemy.Operator.ExecuteOperations(damage);
			}
			bullet.Clear();
		});


		var ht = new Hashtable();
		ht["name"] = "shoot";
		ht["from"] = 0f;
		ht["to"] = DURATION;
		ht["time"] = DURATION;
		ht["onupdate"] = new System.Action<float>((t) => {
			// 地面より上にあったら
			if (bulletTransform.localPosition.y >= 0)
			{
				bulletTransform.position = bulletTransform.position + dir * t * SPEED;
			}
			else
			{
				// Once the sword's local y drops below zero the flight ends early: the callback
				// runs and the tween is stopped.
				if (oncomplete != null) { oncomplete(bulletobj); }
				iTween.Stop(bulletobj.gameObject);	
			}
		});
		ht["oncomplete"] = new System.Action(() => {
			if (oncomplete != null) { oncomplete(bulletobj); }});
		ht["easetype"] = iTween.EaseType.easeInOutSine;
		
		iTween.ValueTo(bulletobj.gameObject, ht);
	}

	void Update()
	{
		if (IsReadyToShoot)
		{
			Vector3 startPosition = User.CacheTrans.position;
			Vector3 endPosition = User.CacheTrans.position + User.CacheTrans.forward * 15 * User.Sling.Power;
			_curve = new LinearCurve(new Vector3[] { startPosition, endPosition }, -1);

			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		}
		else { Cancel(); }
		
		// 剣を出せる状態だったら剣のエフェクトを出す
		if (_pulling && EmergeSword)
		{
			ReadyToRotateSword();
		}

		// && binds tighter than ||, so the gauge advances in solo with skill time left, or
		// whenever the all-player skill is in use; the ratio is not clamped, so it passes 1 after
		// STRONG_CHARGE_TIME.
		if (_pulling && (User.Status.SkillTime > 0 && User.State.currentState is SoloSlingSkillState || AllSlingSkillManager.I.IsUsing))
		{
			UpdateChargeGauge((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME, false);
		}
		else if (!_pulling)
		{
			UpdateChargeGauge(0, false);
		}
		else if (currentEffect != null)
		{
			// Reached while still pulling after solo time has run out, and it freezes the charge
			// sword's blade particles.
			DestroyChargeEffect();
		}

		if (_pullingStart)
		{
			skillTime += Time.deltaTime;

			// SWORD_LIFE_TIME seconds after the first pull, the blade particles are frozen.
			if (skillTime >= SWORD_LIFE_TIME)
			{
				DestroyChargeEffect();
			}
		}

		// ソロスキルで制限時間を超えたらできないと判定する
		if (User.Status.SkillTime <= 0 && User.State.currentState is SoloSlingSkillState)
		{
			// Clearing _shootingBullets here drops the shot-sword count, so DontFinishSlingSkill
			// no longer waits on swords still flying.
			_is_pull_enabled = true;
			_shootingBullets = 0;
		}

	}

	/// <summary>
	/// Pauses only particle systems on objects named "bastardsword" instead of destroying the
	/// effect, and does nothing before the sword has emerged.
	/// </summary>
	void DestroyChargeEffect()
	{
		if(currentEffect == null || !EmergeSword) { return; }
		foreach (var effectParticle in currentEffect.CacheParticle)
		{
			if (effectParticle == null) { continue; }
			if (effectParticle.gameObject.name == "bastardsword")
			{
				effectParticle.Pause();
			}
		}
	}

	/// <summary>
	/// Hits one target per DAMAGE_INTERVAL, so five targets at 0.03 seconds take about 0.15
	/// seconds. Null or dead entries are skipped but still wait the interval, and an empty list
	/// clears _dealingDamage immediately.
	/// </summary>
	IEnumerator DealDamage(List<StageObjectBase> targets, int attackpower, int attr_attackpower)
	{
		foreach (var target in targets)
		{
			var damage = CreateSkillDamageOperation(target, attackpower, attr_attackpower, GetAttribute());
			if (target != null && !target.IsDead)
			{
				target.Operator.ExecuteOperations(damage);
				CreateHitGroundEffect(target.CacheTrans.position);
			}

			yield return new WaitForSeconds(DAMAGE_INTERVAL);
		}
		_dealingDamage = false;
	}

	void DestroyEffect(EffectBase effect, float time = 0)
	{
		User.InvokeAfterSeconds(time, () => {
			Singleton<EffectManager>.I.DestroyEffect(effect);
			// This decrement is paired with the increment in ShootSword.
			_shootingBullets--;
		});
	}

	List<StageObjectBase> GetTargets(Transform effectTrans)
	{
		// The wider radius applies only while pulling with the sword emerged.
		float radiusrate = GetRadiusRate(EmergeSword && _pulling);
		// The cast starts at the blade's position flattened to y=0 and sweeps with no distance
		// limit along the user's facing, so every matching collider in that line is returned.
		RaycastHit[] hits = Physics.SphereCastAll(
			effectTrans.position.YReplacedBy(0), User.Radius * radiusrate,
			User.CacheTrans.forward, float.PositiveInfinity, AIUtil.PLAYER_LAYER_MASK);
		
		// Keeps only the living enemy StageObjectBase components found among the hits.
		return hits.Select(h => h.collider.gameObject).Components<StageObjectBase>().Alive().Enemies().ToList();
	}

	public override void Cancel()
	{
		// The charge sword is kept while damage is in progress, so the pending onComplete can
		// still destroy it.
		if (EmergeSword && _pulling && !_dealingDamage)
		{
			Singleton<EffectManager>.I.DestroyEffect(currentEffect);
			currentEffect = null;
			_pulling = false;
		}

		User.Effect.BladePulling.End();
		base.Cancel();
	}

	public override void Finish()
	{
		// Uses Unity's object truth test, so a destroyed effect reference counts as absent.
		if (currentEffect) { Singleton<EffectManager>.I.DestroyEffect(currentEffect); }
		base.Finish();
	}

    /// <summary>
    /// Unloads the same per-instance keys that PrepareAssets registered, and skips this when the
    /// EffectManager singleton is already gone.
    /// </summary>
    void OnDestroy()
    {
		if (Singleton<EffectManager>.I != null)
		{
			Singleton<EffectManager>.I.UnloadEffect(HIT_EFFECT_PATH);
			Singleton<EffectManager>.I.UnloadEffect(WAVE_EFFECT_PATH);
			Singleton<EffectManager>.I.UnloadEffect(SWORD_PATH);
			Singleton<EffectManager>.I.UnloadEffect(CHARGE_SWORD_PATH);
		}
    }
}
