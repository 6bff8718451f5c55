/*
 * A sling skill with two attacks, chosen by how long the pull was held when Shoot is called. A
 * quick release fires every child of a sword effect outward from the user, and each one damages
 * the enemy it collides with. A long hold raises a charged ring of swords around the user. On
 * release, that ring rotates, gathers enemies with sphere casts, and damages them one by one at a
 * power scaled by the charge. PrepareAssets must succeed first, since it registers the effects and
 * loads the tuning values. Pull, Update and Shoot then share the flags and counters that keep the
 * skill alive while swords or damage are still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SlingSkill_MultiplePoursSword2 : SlingSkillBase
{
	public override string EFFECT_WORLD_PATH
	{
		get
		{
			return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";
		}
	}

	/// <summary>
	/// Each effect path is prefixed with GetInstanceID(), so every skill instance registers and
	/// unloads its effects under keys of its own.
	/// </summary>
	protected virtual string SWORD_PATH
	{
		get
		{
			return GetInstanceID() + "Effects/Skil/s_Skill_makeone";
		}
	}

	protected virtual string CHARGE_SWORD_PATH
	{
		get
		{
			return GetInstanceID() + "Effects/Skil/PoursSword";
		}
	}

	protected virtual string HIT_EFFECT_PATH
	{
		get
		{
			return GetInstanceID() + "Effects/Skil/s_Skill_make_HIT";
		}
	}

	protected virtual string WAVE_EFFECT_PATH
	{
		get
		{
			return GetInstanceID() + "Effects/Skill/pours_sword_wave";
		}
	}

	public override bool IsPullEnable()
	{
		return _is_pull_enabled;
	}

	public override SKILL_LAUNCH_TYPE LaunchType
	{
		get { return SKILL_LAUNCH_TYPE.CHARGE_BONUS; }
	}

	public override SKILL_EFFECT_TYPE EffectType
	{
		get { return SKILL_EFFECT_TYPE.DAMAGE; }
	}

	protected virtual string hitEffectKey
	{
		get { return "hitEffect"; }
	}

	protected virtual string swordEffectKey
	{
		get { return "sword"; }
	}

	protected virtual string chargeEffectKey
	{
		get { return "charge"; }
	}

	protected virtual string parameterKey
	{
		get { return "param"; }
	}

	protected virtual string waveEffectKey
	{
		get { return "wave"; }
	}

	private LinearCurve _curve;
	public override ICurve Curve
	{
		get { return _curve; }
	}

	public override bool ShowEndPoint
	{
		get { return false; }
	}

	/// <summary>
	/// Keeps the skill from finishing while a flight or a delayed destroy is pending, while a pull
	/// is in progress, or while DealDamage is still working through its targets.
	/// </summary>
	public override bool DontFinishSlingSkill
	{
		get { return _shootingBullets > 0 || _pulling || _dealingDamage; }
	}

	/// <summary>
	/// _pullingStartTime starts at positive infinity, so this stays false until Pull records a real
	/// start time.
	/// </summary>
	public bool EmergeSword
	{
		get { return Time.time - _pullingStartTime > EMERGE_SWORD_TIME; }
	}

	/// <summary>
	/// Gives the damage multiplier, which grows linearly with hold time up to 1 + CHARGE_RATE. With
	/// the defaults (CHARGE_RATE 2, STRONG_CHARGE_TIME 10), a 5 s hold gives 1 + 2 × 0.5 = 2, and
	/// 10 s or more gives 3. Any state other than the two skill states always gives the full rate.
	/// </summary>
	private float ChargeRate
	{
		get
		{
			if (User.State.currentState is SoloSlingSkillState)
			{//単発スキル
				// Once the solo skill timer has run out, the elapsed hold is reduced by skillTime
				// minus the converted skill-point time before dividing, and the fraction is capped
				// at 1.
				if (Time.time - _pullingStartTime < STRONG_CHARGE_TIME && User.Status.SkillTime > 0)
					return 1f + CHARGE_RATE * ((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME);
				else if (User.Status.SkillTime <= 0)
					return 1f + CHARGE_RATE * Mathf.Min(1f, (Time.time - _pullingStartTime - (skillTime - User.Status.GetConvertedSkillPointToTime())) / STRONG_CHARGE_TIME);
				else
					return 1f + CHARGE_RATE;
			}
			else if (User.State.currentState is AllSlingSkillState)
			{//オールスキル
				if (Time.time - _pullingStartTime < STRONG_CHARGE_TIME && AllSlingSkillManager.I.IsUsing)
					return 1f + CHARGE_RATE * ((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME);
				else
					return 1f + CHARGE_RATE;
			}
			else
			{//会心の一撃
				return 1f + CHARGE_RATE;
			}
		}
	}

	private int ChargeAttackPower
	{
		// Example: rate 2 with an attack power of 100 rounds to 200.
		get { return Mathf.RoundToInt(ChargeRate * GetAttackPower()); }
	}

	public int ChargeAttrAttackPower
	{
		get { return Mathf.RoundToInt(ChargeRate * GetAttrAttackPower()); }
	}

	private float GetRadiusRate(bool charge)
	{
		return charge ? RADIUS_RATE : 1f;
	}

	/// <summary>
	/// Returns false if any of the four effect assets is missing. If an effect registration fails,
	/// UnprepareAssets is called before returning false. The parameter asset is checked only after
	/// all four registrations have succeeded.
	/// </summary>
	public override bool PrepareAssets()
	{
		var hitEffect = this.AssetMap.GetAsset<GameObject>(hitEffectKey);
		var chargeEffect = this.AssetMap.GetAsset<GameObject>(chargeEffectKey);
		var swordEffect = this.AssetMap.GetAsset<GameObject>(swordEffectKey);
		var waveEffect = this.AssetMap.GetAsset<GameObject>(waveEffectKey);
		m_parameter = this.AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

		if (hitEffect == null ||
			 swordEffect == null ||
			 chargeEffect == null ||
			 waveEffect == null)
		{
			return false;
		}

		if (!Singleton<EffectManager>.I.RegisterEffect(hitEffect, HIT_EFFECT_PATH))
		{
			UnprepareAssets();
			return false;
		};

		// The sword effect is registered with an extra argument of 10, which the other three
		// registrations do not pass.
		if (!Singleton<EffectManager>.I.RegisterEffect(swordEffect, SWORD_PATH, 10))
		{
			UnprepareAssets();
			return false;
		};

		if (!Singleton<EffectManager>.I.RegisterEffect(chargeEffect, CHARGE_SWORD_PATH))
		{
			UnprepareAssets();
			return false;
		};

		if (!Singleton<EffectManager>.I.RegisterEffect(waveEffect, WAVE_EFFECT_PATH))
		{
			UnprepareAssets();
			return false;
		};

		if (m_parameter == null)
		{
			return false;
		}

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
		DISTANCE = m_parameter.GetFloatParam("DISTANCE");

		// RotateSwordAttack walks exactly this many children of the charge effect, so the prefab's
		// child count defines the size of the ring.
		SWORD_NUM = chargeEffect.transform.childCount;

		ResetShader(hitEffect);
		ResetShader(chargeEffect);
		ResetShader(swordEffect);
		ResetShader(waveEffect);

		return true;
	}

	bool _pulling;
	bool _pullingStart;
	float _pullingStartTime = float.PositiveInfinity;
	bool _dealingDamage;
	private bool _is_pull_enabled = true;

	/// <summary>
	/// These are defaults, used only until PrepareAssets overwrites them from the parameter asset.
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
	private float SPEED = 2.0f;
	private float EMERGE_SWORD_TIME = 2f;
	private float SWORD_LIFE_TIME = 10f;
	private float RADIUS_RATE = 1.0f;
	private int SWORD_NUM = 1;
	private float DISTANCE = 100;

	private SlingSkillParameter m_parameter;
	/// <summary>
	/// The first call resets skillTime. A hold is only started when none is running and no charged
	/// ring exists, so repeated calls while holding do not move the start time.
	/// </summary>
	public override void Pull()
	{
		if (!_pullingStart)
		{
			skillTime = 0f;
			_pullingStart = true;
		}

		if (!_pulling)
		{
			if (currentEffect == null)
			{
				_pulling = true;
				_pullingStartTime = Time.time;
			}
		}
	}

	EffectBase currentEffect;
	private float skillTime = 0f;

	private void ReadyToRotateSword()
	{
		if (currentEffect != null)
		{
			return;
		}

		// The ring is parented to the user at CHARGE_SWORD_POS_Y, so it follows the user while the
		// pull continues.
		currentEffect = Singleton<EffectManager>.I.CreateEffect(CHARGE_SWORD_PATH);
		currentEffect.CacheTrans.parent = User.CacheTrans;
		currentEffect.CacheTrans.localPosition = new Vector3(0, CHARGE_SWORD_POS_Y, 0);
		currentEffect.CacheTrans.localRotation = Quaternion.identity;
	}

	public virtual void CreateHitGroundEffect(Vector3 hit_pos)
	{
		Singleton<EffectManager>.I.CreateEffect(HIT_EFFECT_PATH, hit_pos);
	}

	/// <summary>
	/// Pull is disabled first. It is re-enabled either right away on a quick shot, or when the
	/// charged attack's completion callback runs.
	/// </summary>
	public override void Shoot(ICurve curve, int? randomSeed)
	{
		_is_pull_enabled = false;
		PlaySkillSE();

		// Quick shot: the sword effect is created fresh, and _sword_num counts down in each
		// child's completion callback. The last child to land stops and destroys the effect, after
		// each child has been put back at its starting local position.
		if (EmergeSword == false || currentEffect == null)
		{
			_pulling = false;
			_is_pull_enabled = true;

			var effect = Singleton<EffectManager>.I.CreateEffect(SWORD_PATH);
			effect.CacheTrans.parent = User.CacheTrans;
			effect.CacheTrans.localPosition = Vector3.zero;
			effect.CacheTrans.localRotation = Quaternion.identity;
			effect.Play();

			var _sword_num = effect.CacheTrans.childCount;
			for (int i = 0; i < _sword_num; i++)
			{
				var bullet = effect.CacheTrans.GetChild(i);
				var pos = bullet.transform.localPosition;

				ShootSword(bullet, () =>
				{
					bullet.transform.localPosition = pos;
					_sword_num -= 1;
					if (_sword_num <= 0)
					{
						effect.Stop();
						Singleton<EffectManager>.I.DestroyEffect(effect);
					}
				});
			}

			return;
		}

		var chargeRing = currentEffect;

		if (chargeRing == null)
		{
			Cancel();
			return;
		}

		// ChargeAttackPower is read when this callback runs, not when Shoot is called.
		// _shootingBullets++ balances the decrement done by the delayed DestroyEffect.
		System.Action<EffectBase,List<StageObjectBase>> onComplete = ((eff,targets) =>
		{
			StartCoroutine(DealDamage(targets, ChargeAttackPower, ChargeAttrAttackPower));

			if (eff != null)
			{
				// The ring is destroyed after a delay; DestroyEffect decrements _shootingBullets,
				// so it is incremented here first.
				_shootingBullets++;
				DestroyEffect(eff, CHARGE_SWORD_DESTROY_TIME);
				_pulling = false;
				_is_pull_enabled = true;
			}

			currentEffect = null;
		});

		// Set before the coroutine starts, so DontFinishSlingSkill holds until DealDamage clears
		// it.
		_dealingDamage = true;

		StartCoroutine(RotateSwordAttack(chargeRing, onComplete));
	}

	protected virtual void PlaySkillSE()
	{
		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);
	}

	/// <summary>
	/// For each sword, the outward direction from the user is flattened onto the horizontal plane
	/// and used for both the target search and the rotation. Targets from all swords are appended
	/// without removing duplicates. An enemy found by three swords is listed three times and
	/// damaged three times.
	/// </summary>
	IEnumerator RotateSwordAttack(EffectBase effect, System.Action<EffectBase,List<StageObjectBase>> oncomplete)
	{
		var targetList = new List<StageObjectBase>();

		for(int i = 0; i < SWORD_NUM; i++)
		{
			var sword = effect.CacheTrans.GetChild(i);

			var dir = Vector3Utils.ProjectOnPlane((sword.position - User.CacheTrans.position).normalized, Vector3.up);

			targetList.AddRange(GetTargets(sword, dir));
			RotateSwordAttack(sword.gameObject, dir);
		}

		yield return ROTATE_SWORD_TIME;

		if (oncomplete != null)
		{
			oncomplete(effect, targetList);
		}
	}

	/// <summary>
	/// Tweens the sword's x rotation with easeInOutBack. When the tween completes, a wave effect is
	/// spawned 2 units along dir from the sword, but only if the sword object still exists.
	/// </summary>
	void RotateSwordAttack(GameObject bulletobj,Vector3 dir)
	{
		var rotate_args = new Hashtable();
		rotate_args["name"] = "rotate";
		rotate_args["x"] = ROTATE_SWORD_X + User.CacheTrans.rotation.x;
		rotate_args["time"] = ROTATE_SWORD_TIME;
		rotate_args["oncomplete"] = new System.Action(() => { if (bulletobj != null) {
				var pos = bulletobj.transform.position + dir * 2.0f;
				Singleton<EffectManager>.I.CreateEffect(WAVE_EFFECT_PATH, pos);		
			}
		});
		rotate_args["easetype"] = iTween.EaseType.easeInOutBack;
		iTween.RotateTo(bulletobj, rotate_args);
	}

	/// <summary>
	/// Counts sword flights and pending delayed destroys. Update zeroes it once a solo skill's time
	/// has run out.
	/// </summary>
	int _shootingBullets = 0;

	/// <summary>
	/// Collisions use the uncharged attack power, and the hit only applies to a live enemy; the
	/// bullet is cleared in every case. The tween runs its value from 0 up to DURATION over
	/// DURATION seconds, and each update moves the sword by dir × t × SPEED. For example, at t =
	/// 0.5 with SPEED 2, a frame moves it 1 unit. The step grows as the tween advances.
	/// </summary>
	private void ShootSword(Transform bulletTrans, System.Action onCpmplete)
	{
		_shootingBullets++;
		var bullet = bulletTrans.GetComponent<SlingSkillBullet>();

		bullet.OnCollidedEvent = delegate (StageObjectBase enemy) {
			var attackpower = Mathf.RoundToInt(GetAttackPower());
			var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
			var attack = CreateSkillDamageOperation(enemy, attackpower, attr_attackpower, GetAttribute(), null);
			if (enemy != null && enemy.IsDead == false && enemy.IsEnemy)
			{
				CreateHitGroundEffect(enemy.CacheTrans.position);
				enemy.Operator.ExecuteOperations(attack);
			}

			bullet.Clear();
		};

		var dir = Vector3Utils.ProjectOnPlane((bulletTrans.position  - User.CacheTrans.position).normalized, Vector3.up);

		var shoot_args = new Hashtable();
		shoot_args["name"] = "shoot";
		shoot_args["from"] = 0.0f;
		shoot_args["to"] = DURATION;
		shoot_args["time"] = DURATION;
		shoot_args["onupdate"] = new System.Action<float>((t) => { bulletTrans.position = bulletTrans.position + dir * t * SPEED; });
		shoot_args["oncomplete"] = new System.Action(() => { _shootingBullets--; if (onCpmplete != null)
		{
			onCpmplete();
		} });
		shoot_args["easetype"] = iTween.EaseType.easeInOutSine;
		// Any running tween on the sword is stopped before the new one starts.
		iTween.Stop(bulletTrans.gameObject);
		iTween.ValueTo(bulletTrans.gameObject, shoot_args);
	}

	void Update()
	{
		// チャージのターゲットを設定する
		if (IsReadyToShoot)
		{
			var origin = User.CacheTrans.position;
			// The aim line reaches 15 units times the sling power along the user's facing
			// direction.
			var target = User.CacheTrans.position + User.CacheTrans.forward * 15 * User.Sling.Power;
			_curve = new LinearCurve(new Vector3[] { origin, target });

			// エフェクトで方向を示す
			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		}
		else
		{
			Cancel();
		}

		if (_pulling)
		{
			if (EmergeSword)
			{//溜め風
				ReadyToRotateSword();
			}
		}

		// Gauge example: holding for 3 s with STRONG_CHARGE_TIME 10 shows 0.3. When pulling with
		// no skill time left, the ring's sword particles are paused instead.
		if (_pulling &&
			((User.Status.SkillTime > 0 && User.State.currentState is SoloSlingSkillState) || AllSlingSkillManager.I.IsUsing))
		{
			//チャージゲージの表示更新
			var _chargetime = Time.time - _pullingStartTime;
			float charge_percentage = _chargetime / STRONG_CHARGE_TIME;
			UpdateChargeGauge(charge_percentage, false);  // 処理遅延カット
		}
		else if (_pulling == false)
		{
			UpdateChargeGauge(0f, false);  // 処理遅延カット
		}
		else
		{
			if (currentEffect != null)
			{
				DestroyChargeEffect();
			}
		}

		// skillTime keeps counting from the first pull. Once it reaches SWORD_LIFE_TIME, the
		// ring's sword particles are paused.
		if (_pullingStart)
		{
			skillTime = skillTime + Time.deltaTime;
			if (skillTime >= SWORD_LIFE_TIME)
			{
				DestroyChargeEffect();
			}
		}

		if (User.Status.SkillTime <= 0 && User.State.currentState is SoloSlingSkillState)
		{
			_is_pull_enabled = true;
			_shootingBullets = 0;
		}
	}

	/// <summary>
	/// Nothing is destroyed here. It only pauses the particle systems named "bastardsword" on the
	/// charge ring, and only when a ring exists and EmergeSword is true.
	/// </summary>
	void DestroyChargeEffect()
	{
		if (currentEffect == null || EmergeSword == false)
		{
			return;
		}

		foreach (var particle in currentEffect.CacheParticle)
		{
			if (particle == null)
			{
				continue;
			}

			if (particle.gameObject.name == "bastardsword")
			{
				particle.Pause();
			}
		}
	}

	/// <summary>
	/// Null or dead entries are skipped, but every entry still waits DAMAGE_INTERVAL, including the
	/// last one. With five targets and 0.03 s, clearing _dealingDamage takes about 0.15 s.
	/// </summary>
	IEnumerator DealDamage(List<StageObjectBase> targets, int attackpower, int attr_attackpower)
	{
		foreach (var target in targets)
		{
			var damage = CreateSkillDamageOperation(target, attackpower, attr_attackpower, GetAttribute(), null);
			if (target != null && !target.IsDead)
			{
				target.Operator.ExecuteOperations(damage);
				CreateHitGroundEffect(target.CacheTrans.position);
			}

			yield return new WaitForSeconds(DAMAGE_INTERVAL);
		}

		_dealingDamage = false;
	}

	/// <summary>
	/// Destruction is scheduled on the user after time seconds and decrements _shootingBullets, so
	/// callers must increment it first.
	/// </summary>
	void DestroyEffect(EffectBase effect, float time = 0f)
	{
		UnityUtils.InvokeAfterSeconds(User, time, () =>
		{
			Singleton<EffectManager>.I.DestroyEffect(effect);
			_shootingBullets--;
		});
	}

	void DestroyEffect(GameObject obj, float time = 0f)
	{
		// Resolves the EffectBase from the object's parent before scheduling the destroy.
		var effect = obj.transform.parent.GetComponent<EffectBase>();
		UnityUtils.InvokeAfterSeconds(User, time, () =>
		{
			Singleton<EffectManager>.I.DestroyEffect(effect);
			_shootingBullets--;
		});
	}

	private List<StageObjectBase> GetTargets(Transform sword,Vector3 dir)
	{
		// The cast radius is scaled by RADIUS_RATE only while a charged ring has emerged and the
		// pull is active; otherwise User.Radius is used as is. Hits along DISTANCE are filtered to
		// alive enemies.
		var radius = GetRadiusRate(EmergeSword && _pulling);

		var hits = Physics.SphereCastAll(sword.position, User.Radius * radius, dir, DISTANCE, AIUtil.PLAYER_LAYER_MASK);
		return UnityUtils.Components<StageObjectBase>(hits.Select(h => h.collider.gameObject)).Alive().Enemies().ToList();
	}

	/// <summary>
	/// The ring is discarded only if it has emerged, is still held, and no damage pass is running.
	/// BladePulling is ended and base.Cancel is called every time.
	/// </summary>
	public override void Cancel()
	{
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
		// currentEffect is destroyed here but not set to null.
		if (currentEffect)
		{
			Singleton<EffectManager>.I.DestroyEffect(currentEffect);
		}

		base.Finish();
	}

	void OnDestroy()
	{
		// Unloads the four per-instance paths registered in PrepareAssets, provided the effect
		// manager still exists.
		if (Singleton<EffectManager>.I != null)
		{
			Singleton<EffectManager>.I.UnloadEffect(HIT_EFFECT_PATH, false);
			Singleton<EffectManager>.I.UnloadEffect(WAVE_EFFECT_PATH, false);
			Singleton<EffectManager>.I.UnloadEffect(SWORD_PATH, false);
			Singleton<EffectManager>.I.UnloadEffect(CHARGE_SWORD_PATH, false);
		}
	}
}
