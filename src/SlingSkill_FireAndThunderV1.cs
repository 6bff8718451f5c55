/*
 * Implements a sling skill that either fires a quick bullet or, if held long enough, a charged
 * strike whose damage grows with hold time. Update rebuilds a straight aiming line each frame and
 * refreshes the charge; Pull starts the hold clock, and once EMERGE_SWORD_TIME has passed Update
 * spawns the charge aura and cloud. Shoot branches on EmergeSword: the bullet path tweens an
 * effect along the line and deals uncharged damage on collision, while the charged path plays hit
 * effects and then applies ChargeRate-scaled damage through two chained coroutines. _pulling,
 * _dealingDamage and _shootingBullets keep DontFinishSlingSkill true until the completion
 * callbacks clear them.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class SlingSkill_FireAndThunderV1 : SlingSkillBase {
    /// <summary>
    /// Prefixing the key with the instance ID makes the effect keys registered in PrepareAssets and
    /// unloaded in OnDestroy specific to this component, so another instance of the skill cannot
    /// unload them.
    /// </summary>
    protected virtual string CLOUD_PATH {
        get { return GetInstanceID() + "Effects/Skill/FireAndThunder/L_Skill_Cloud"; }
    }
    protected virtual string CHARGE_AURA_EFFECT {
        get { return GetInstanceID() + "Effects/Skill/FireAndThunder/L_Skill_Charge"; }
    }
    protected virtual string SHORT_HIT_EFFECT_PATH {
        get { return GetInstanceID() + "Effects/Skill/FireAndThunder/Ls_Skill_Hit0"; }
    }
    protected virtual string CHARGE_HIT_EFFECT_PATH {
        get { return GetInstanceID() + "Effects/Skill/FireAndThunder/L_Skill_Hit1"; }
    }
    protected virtual string BULLET_EFFECT_PATH {
        get { return GetInstanceID() + "Effects/Skill/FireAndThunder/bullet_fire"; }
    }

    public override string EFFECT_WORLD_PATH {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
    }

	private bool lastChargedRateEnabled;
	/// <summary>
	/// Multiplier applied to charged damage; 1.0 means uncharged, and ResetChargeRate restores it
	/// after every shot.
	/// </summary>
	private float lastChargedRateInSkillTime = 1.0f;
	
	private LinearCurve _curve;
	private int _shootingBullets;
	//Effect
	private EffectBase chargingAuraEffect;
	private EffectBase cloudEffect;
	/// <summary>
	/// Grows by one entry for each distinct pooled cloud instance and is never cleared, so a reused
	/// instance is recognised and not scaled again.
	/// </summary>
	private HashSet<EffectBase> scaledCloudEffects = new HashSet<EffectBase>();
	
	/// <summary>
	/// Zeroed on the first Pull and then accumulated by Update every frame; GetCurrentChargeRate
	/// uses it once the skill time has run out.
	/// </summary>
	private float skillTime;
	/// <summary>
	/// End of the aiming line, or the point level with the nearest enemy in line; UpdateCloud
	/// places the cloud above it.
	/// </summary>
	private Vector3 coreTargetPosition = Vector3.zero;

	private bool _pulling;
	private bool _pullingStart;
	private bool _dealingDamage;
	/// <summary>
	/// Infinity before any pull makes Time.time minus this value negative infinity, so EmergeSword
	/// stays false and no charge builds.
	/// </summary>
	private float _pullingStartTime = float.PositiveInfinity;
	private bool _is_pull_enabled = true;

	private SlingSkillParameter m_parameter;
 
	/// <summary>
	/// Defaults only; PrepareAssets replaces every value below from the weapon and the parameter
	/// asset.
	/// </summary>
	private float CHARGE_RATE = 2.0f;
	private float CHARGE_SWORD_POS_Y	= 1.0f;
	private float CHARGE_SWORD_POS_Z	= 1.5f;
	private float CHARGE_SWORD_ROT_X	= -90.0f;
	private float DAMAGE_INTERVAL	= 0.03f;
	private float DURATION	= 0.35f;
	private float EMERGE_SWORD_TIME	= 2.0f;

	private float CHARGE_RADIUS  = 3.0f;
	private float SHOT_RADIUS  = 1.0f;
	private float STRONG_CHARGE_TIME  = 10.0f;
	private float SWORD_LIFE_TIME  = 10.0f;

    public override bool IsPullEnable()
    {
        return _is_pull_enabled;
    }

    public override SKILL_LAUNCH_TYPE LaunchType {
        get {
            return SKILL_LAUNCH_TYPE.CHARGE_BONUS;
        }
    }
	public override SKILL_EFFECT_TYPE EffectType {
		get {
			return SKILL_EFFECT_TYPE.DAMAGE;
		}
	}

	protected virtual string parameterKey {
		get { return "param"; }
	}

	protected virtual string cloudEffectKey {
		get { return "cloud"; }
	}

	protected virtual string chargeEffectKey {
		get { return "charge"; }
	}

	protected virtual string bulletEffectKey {
		get { return "bullet"; }
	}

	protected virtual string shortHitEffectKey {
		get { return "hitEffectShort"; }
	}

	protected virtual string longHitEffectKey {
		get { return "hitEffectLong"; }
	}

	public override ICurve Curve {
		get { return _curve; }
	}

    public override	bool ShowEndPoint {
        get { return false; }
    }

	public override bool DontFinishSlingSkill 
	{
		// Stays true while a bullet is in flight, the sling is held, or a damage coroutine is
		// running, so the skill is not finished mid-attack.
		get { return (_shootingBullets > 0 || _pulling || _dealingDamage); }
	}

	public bool EmergeSword
	{
		get
		{
			// For example, with EMERGE_SWORD_TIME 2 and a pull starting at time 10, this becomes
			// true once Time.time passes 12.
			return Time.time - _pullingStartTime > EMERGE_SWORD_TIME;
		}
	}

	private float ChargeRate
	{
		get
		{
				return lastChargedRateInSkillTime;
		}
		
		set
		{
			lastChargedRateInSkillTime = value;
		}
	}
	
	private void ResetChargeRate()
	{
		lastChargedRateInSkillTime = 1.0f;
		lastChargedRateEnabled     = false;
	}

	private void UpdateChargeRate()
	{
		lastChargedRateInSkillTime = GetCurrentChargeRate();
		lastChargedRateEnabled     = true;
	}

    /// <summary>
    /// Grows linearly from 1 toward 1 + CHARGE_RATE over STRONG_CHARGE_TIME seconds of holding;
    /// with CHARGE_RATE 2 and STRONG_CHARGE_TIME 10, a 5-second hold gives 1 + 2 * 0.5 = 2.0, and
    /// the cap is 3.0.
    /// </summary>
    private float GetCurrentChargeRate()
    {
        if (User.State.currentState is SoloSlingSkillState)
        {
            if ((Time.time - _pullingStartTime) < STRONG_CHARGE_TIME && User.Status.SkillTime > 0f)
            {
                return 1.0f + CHARGE_RATE * ((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME);
            }
            else if (User.Status.SkillTime <= 0)
            {
                // Once solo skill time has run out, the elapsed hold is reduced by skillTime minus
                // the time converted from the remaining skill points, and the fraction is clamped
                // to at most 1.
                return 1.0f + CHARGE_RATE * Mathf.Min(1.0f, (Time.time - _pullingStartTime - (skillTime - (User.Status.GetConvertedSkillPointToTime()))) / STRONG_CHARGE_TIME);
            }
            else
            {
                return 1.0f + CHARGE_RATE;
            }
        }
        else if (User.State.currentState is AllSlingSkillState)
        {
            // In the shared skill state the charge keeps growing only while AllSlingSkillManager
            // reports it is in use.
            if ((Time.time - _pullingStartTime) < STRONG_CHARGE_TIME && AllSlingSkillManager.I.IsUsing)
            {
                return 1.0f + CHARGE_RATE * ((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME);
            }
            else
            {
                return 1.0f + CHARGE_RATE;
            }
        }
        else
        {
            // Any other state gets the full charge multiplier.
            return 1.0f + CHARGE_RATE;
        }
    }
	
	private int ChargeAttackPower
	{
		get
		{
			// For example, a ChargeRate of 2.0 and an attack power of 150 give 300.
			return Mathf.RoundToInt(ChargeRate * GetAttackPower());
		}
	}

    public int ChargeAttrAttackPower
    {
        get
        {
            return Mathf.RoundToInt(ChargeRate * GetAttrAttackPower());
        }
    }

    /// <summary>
    /// Builds a new dictionary holding each attribute power multiplied by the current ChargeRate,
    /// with the same keys as the source.
    /// </summary>
    public Dictionary<AttackAttributes, float> ChargeMultipleAttributesAttackPowers()
    {
        Dictionary<AttackAttributes, float> attrPowers = GetMultipleAttributesAttackPowers();
        Dictionary<AttackAttributes, float> chargeDic = new Dictionary<AttackAttributes, float>();
        foreach (KeyValuePair<AttackAttributes, float> pair in attrPowers)
        {
            float attrPower = pair.Value * ChargeRate;
            chargeDic.Add(pair.Key, attrPower);
            Debug.Log("[SlingSkillBase:g]ChargeMultipleAttributesAttackPowers -> " + pair.Key + "  " + pair.Value);
        }
        return chargeDic;
    }

	/// <summary>
	/// Returns CHARGE_RADIUS itself in the charged case, not a ratio, and 1.0 otherwise.
	/// </summary>
	private float GetRadiusRate(bool charge)
	{
		if (charge)
		{
			return CHARGE_RADIUS;
		}
		else
		{
			return 1.0f;
		}
	}
	
	/// <summary>
	/// Returns false before registering anything when the long-hit, cloud, charge or short-hit
	/// prefab is missing; if a registration fails, it calls UnprepareAssets before returning false.
	/// It also returns false if the parameter asset is missing, and only then loads the tuning
	/// values.
	/// </summary>
	public override bool PrepareAssets() {
		GameObject bulletObj	= AssetMap.GetAsset<GameObject>(bulletEffectKey);
		GameObject chargingObj 	= AssetMap.GetAsset<GameObject>(chargeEffectKey);
		GameObject cloudObj		= AssetMap.GetAsset<GameObject>(cloudEffectKey);
		GameObject shortHitObj	= AssetMap.GetAsset<GameObject>(shortHitEffectKey);
		GameObject longHitObj	= AssetMap.GetAsset<GameObject>(longHitEffectKey);
		
		if (longHitObj == null
			|| cloudObj == null
			|| chargingObj == null
			|| shortHitObj == null
			|| bulletEffectKey == null)
		{return false;}

		if (!Singleton<EffectManager>.I.RegisterEffect(bulletObj, BULLET_EFFECT_PATH, 5)) {
			UnprepareAssets();
			return false;
		}

		if (!Singleton<EffectManager>.I.RegisterEffect(chargingObj, CHARGE_AURA_EFFECT, 2)) {
			UnprepareAssets();
			return false;
		}

		if (!Singleton<EffectManager>.I.RegisterEffect(cloudObj, CLOUD_PATH, 3)) {
			UnprepareAssets();
			return false;
		}
		
		if (!Singleton<EffectManager>.I.RegisterEffect(shortHitObj, SHORT_HIT_EFFECT_PATH, 5)) {
			UnprepareAssets();
			return false;
		}

		if (!Singleton<EffectManager>.I.RegisterEffect(longHitObj, CHARGE_HIT_EFFECT_PATH, 5)) {
			UnprepareAssets();
			return false;
		}

		m_parameter = AssetMap.GetAsset <SlingSkillParameter> (parameterKey);

		if(m_parameter == null) {
			return false;
		}
		
		// The charge multiplier comes from the weapon's first skill entry, not from the parameter
		// asset.
		CHARGE_RATE 			= User.WeaponControl.Parameter.Skills[0].rate2;
		DURATION				= m_parameter.GetFloatParam("DURATION");
		EMERGE_SWORD_TIME		= m_parameter.GetFloatParam("EMERGE_SWORD_TIME");
		DAMAGE_INTERVAL			= m_parameter.GetFloatParam("DAMAGE_INTERVAL");
		STRONG_CHARGE_TIME		= m_parameter.GetFloatParam("STRONG_CHARGE_TIME");
		CHARGE_SWORD_POS_Y		= m_parameter.GetFloatParam("CHARGE_SWORD_POS_Y");
		CHARGE_SWORD_POS_Z		= m_parameter.GetFloatParam("CHARGE_SWORD_POS_Z");
		CHARGE_SWORD_ROT_X		= m_parameter.GetFloatParam("CHARGE_SWORD_ROT_X");
		SWORD_LIFE_TIME			= m_parameter.GetFloatParam("SWORD_LIFE_TIME");
		
		CHARGE_RADIUS			= m_parameter.GetFloatParam("CHARGE_RADIUS");
		SHOT_RADIUS				= m_parameter.GetFloatParam("SHOT_RADIUS");

		return true;
	}

	/// <summary>
	/// The first call of the component's life zeroes skillTime; the hold clock restarts only when
	/// no pull is active, so repeated calls during one hold keep the original start time.
	/// </summary>
	public override void Pull() {
		if (!_pullingStart) {
			skillTime = 0;
			_pullingStart = true;
		}
		
		if (!_pulling) {
			_pulling = true;
			_pullingStartTime = Time.time;
		}
	}
	
	private Vector3 GetTargetPos() {
		return this.Curve.Evaluate(1.0f);
	}
	
	private Vector3 GetShootDirection(EffectBase effect,ICurve curve) {
		return -(curve.Evaluate(1.0f) - effect.CacheTrans.position);
	}

    protected virtual void PlaySkillSE(){
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);
    }
	
	/// <summary>
	/// Called every frame from Update once charged; the null check makes the aura and its sound
	/// start once per charge. The aura is parented to the user at the configured offset and tilt.
	/// </summary>
	private void ReadyToCharge() {
		if(chargingAuraEffect != null) {
			return;
		}
		
		chargingAuraEffect = Singleton<EffectManager>.I.CreateEffect(CHARGE_AURA_EFFECT);

		if (chargingAuraEffect == null) {
			return;
		}
        
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_FireThunder_Charge);

		chargingAuraEffect.CacheTrans.parent			= User.CacheTrans;
		chargingAuraEffect.CacheTrans.localPosition		= new Vector3(0.0f, CHARGE_SWORD_POS_Y, CHARGE_SWORD_POS_Z);
		chargingAuraEffect.CacheTrans.localEulerAngles	= new Vector3(CHARGE_SWORD_ROT_X, 0, 0);
	}

	/// <summary>
	/// Creates the cloud on first use and then moves it every frame to 5.5 units high above
	/// coreTargetPosition.
	/// </summary>
	private void UpdateCloud() {
		if(cloudEffect == null) {
			cloudEffect = Singleton<EffectManager>.I.CreateEffect(CLOUD_PATH);

			if(cloudEffect == null) {
				return;
			}
			
			// Scaled once per pooled instance, because startSize is multiplied and would compound on
			// every reuse. Local simulation keeps the particles moving with the cloud.
			if (scaledCloudEffects.Add(cloudEffect)) {
				AdjustParticleScale(cloudEffect, 4.0f);
			}
		}
		
		cloudEffect.CacheTrans.position = coreTargetPosition.YReplacedBy(5.5f);
	}

	/// <summary>
	/// Multiplies each particle system's start size, so a scale of 4 turns 0.5 into 2.0.
	/// </summary>
	private void AdjustParticleScale(EffectBase effect, float scale) {
		ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
		
		if (particles != null &&
			particles.Length > 0) {
			
			foreach(ParticleSystem particle in particles) {
				particle.startSize *= scale;
				particle.simulationSpace = ParticleSystemSimulationSpace.Local;
			}
		}
	}

	/// <summary>
	/// The short effect spawns at hit_pos and is doubled in size; the long effect is raised to
	/// height 1.5 whatever the height of hit_pos.
	/// </summary>
	public virtual void CreateHitGroundEffect(Vector3 hit_pos, bool isShort=true){
		if(isShort){
			EffectBase shortEffect = Singleton<EffectManager>.I.CreateEffect(SHORT_HIT_EFFECT_PATH, hit_pos);
			if (shortEffect == null) {
				return;
			}
            shortEffect.transform.localScale *= 2f;
		} else {
			Singleton<EffectManager>.I.CreateEffect(CHARGE_HIT_EFFECT_PATH, hit_pos.YReplacedBy(1.5f));

		}
	}

	/// <summary>
	/// Pulling is disabled at once; the bullet branch re-enables it straight after launch, while
	/// the charged branch waits for the damage coroutine to finish.
	/// </summary>
	public override void Shoot(ICurve curve, int? randomSeed) {
		_is_pull_enabled = false;
		++_shootingBullets;
		PlaySkillSE();
        EffectBase bulletobj =null;
        //This is normal attack..
        if ( !EmergeSword) {
			bulletobj = Singleton<EffectManager>.I.CreateEffect(BULLET_EFFECT_PATH);
			Transform weaponTransform = User.WeaponControl.Weapon.transform;

			if (bulletobj == null) {
				// If the bullet fails to spawn, the shot count and the pull are released so
				// DontFinishSlingSkill can turn false and the sling can be pulled again.
				--_shootingBullets;
				_pulling = false;
				_is_pull_enabled = true;
				return;
			}
			
			bulletobj.CacheTrans.position = weaponTransform.position;
			bulletobj.CacheTrans.rotation = User.CacheTrans.rotation;
			
			_dealingDamage = true;
			// The completion callback clears the shot count, the damage flag and the charge rate,
			// which lets DontFinishSlingSkill turn false.
			this.ChargelessAttack(curve.Evaluate(1.0f) - bulletobj.transform.position, bulletobj,   (eff) => {
                if (eff != null) {
                    DestroyEffect(eff);
                }

                _shootingBullets = 0;
                _dealingDamage = false;
                ResetChargeRate();
            });

			// The pull is released as soon as the bullet launches; _shootingBullets and
			// _dealingDamage keep the skill alive until the tween ends.
			_pulling = false;
            _is_pull_enabled = true;
            return;
		}
        else {
            // Targets are fixed when the shot is fired and are null when no enemy lies on the
            // line.
            StageObjectBase[] targets = GetChargeShotTargets();
            Action callback = new Action(() =>
            {
                // Damage starts only after ChargeShotAttack has played every hit effect; the inner
                // callback then clears the pull and damage state.
                StartCoroutine(ChargeDamage(targets, () =>
                {
                    _pulling = false;
                    _is_pull_enabled = true;
                    _shootingBullets = 0;
                    _dealingDamage = false;
                    ResetChargeRate();
                }));
            });

            _dealingDamage = true;
            StartCoroutine(ChargeShotAttack(targets, callback));
        }
	}
	
	/// <summary>
	/// Removes the aura now and the cloud a second later, then plays a long and a short hit effect
	/// on each target, DAMAGE_INTERVAL apart; three targets at 0.03 seconds take about 0.09
	/// seconds. With no targets, both effects play at the end of the curve.
	/// </summary>
	private IEnumerator ChargeShotAttack(StageObjectBase[] targets, Action oncomplete)
	{
		DestroyEffectOnChargeShot();
		
		if (targets != null && targets.Length > 0)
		{
			Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_FireThunder_ChargeAttack);
			foreach (StageObjectBase target in targets)
			{
				CreateHitGroundEffect(target.transform.position.YReplacedBy(0.5f),false);
				CreateHitGroundEffect(target.transform.position.YReplacedBy(0),true);
				
		        yield return new WaitForSeconds(DAMAGE_INTERVAL);	
			}
		}
		else
		{
			Vector3 pos = Curve.Evaluate(1.0f);
			
			CreateHitGroundEffect(pos.YReplacedBy(0.5f),false);
			CreateHitGroundEffect(pos.YReplacedBy(0),true);
		}

		if (oncomplete != null)
		{
			oncomplete();
		}
	}

	/// <summary>
	/// Sets up the collision handler that deals uncharged damage, then tweens a value from 0 to 1
	/// over DURATION with easeInBack, placing the bullet on _curve at height 0.75 at each step.
	/// </summary>
	private void ChargelessAttack(Vector3 dir, EffectBase bulletobj, Action<EffectBase> oncomplete) {
		Transform bulletTransform = bulletobj.CacheTrans;
        SlingSkillBullet bullet = bulletobj.gameObject.GetComponent<SlingSkillBullet>();
        
        bullet.OnCollidedEvent = new Action<StageObjectBase>(delegate(StageObjectBase enemy) {

            int attrPower = Mathf.RoundToInt(GetAttackPower());
            Dictionary<AttackAttributes, float> attrDic = GetMultipleAttributesAttackPowers();
            Operation damage = CreateMultipleAttrSkillDamageOperation(enemy, attrPower, attrDic);
            if (enemy != null && enemy.IsDead == false)
            {
                Debug.Log("[FireAndThunder:y]" + enemy.transform.position + "  Collision to enemy..");
                CreateHitGroundEffect(enemy.CacheTrans.position.YReplacedBy(0), true);
                Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_FireThunder_QuickAttack);
                enemy.Operator.ExecuteOperations(damage);
                
            }

            // The bullet is cleared after every collision event, including one with a dead or null
            // enemy.
            bullet.Clear();
        });

		Hashtable param = new Hashtable();
		param["name"]          = "shoot";
		param["from"]          = 0.0f;
		param["to"]            = 1.0f;
		param["time"]          = DURATION;
		param["onupdate"]      = (Action<float>)((t) => {
			// If the bullet ends up below local height zero, the attack completes early and the
			// tween is stopped.
			if(bulletTransform.localPosition.y >= 0) {
				bulletTransform.position = _curve.Evaluate(t).YReplacedBy(0.75f);
			} else {
				if (oncomplete != null) {
					oncomplete(bulletobj);
				}
				iTween.Stop(bulletobj.gameObject);
			}
		});
		param["oncomplete"]    = (Action)(() => {
			if(oncomplete != null) {
                oncomplete(bulletobj);
			}
		});
		param["easetype"]      = iTween.EaseType.easeInBack;

		iTween.ValueTo(bulletobj.gameObject, param);
	}
	
	/// <summary>
	/// While the skill is ready to shoot, the aiming line runs forward 15 * Sling.Power units; a
	/// power of 0.5 gives 7.5. When the 0.3-radius sphere cast finds living enemies, the end point
	/// is pulled back to the nearest one's distance.
	/// </summary>
	private void Update() {
		if (IsReadyToShoot) {
			Vector3 startPoint    = User.CacheTrans.position;
			Vector3 endPoint      = User.CacheTrans.position + User.CacheTrans.forward * 15.0f * User.Sling.Power;
			RaycastHit[] hits = Physics.SphereCastAll(User.CacheTrans.position.YReplacedBy(0), 0.3f,
				User.CacheTrans.forward, float.PositiveInfinity, AIUtil.PLAYER_LAYER_MASK);
			StageObjectBase[] targets   = StageObjectUtils.Enemies(StageObjectUtils.Alive(hits.Select(h => h.collider.gameObject).Components<StageObjectBase>())).ToArray();

			_curve                = new LinearCurve(new Vector3[] {startPoint, endPoint}, -1);

			if (targets.Any())
			{
				StageObjectBase target = targets.OrderByDistanceFrom(User.CacheTrans.position).First();
				float distance = Vector3.Distance(User.CacheTrans.position, target.CacheTrans.position); 
				endPoint               = User.CacheTrans.position + User.CacheTrans.forward * distance;

				_curve.TargetId = targets.First().Id;
				_curve.Points[1] = endPoint;

				coreTargetPosition = endPoint;
			}
			else
			{
				coreTargetPosition = endPoint;
			}

			User.Effect.BladePulling.Begin();

			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		} else {
			// When the skill is not ready to shoot, Cancel runs on every such frame.
			Cancel();
		}

		// The charge visuals appear only while the sling is held past the emerge time and before
		// damage starts.
		if (_pulling && EmergeSword && _dealingDamage == false)
		{
			ReadyToCharge();
			UpdateCloud();
		}

		if ( this._pulling ) {
			
			// Evaluated as (SkillTime > 0 and solo state) or shared skill in use. The gauge gets
			// the unclamped hold fraction, so 5 seconds of 10 gives 0.5.
			if ( User.Status.SkillTime > 0.0f && User.State.currentState is SoloSlingSkillState || AllSlingSkillManager.I.IsUsing)
			{
				UpdateChargeGauge( ( Time.time - _pullingStartTime ) / STRONG_CHARGE_TIME);
				
				UpdateChargeRate();
			}
		}
		else
		{
			UpdateChargeGauge(0.0f);
		}
		
		// Keeps counting after the first Pull, whether or not the sling is still held.
		if (_pullingStart)
		{
			skillTime += Time.deltaTime;
		}
	}
	
	private IEnumerator DealDamage(StageObjectBase[] targets) {
		yield return null;
	}

	/// <summary>
	/// Reads ChargeRate again for each target, builds the damage, applies it only to a living
	/// target, and waits DAMAGE_INTERVAL before the next one. With null targets it completes
	/// immediately.
	/// </summary>
	private IEnumerator ChargeDamage(StageObjectBase[] targets, Action oncomplete=null) {
		if (targets != null) {
			foreach (StageObjectBase target in targets) {  
				int attackPower = ChargeAttackPower;
                Dictionary<AttackAttributes, float> atttibutePowerDic = ChargeMultipleAttributesAttackPowers();
                Operation damage = CreateMultipleAttrSkillDamageOperation(target, attackPower, atttibutePowerDic);

				if (target != null && target.IsDead == false) {
					target.Operator.ExecuteOperations(damage);
				}
				
				yield return new WaitForSeconds(DAMAGE_INTERVAL);
			}
		}
		
		if (oncomplete != null) {
			oncomplete();
		}
	}

	/// <summary>
	/// Destroys the effect after a delay of time seconds, using a delayed call scheduled on User.
	/// </summary>
	private void DestroyEffect(EffectBase effect, float time=0) {
		UnityUtils.InvokeAfterSeconds(User, time, delegate {
			Singleton<EffectManager>.I.DestroyEffect(effect);
		});
	}
	
	/// <summary>
	/// The aura goes at once and the cloud a second later, scheduled on this component; the cloud
	/// field is cleared only when that delayed call runs.
	/// </summary>
	private void DestroyEffectOnChargeShot() {
		if (chargingAuraEffect != null) {
			Singleton<EffectManager>.I.DestroyEffect(chargingAuraEffect);
			chargingAuraEffect = null;
		}
		
		UnityUtils.InvokeAfterSeconds(this, 1.0f, () => {
			if (cloudEffect != null) {
				Singleton<EffectManager>.I.DestroyEffect(cloudEffect);
				cloudEffect = null;
			}
		});
	}
	
	/// <summary>
	/// Destroys both charge effects immediately and clears their fields so the next charge creates
	/// new ones.
	/// </summary>
	private void DestroyChargeEffect() {
		if (chargingAuraEffect != null) {
			Singleton<EffectManager>.I.DestroyEffect(chargingAuraEffect);
			chargingAuraEffect = null;
		}

		if (cloudEffect != null) {
			Singleton<EffectManager>.I.DestroyEffect(cloudEffect);
			cloudEffect = null;
		}
	}
	
	/// <summary>
	/// Returns the living enemies hit by a SHOT_RADIUS sphere cast from ground level straight
	/// ahead.
	/// </summary>
	private StageObjectBase[] GetTargets() {
		float radius = GetRadiusRate(this.EmergeSword && this._pulling);
		
		RaycastHit[] hits = Physics.SphereCastAll(User.CacheTrans.position.YReplacedBy(0), SHOT_RADIUS,
			User.CacheTrans.forward, float.PositiveInfinity, AIUtil.PLAYER_LAYER_MASK);
		
		StageObjectBase[] targets = StageObjectUtils.Enemies(StageObjectUtils.Alive(
				hits.Select(h => h.collider.gameObject).Components<StageObjectBase>())).ToArray();
		
		return targets;
	}

	/// <summary>
	/// Uses the nearest living enemy on the firing line as the centre of a ground-level sphere of
	/// CHARGE_RADIUS, and returns every living enemy inside it, including ones off the line.
	/// Returns null when the line hits nothing.
	/// </summary>
	private StageObjectBase[] GetChargeShotTargets()
	{
		RaycastHit[] hits = Physics.SphereCastAll(User.CacheTrans.position.YReplacedBy(0), SHOT_RADIUS,
			User.CacheTrans.forward, float.PositiveInfinity, AIUtil.PLAYER_LAYER_MASK);
		
		StageObjectBase[] targets = StageObjectUtils.Enemies(StageObjectUtils.Alive(
			hits.Select(h => h.collider.gameObject).Components<StageObjectBase>())).ToArray();
		
		if (targets.Any())
		{
			StageObjectBase target = targets.OrderByDistanceFrom(User.CacheTrans.position).First();
			float distance = Vector3.Distance(User.CacheTrans.position, target.CacheTrans.position); 
			
			Vector3 endPoint      = User.CacheTrans.position + User.CacheTrans.forward * distance;
			
			Sphere sphere = new Sphere(target.transform.position.YReplacedBy(0), CHARGE_RADIUS);
			
			StageObjectBase[] chargedTargets   = StageObjectUtils.Enemies(StageObjectUtils.Alive(StageObjectUtils.StageObjectsIntersectsWith(sphere).Where(obj => JudgeTarget(obj)))).ToArray();
			return chargedTargets;
		}
		
		return null;
	}

	private bool JudgeTarget(StageObjectBase character) {		
		if(character.IsEnemy && !character.IsDead) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Charge state and effects are cleared only for a charged hold that has not started dealing
	/// damage; the blade-pulling effect always ends before the base cancel.
	/// </summary>
	public override void Cancel() {
		if (EmergeSword && _pulling && !_dealingDamage)
		{
			DestroyChargeEffect();
			
			_pulling			= false;
			_dealingDamage		= false;
			
			_shootingBullets = 0;
		}
		
		User.Effect.BladePulling.End();
		base.Cancel();
	}
	
	/// <summary>
	/// Destroys whichever charge effects still exist before the base finish runs.
	/// </summary>
	public override void Finish() {
		if (chargingAuraEffect != null) {
			Singleton<EffectManager>.I.DestroyEffect(chargingAuraEffect);
		}

		if (cloudEffect != null) {
			Singleton<EffectManager>.I.DestroyEffect(cloudEffect);
		}

		base.Finish();
	}

    /// <summary>
    /// Unloads the five keys registered in PrepareAssets, but only while an EffectManager instance
    /// still exists.
    /// </summary>
    void OnDestroy()
    {
		if (Singleton<EffectManager>.I != null) {
			Singleton<EffectManager>.I.UnloadEffect(CHARGE_AURA_EFFECT);
			Singleton<EffectManager>.I.UnloadEffect(BULLET_EFFECT_PATH);
			Singleton<EffectManager>.I.UnloadEffect(CLOUD_PATH);
			Singleton<EffectManager>.I.UnloadEffect(SHORT_HIT_EFFECT_PATH);
			Singleton<EffectManager>.I.UnloadEffect(CHARGE_HIT_EFFECT_PATH);			
		}
    }
}
