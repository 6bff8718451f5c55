/*
 * In this gauge-wave sling skill, a charge gauge sweeps from 0 to 1 over GAUGE_MOVE_TIME while the
 * player pulls and restarts each time it fills. The gauge position picks an S, M or L tier, which
 * sets the charge effect and the damage multiplier. When CreateHitGroundEffect is called,
 * EffectImpl spawns that tier's hit effect and runs UpdateGauge, a cooldown that blocks pulls for
 * GAUGE_CHARGE_TIME. After TO_DAMAGE_TIME it deals DAMAGE_COUNT damage ticks to targets in a
 * sphere. Every tuning value comes from PrepareAssets. The Dark and Fire subclasses change only
 * the effect path and the pull sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Uses its own effect path and plays the cosmic pull sound on each hit.
/// </summary>
public class SlingSkill_DarkGaugeWave : SlingSkill_GaugeWave
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/DarkGaugeWave"; } }

	protected override void PlaySkillSE()
	{
		Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_Pull_Cosmic);
	}
}

/// <summary>
/// Uses its own effect path and plays the fire-beam pull sound on each hit.
/// </summary>
public class SlingSkill_FireGaugeWave : SlingSkill_GaugeWave
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/FireGaugeWave"; } }

	protected override void PlaySkillSE()
	{
        Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_Pull_FireBeam);
	}
}


public abstract class SlingSkill_GaugeWave : SlingSkill_ThrowObject
{
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/Wave"; } }

    /// <summary>
    /// False while UpdateGauge's cooldown runs.
    /// </summary>
    public override bool IsPullEnable()
    {
        return isPullEnable;
    }
    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.MOVE_GAUGE; } }

    /// <summary>
    /// Tiers from the widest band (L) to the narrowest (S), chosen in ChangeGaugeStatus.
    /// </summary>
    public enum GaugeStatus
	{
		L,
		M,
		S
	}
	
    /// <summary>
    /// All of these stay zero until PrepareAssets reads the parameter asset.
    /// </summary>
    SlingSkillParameter m_parameter = null;
	float ATTACK_RANGE;
	float TO_DAMAGE_TIME;
	float GAUGE_CHARGE_TIME;
    float GAUGE_MOVE_TIME;
	float M_GAUGE_WIDTH_RATE;
	float S_GAUGE_WIDTH_RATE;
    float L_GAUGE_POWER_RATE;
    float M_GAUGE_POWER_RATE;
    float S_GAUGE_POWER_RATE;
	float DAMAGE_COUNT;
	float DAMAGE_INTERVAL;
	/// <summary>
	/// Starts at S, matching the initial power rate that PrepareAssets sets.
	/// </summary>
	GaugeStatus currentGaugeStates = GaugeStatus.S;
    float currentPowerRate = 0f;


    bool isPullEnable = true;
    bool _pulling;
    float _pullingStartTime;
    bool _isShoot;
	/// <summary>
	/// The S-tier effect is created once and kept while in S. The effect for L or M is replaced on
	/// every tier change.
	/// </summary>
	EffectBase smallChargeEffect;
	EffectBase currentChargeEffect;

	/// <summary>
	/// Each key is both the asset lookup name and, appended to EFFECT_PATH, the name registered
	/// with EffectManager.
	/// </summary>
	protected virtual string parameterKey  { get { return "param"; } }
    protected virtual string bulletEffectKey { get { return "bullet"; } }
    protected virtual string hitEffectLKey { get { return "hitEffect_L"; } }
    protected virtual string hitEffectMKey { get { return "hitEffect_M"; } }
    protected virtual string hitEffectSKey { get { return "hitEffect_S"; } }
    protected virtual string chargeEffectLKey { get { return "charge_L"; } }
    protected virtual string chargeEffectMKey { get { return "charge_M"; } }
    protected virtual string chargeEffectSKey { get { return "charge_S"; } }
    protected virtual string damageEffectKey { get { return "damageEffect"; } }

	protected virtual void PlaySkillSE( )
	{
	}

    /// <summary>
    /// Fails if any of the eight prefabs is missing. Registers each under EFFECT_PATH plus its key,
    /// and the bullet under EFFECT_BULLET_PATH. Unregisters all of them if any registration fails,
    /// then reads tuning.
    /// </summary>
    public override bool PrepareAssets()
    {
        GameObject hitEffectL = this.AssetMap.GetAsset<GameObject>(hitEffectLKey);
        GameObject hitEffectM = this.AssetMap.GetAsset<GameObject>(hitEffectMKey);
        GameObject hitEffectS = this.AssetMap.GetAsset<GameObject>(hitEffectSKey);

        GameObject chargeEffectL = this.AssetMap.GetAsset<GameObject>(chargeEffectLKey);
        GameObject chargeEffectM = this.AssetMap.GetAsset<GameObject>(chargeEffectMKey);
        GameObject chargeEffectS = this.AssetMap.GetAsset<GameObject>(chargeEffectSKey);
        GameObject damageEffect = this.AssetMap.GetAsset<GameObject>(damageEffectKey);
        GameObject bulletEffect = this.AssetMap.GetAsset<GameObject>(bulletEffectKey);
        m_parameter = this.AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

        if (hitEffectL == null || hitEffectM == null || hitEffectS == null || chargeEffectL == null || chargeEffectM == null || chargeEffectS == null || damageEffect == null || bulletEffect == null) {
            return false;
        }
        if (!Singleton<EffectManager>.I.RegisterEffect(hitEffectL, EFFECT_PATH + hitEffectLKey) || !Singleton<EffectManager>.I.RegisterEffect(hitEffectM, EFFECT_PATH + hitEffectMKey) || !Singleton<EffectManager>.I.RegisterEffect(hitEffectS, EFFECT_PATH + hitEffectSKey) || !Singleton<EffectManager>.I.RegisterEffect(chargeEffectL, EFFECT_PATH + chargeEffectLKey) || !Singleton<EffectManager>.I.RegisterEffect(chargeEffectM, EFFECT_PATH + chargeEffectMKey) || !Singleton<EffectManager>.I.RegisterEffect(chargeEffectS, EFFECT_PATH + chargeEffectSKey) || !Singleton<EffectManager>.I.RegisterEffect(damageEffect, EFFECT_PATH + damageEffectKey) || !Singleton<EffectManager>.I.RegisterEffect(bulletEffect, EFFECT_BULLET_PATH)) {
            UnprepareAssets();
            return false;
        }
        if (m_parameter == null) {
            return false;
        }

        ATTACK_RANGE = m_parameter.GetFloatParam("ATTACK_RANGE");
        GAUGE_CHARGE_TIME = m_parameter.GetFloatParam("GAUGE_CHARGE_TIME");
        GAUGE_MOVE_TIME = m_parameter.GetFloatParam("GAUGE_MOVE_TIME");
        TO_DAMAGE_TIME = m_parameter.GetFloatParam("TO_DAMAGE_TIME");
        M_GAUGE_WIDTH_RATE = m_parameter.GetFloatParam("M_GAUGE_WIDTH_RATE");
        S_GAUGE_WIDTH_RATE = m_parameter.GetFloatParam("S_GAUGE_WIDTH_RATE");
        L_GAUGE_POWER_RATE = m_parameter.GetFloatParam("L_GAUGE_POWER_RATE");
        M_GAUGE_POWER_RATE = m_parameter.GetFloatParam("M_GAUGE_POWER_RATE");
        S_GAUGE_POWER_RATE = m_parameter.GetFloatParam("S_GAUGE_POWER_RATE");
        DAMAGE_COUNT = m_parameter.GetFloatParam("DAMAGE_COUNT");
        DAMAGE_INTERVAL = m_parameter.GetFloatParam("DAMAGE_INTERVAL");
        // Initial multiplier, matching the initial S status.
        currentPowerRate = S_GAUGE_POWER_RATE;
        ResetShader(bulletEffect);
        ResetShader(hitEffectL);
        ResetShader(hitEffectM);
        ResetShader(hitEffectS);
        ResetShader(chargeEffectL);
        ResetShader(chargeEffectM);
        ResetShader(chargeEffectS);
        ResetShader(damageEffect);

        return true;
    }

    public override void UnprepareAssets()
    {
        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH + hitEffectLKey);
        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH + hitEffectMKey);
        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH + hitEffectSKey);

        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH + chargeEffectLKey);
        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH + chargeEffectMKey);
        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH + chargeEffectSKey);

        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH + damageEffectKey);

        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_BULLET_PATH);
    }

	/// <summary>
	/// The tier at the moment of impact picks the hit effect. Only the key is passed, and
	/// EffectImpl prepends EFFECT_PATH.
	/// </summary>
	protected override void CreateHitGroundEffect (Vector3 hit_pos)
	{
		string path = string.Empty;
		if (currentGaugeStates == GaugeStatus.L) {
			path = hitEffectLKey;
		} else if (currentGaugeStates == GaugeStatus.M) {
			path = hitEffectMKey;
		} else if (currentGaugeStates == GaugeStatus.S) {
			path = hitEffectSKey;
		}
		StartCoroutine (EffectImpl(hit_pos, path));
	}

	/// <summary>
	/// Destroys the current L/M effect. It then either keeps a single S-tier effect or spawns a new
	/// L/M effect at the primary hand. The S effect itself is removed only in Cancel, Shoot and
	/// OnDestroy.
	/// </summary>
	private void ShowChargeEffect ()
	{
		string path = string.Empty;
		if (currentGaugeStates == GaugeStatus.L) {
			path = chargeEffectLKey;
		} else if (currentGaugeStates == GaugeStatus.M) {
			path = chargeEffectMKey;
		} else if (currentGaugeStates == GaugeStatus.S) {
			path = chargeEffectSKey;
		}
		Singleton<EffectManager>.I.DestroyEffect (currentChargeEffect);
		if (currentGaugeStates == GaugeStatus.S) {
			if (smallChargeEffect == null) {
				smallChargeEffect = Singleton<EffectManager>.I.CreateEffect (EFFECT_PATH + path, User.PrimaryHand.position);
			}
		} else {
			currentChargeEffect = Singleton<EffectManager>.I.CreateEffect (EFFECT_PATH + path, User.PrimaryHand.position);
		}
	}

	private void SetPowerRate ()
	{
		if (currentGaugeStates == GaugeStatus.L) {
			currentPowerRate = L_GAUGE_POWER_RATE;
		} else if (currentGaugeStates == GaugeStatus.M) {
			currentPowerRate = M_GAUGE_POWER_RATE;
		} else if (currentGaugeStates == GaugeStatus.S) {
			currentPowerRate = S_GAUGE_POWER_RATE;
		}
	}

	private void ChangeGaugeStatus (float rate)
	{
		GaugeStatus previousGaugeStatus = currentGaugeStates;
		// Example with M = 0.6 and S = 0.3: a rate of 0.7 gives L, 0.5 gives M and 0.2 gives S.
		// Effects and power change only when the tier changes.
		if (rate > M_GAUGE_WIDTH_RATE) {
			currentGaugeStates = GaugeStatus.L;
		} else if (rate <= M_GAUGE_WIDTH_RATE && rate > S_GAUGE_WIDTH_RATE) {
			currentGaugeStates = GaugeStatus.M;
		} else if (rate <= S_GAUGE_WIDTH_RATE) {
			currentGaugeStates = GaugeStatus.S;
		}
		if (previousGaugeStatus != currentGaugeStates) {
			ShowChargeEffect ();
			SetPowerRate ();
		}
	}

    /// <summary>
    /// Starts the cooldown, plays the sound, spawns the hit effect at ground level, waits
    /// TO_DAMAGE_TIME, clears the gauges and then applies the damage ticks. dcn is raised at the
    /// start and lowered after the last tick.
    /// </summary>
    IEnumerator EffectImpl(Vector3 hit_pos, string path)
    {
        dcn++;
        StartCoroutine(UpdateGauge());
        PlaySkillSE( );
        Vector3 target_pos = Vector3Utils.YReplacedBy(hit_pos, 0.0f);
        EffectBase effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH + path, target_pos);
        yield return new WaitForSeconds(TO_DAMAGE_TIME);
        UpdateChargeGauge(0f, true);
        UpdateOtherGauge(0f);
        Sphere sphere = new Sphere(new Vector3(target_pos.x, 0.0f, target_pos.z), ATTACK_RANGE);
        // The LINQ query is lazy, so each DamageImpl call re-queries the sphere and hits whatever
        // targets are inside at that tick.
        IEnumerable<StageObjectBase> hitEnemies = StageObjectUtils.StageObjectsIntersectsWith(sphere)
            .Where(obj => JudgeTarget(obj))
            .Where(obj => obj.GetComponentInChildren<Collider>() != null);
        // No wait follows the last tick. Example: 3 ticks with a 0.5 s interval land at 0, 0.5 and
        // 1.0 s after TO_DAMAGE_TIME.
        for (int i = 0; i < DAMAGE_COUNT; ++i) {
            DamageImpl(hitEnemies);
            if (i == DAMAGE_COUNT - 1) {
                break;
            }
            yield return new WaitForSeconds(DAMAGE_INTERVAL);
        }
        dcn--;
    }
	
	/// <summary>
	/// Blocks pulls, fills the charge gauge as timer / GAUGE_CHARGE_TIME every frame, then clears
	/// both gauges and allows pulls again. A non-positive time skips the loop entirely.
	/// </summary>
	IEnumerator UpdateGauge ()
	{
        isPullEnable = false;
        float timer = 0f;
		float maxTime = GAUGE_CHARGE_TIME;
		while (timer < maxTime) {
			timer += Time.deltaTime;
			UpdateChargeGauge (timer / maxTime);
			yield return null;
		}
        UpdateChargeGauge(0f, true);
        UpdateOtherGauge(0f);
        isPullEnable = true;
	}

	/// <summary>
	/// Left empty. Damage is applied by DamageImpl from EffectImpl.
	/// </summary>
	protected override void GiveDamage (IEnumerable<StageObjectBase> hitEnemies)
	{
	}

    void DamageImpl(IEnumerable<StageObjectBase> hitEnemies)
    {
        // The multiplier is read on every tick, so a tier change between ticks alters later ticks.
        // Example: 100 × 1.5 rounds to 150.
        int power = Mathf.RoundToInt(GetAttackPower() * currentPowerRate);
        
		int attrPower = Mathf.RoundToInt(GetAttrAttackPower() * currentPowerRate);

        foreach (StageObjectBase enemy in hitEnemies) {
            Operation operation = CreateSkillDamageOperation (enemy, power, attrPower, GetAttribute ());
            enemy.Operator.ExecuteOperations(operation);

            EffectBase effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH + damageEffectKey, enemy.CacheTrans.localPosition);
        }
    }

	/// <summary>
	/// Sets the two border sprites' width to the rate, clamped at the M and S widths. Example: rate
	/// 0.5 with M = 0.6 and S = 0.3 gives 0.5 and 0.3.
	/// </summary>
	void UpdateOtherGauge(float rate)
	{    		
		// ゲージ切り替わり部分
        SetChargeGauge(rate, GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).SecondChargeBorder, M_GAUGE_WIDTH_RATE);
        SetChargeGauge(rate, GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).ThirdChargeBorder, S_GAUGE_WIDTH_RATE);
	}

    void SetChargeGauge( float normalizedValue, exSpriteBorder chargeBorder, float limit )
	{
        normalizedValue = Mathf.Clamp(normalizedValue, 0.0f, limit);
        chargeBorder.scale = new Vector2(normalizedValue, 1.0f);
		chargeBorder.Commit();
	}

	/// <summary>
	/// Sweeps the gauge while pulling and not yet shot. When it reaches 1, the timer restarts and
	/// the gauges clear. ChangeGaugeStatus still receives the value of 1 or more, so that frame's
	/// tier is L. base.Update runs last.
	/// </summary>
	protected override void Update ()
	{
		if (IsReadyToShoot) {
			_pulling = true;
        }
		if (_pulling && !_isShoot) {
            float gaugeValue = 0f;
			gaugeValue = (Time.time - _pullingStartTime) / GAUGE_MOVE_TIME;
            UpdateChargeGauge(gaugeValue, true);
            UpdateOtherGauge(gaugeValue);
			if (gaugeValue >= 1) {
				_pullingStartTime = Time.time;
                UpdateChargeGauge(0f, true);
                UpdateOtherGauge(0f);
			}
			ChangeGaugeStatus(gaugeValue);
		} else {
			// After Shoot the gauge is left as it was, neither swept nor cleared.
			if (!_isShoot) {
				UpdateChargeGauge (0f, true);
				UpdateOtherGauge (0f);
			}
		}
        base.Update();
    }

    /// <summary>
    /// Restarts the sweep timer and shows the charge effect for the tier kept from the previous
    /// pull.
    /// </summary>
    public override void Pull()
    {
        base.Pull();
        _pulling = true;
        _isShoot = false;
        _pullingStartTime = Time.time;
		ShowChargeEffect ();
    }
    
    public override void Cancel()
    {
        base.Cancel();
        _pulling = false;
		// Charge effects are destroyed here only when IsReadyToShoot is true.
		if (IsReadyToShoot) {
			Singleton<EffectManager>.I.DestroyEffect (smallChargeEffect);
			smallChargeEffect = null;
			Singleton<EffectManager>.I.DestroyEffect (currentChargeEffect);
		}
    }

    public override void Shoot(ICurve curve, int? randomSeed)
    {
        _pulling = false;
		// Freezes the gauge sweep in Update before the base shot runs.
		_isShoot = true;
        base.Shoot(curve, randomSeed);
		Singleton<EffectManager>.I.DestroyEffect (smallChargeEffect);
		smallChargeEffect = null;
		Singleton<EffectManager>.I.DestroyEffect (currentChargeEffect);
    }

    /// <summary>
    /// If EffectManager still exists, unloads every path registered in PrepareAssets and destroys
    /// both charge effects.
    /// </summary>
    void OnDestroy()
    {
        if (Singleton<EffectManager>.I != null)
        {
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH + hitEffectLKey);
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH + hitEffectMKey);
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH + hitEffectSKey);

            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH + chargeEffectLKey);
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH + chargeEffectMKey);
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH + chargeEffectSKey);

            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH + damageEffectKey);
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_BULLET_PATH);

            Singleton<EffectManager>.I.DestroyEffect(smallChargeEffect);
            Singleton<EffectManager>.I.DestroyEffect(currentChargeEffect);
        }
    }
}
