/*
 * A sling skill whose release makes one of two attacks, chosen by how long the pull was held. Pull
 * records when the hold began, and Update rebuilds a straight aiming curve every frame. Once the
 * hold passes EMERGE_SWORD_TIME, Update also shows a charge aura and a cloud and keeps storing a
 * growing charge multiplier. On Shoot, a short hold sends one bolt along the curve that damages
 * the first enemy it touches at base power. A charged hold instead runs the ChargeShotAttack
 * coroutine and then ChargeDamage, hitting every enemy found by a sphere cast, one every
 * DAMAGE_INTERVAL, with power scaled by the multiplier. The flags _pulling, _dealingDamage and
 * _shootingBullets are shared by these paths and keep DontFinishSlingSkill true until an attack's
 * completion callback clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlingSkill_FireAndThunder : SlingSkillBase
{
    /// <summary>
    /// Each effect key is prefixed with this component's instance ID, so each skill instance
    /// registers, creates and unloads its own pools in EffectManager under the same strings.
    /// </summary>
    protected virtual string CLOUD_PATH { get{ return GetInstanceID() +"Effects/Skill/FireAndThunder/v2/N_Skill_Cloud"; } }
    protected virtual string CHARGE_AURA_EFFECT { get{ return GetInstanceID() + "Effects/Skill/FireAndThunder/v2/N_Skill_make";} }
    protected virtual string SHORT_HIT_EFFECT_PATH { get { return GetInstanceID() + "Effects/Skill/FireAndThunder/v2/N_Skill_HIT_s"; } }
    protected virtual string CHARGE_HIT_EFFECT_PATH { get { return GetInstanceID() + "Effects/Skill/FireAndThunder/v2/N_Skill_HIT"; } }
    protected virtual string BULLET_EFFECT_PATH { get { return GetInstanceID() + "Effects/Skill/FireAndThunder/v2/N_Skill_makeone"; } }
    protected virtual string WAVE_EFFECT_PATH { get { return GetInstanceID() + "Effects/Skill/FireAndThunder/v2/N_Skill_make_wave"; } }

    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }

    private bool lastChargedRateEnabled = false;
    private LinearCurve _curve;
    private int _shootingBullets;
    private EffectBase chargingAuraEffect;
    private EffectBase cloudEffect;
    /// <summary>
    /// Seconds accumulated by Update since the first Pull set _pullingStart; used by
    /// GetCurrentChargeRate once the user's skill time has run out.
    /// </summary>
    private float skillTime = 0f;
    private Vector3 coreTargetPosition = Vector3.zero;
    private bool _pulling;    // ボタン押してる
    private bool _pullingStart;
    
    /// <summary>
    /// Starts at positive infinity so that Time.time minus it is negative infinity, which keeps
    /// EmergeSword false before any pull.
    /// </summary>
    private float _pullingStartTime = float.PositiveInfinity;
    private bool _is_pull_enabled = true;
    private bool _dealingDamage;
    /// <summary>
    /// Damage multiplier applied to charged attacks; 1.0 means no bonus.
    /// </summary>
    private float lastChargedRateInSkillTime = 1.0f;

    private SlingSkillParameter m_parameter;
    /// <summary>
    /// Records which pooled cloud instances have already had their particles scaled, because
    /// scaling multiplies startSize and would compound each time a reused instance is created
    /// again.
    /// </summary>
    private HashSet<EffectBase> scaledCloudEffects = new HashSet<EffectBase>();

    public override bool IsPullEnable() { return _is_pull_enabled; }

    public override SKILL_LAUNCH_TYPE LaunchType{ get { return SKILL_LAUNCH_TYPE.CHARGE_BONUS; } }
    public override SKILL_EFFECT_TYPE EffectType{ get { return SKILL_EFFECT_TYPE.DAMAGE; } }

    /// <summary>
    /// Default tuning values; PrepareAssets overwrites all of these from the weapon and the
    /// parameter asset.
    /// </summary>
    float CHARGE_RATE = 2.0f;
    float CHARGE_SWORD_POS_Y = 1.0f;
    float CHARGE_SWORD_POS_Z = 1.5f;
    float CHARGE_SWORD_ROT_X = -90.0f;
    float DAMAGE_INTERVAL = 0.03f;
    float DURATION = 0.9f;
    float EMERGE_SWORD_TIME = 2.0f;
    float CHARGE_RADIUS = 3.0f;
    float SHOT_RADIUS = 1.0f;
    float STRONG_CHARGE_TIME = 10.0f;

    float SWORD_LIFE_TIME = 10.0f;

    protected virtual string parameterKey{ get{return "param_v2";} }
    protected virtual string cloudEffectKey{ get{return "cloud_v2";} }
    protected virtual string chargeEffectKey{ get{return "charge_v2";} }
    protected virtual string bulletEffectKey{ get{return "bullet_v2";} }
    protected virtual string shortHitEffectKey{ get{return "hitshort_v2";} }
    protected virtual string longHitEffectKey{ get{return "hitcharge_v2";} }
    protected virtual string waveEffectKey{ get{return "wave_v2";} }

	public override ICurve Curve { get { return _curve; } }
	public override bool ShowEndPoint{ get { return false; } }
    /// <summary>
    /// While a bolt is in flight, the pull is held, or damage is still being dealt, this keeps the
    /// skill from finishing.
    /// </summary>
    public override bool DontFinishSlingSkill { get { return _shootingBullets > 0 ||  _pulling || _dealingDamage; } }
    /// <summary>
    /// True once the current hold lasts longer than EMERGE_SWORD_TIME. For example, with 2.0 and a
    /// pull starting at t=5, it becomes true after t=7.
    /// </summary>
    public bool EmergeSword { get { return Time.time - _pullingStartTime > EMERGE_SWORD_TIME; } }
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

    /// <summary>
    /// Called when each attack ends, so the next attack starts from the unscaled multiplier.
    /// </summary>
    void ResetChargeRate()
    {
        lastChargedRateInSkillTime = 1.0f;
        lastChargedRateEnabled = false;
    }

    void UpdateChargeRate()
    {
        lastChargedRateInSkillTime = GetCurrentChargeRate();
        lastChargedRateEnabled = true;
    }

    /// <summary>
    /// The multiplier grows linearly from 1 to 1+CHARGE_RATE over STRONG_CHARGE_TIME seconds of
    /// hold. With CHARGE_RATE 2 and STRONG_CHARGE_TIME 10, a 5 s hold gives 1+2×0.5 = 2.0, and 10 s
    /// or more gives 3.0. In any state other than the two skill states it returns the full value.
    /// </summary>
    float GetCurrentChargeRate()
    {
        if (User.State.currentState is SoloSlingSkillState)
        {
            if (Time.time - _pullingStartTime < STRONG_CHARGE_TIME && User.Status.SkillTime > 0.0f)
            {
                return 1.0f + CHARGE_RATE * ((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME);
            }
            else if (User.Status.SkillTime <= 0.0f)
            {
                // When solo skill time is used up, the held time is reduced by skillTime minus the
                // converted skill-point time, and the ratio is capped at 1 by Mathf.Min.
                return 1.0f + CHARGE_RATE * Mathf.Min(1.0f, (Time.time - _pullingStartTime - (skillTime -User.Status.GetConvertedSkillPointToTime())) / STRONG_CHARGE_TIME);
            }

            return 1.0f + CHARGE_RATE;
        }
        else if (User.State.currentState is AllSlingSkillState)
        {
            if (Time.time - _pullingStartTime < STRONG_CHARGE_TIME && AllSlingSkillManager.I.IsUsing)
            {
                return 1.0f + CHARGE_RATE * ((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME);
            }
            return 1.0f + CHARGE_RATE;
        }

        return 1.0f + CHARGE_RATE;
    }

    /// <summary>
    /// Rounded product of the stored multiplier and base power, e.g. 2.0 × 150 = 300.
    /// </summary>
    private int ChargeAttackPower { get { return Mathf.RoundToInt( ChargeRate * GetAttackPower() ); } }
    public int ChargeAttrAttackPower { get { return Mathf.RoundToInt( ChargeRate * GetAttrAttackPower() ); } }
     
    /// <summary>
    /// Builds a new dictionary with each attribute power multiplied by the stored charge rate. The
    /// dictionary returned by GetMultipleAttributesAttackPowers is left as it is.
    /// </summary>
    public Dictionary<AttackAttributes, float> ChargeMultipleAttributesAttackPowers()
    {
        var attrPowers = GetMultipleAttributesAttackPowers();

        var newAttResults = new Dictionary<AttackAttributes, float>();
        foreach(var pair in attrPowers)
        {
            var newvalue = pair.Value * ChargeRate;
            newAttResults.Add(pair.Key, newvalue);
            Debug.Log("[SlingSkillBase:g]ChargeMultipleAttributesAttackPowers -> " + pair.Key +"  "+ pair.Value);
        }
        return newAttResults;
    }

    /// <summary>
    /// Charged attacks use CHARGE_RADIUS as the radius factor; uncharged ones use 1.
    /// </summary>
    float GetRadiusRate(bool charge)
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
    /// Loads the effect prefabs and registers each one under its instance-prefixed key, with pool
    /// sizes 5, 2, 3, 5, 1 and 5. If any registration fails, UnprepareAssets runs and the method
    /// returns false. The tuning values are read only after all effects are registered.
    /// </summary>
    public override bool PrepareAssets()
    {
        var effectbullet = AssetMap.GetAsset<GameObject>(bulletEffectKey);
        var effectcharge = AssetMap.GetAsset<GameObject>(chargeEffectKey);
        var effectCloud = AssetMap.GetAsset<GameObject>(cloudEffectKey);
        var effecthitshort = AssetMap.GetAsset<GameObject>(shortHitEffectKey);
        var effecthitlong = AssetMap.GetAsset<GameObject>(longHitEffectKey);
        var effectwave = AssetMap.GetAsset<GameObject>(waveEffectKey);

        if(effecthitlong == null || effectCloud == null || effectcharge == null || effecthitshort == null|| bulletEffectKey == null) {
            return false;
        }

        if(!EffectManager.I.RegisterEffect(effectbullet, BULLET_EFFECT_PATH, 5)) {
            UnprepareAssets();
            return false;
        }

        if(!EffectManager.I.RegisterEffect(effectcharge, CHARGE_AURA_EFFECT, 2)) {
            UnprepareAssets();
            return false;
        }
        if(!EffectManager.I.RegisterEffect(effectCloud, CLOUD_PATH, 3)) {
            UnprepareAssets();
            return false;
        }
        if(!EffectManager.I.RegisterEffect(effecthitshort, SHORT_HIT_EFFECT_PATH, 5)) {
            UnprepareAssets();
            return false;
        }
        if(!EffectManager.I.RegisterEffect(effecthitlong, CHARGE_HIT_EFFECT_PATH, 1)) {
            UnprepareAssets();
            return false;
        }
        if(!EffectManager.I.RegisterEffect(effectwave, WAVE_EFFECT_PATH, 5)) {
            UnprepareAssets();
            return false;
        }

        m_parameter = AssetMap.GetAsset<SlingSkillParameter>(parameterKey);
        if (m_parameter == null) {
            return false;
        }

        // The charge bonus comes from the first skill entry of the user's weapon, not from the
        // parameter asset.
        CHARGE_RATE = User.WeaponControl.Parameter.Skills[0].rate2;
        // Each of these names must exist in the parameter asset; the values replace the field
        // defaults.
        DURATION = m_parameter.GetFloatParam("DURATION");
        EMERGE_SWORD_TIME = m_parameter.GetFloatParam("EMERGE_SWORD_TIME");
        DAMAGE_INTERVAL = m_parameter.GetFloatParam("DAMAGE_INTERVAL");
        STRONG_CHARGE_TIME = m_parameter.GetFloatParam("STRONG_CHARGE_TIME");
        CHARGE_SWORD_POS_Y = m_parameter.GetFloatParam("CHARGE_SWORD_POS_Y");
        CHARGE_SWORD_POS_Z = m_parameter.GetFloatParam("CHARGE_SWORD_POS_Z");
        CHARGE_SWORD_ROT_X = m_parameter.GetFloatParam("CHARGE_SWORD_ROT_X");
        SWORD_LIFE_TIME = m_parameter.GetFloatParam("SWORD_LIFE_TIME");
        CHARGE_RADIUS = m_parameter.GetFloatParam("CHARGE_RADIUS");
        SHOT_RADIUS = m_parameter.GetFloatParam("SHOT_RADIUS");

        return true;
    }


    /// <summary>
    /// Repeated Pull calls during one hold are harmless. _pulling guards the start time, so it is
    /// not moved forward, and _pullingStart makes skillTime reset only while that flag is still
    /// false.
    /// </summary>
    public override void Pull()
    {
        if(!_pullingStart) {
            skillTime = 0.0f;
            _pullingStart = true;
        }
        
        if(!_pulling)
        {
            _pulling = true;
            _pullingStartTime = Time.time;
        }
    }

    Vector3 GetTargetPos()
    {
       return Curve.Evaluate(1);
    }

    /// <summary>
    /// Equals the effect position minus the curve's end point, so it points from the target back
    /// toward the effect.
    /// </summary>
    Vector3 GetShootDirection(EffectBase effect, ICurve curve)
    {
        return -(curve.Evaluate(1) - effect.CacheTrans.position);
    }

    protected virtual void PlaySkillSE()
    {
        Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackCut);
    }

    /// <summary>
    /// Runs every frame of a charged hold. The null check keeps the aura and the charge sound to a
    /// single instance, and parenting the aura to the user makes it follow without per-frame
    /// updates.
    /// </summary>
    void ReadyToCharge()
    {
        if(chargingAuraEffect != null ) return ;   // エフェクトが既に出ていたら帰る

        chargingAuraEffect = EffectManager.I.CreateEffect(CHARGE_AURA_EFFECT);
        if(chargingAuraEffect == null) return;
        Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_FireThunder_Charge);
        chargingAuraEffect.CacheTrans.parent = User.CacheTrans;
        chargingAuraEffect.CacheTrans.localPosition = new Vector3(0, CHARGE_SWORD_POS_Y, CHARGE_SWORD_POS_Z);
        chargingAuraEffect.CacheTrans.localEulerAngles = new Vector3(CHARGE_SWORD_ROT_X, 0, 0);
    }

    void UpdateCloud()
    {
        if(cloudEffect == null)
        {
            cloudEffect = EffectManager.I.CreateEffect(CLOUD_PATH);
            if(cloudEffect == null) return;
            // The cloud is scaled once per pooled instance. Later frames just move it to follow the
            // user.
            if(scaledCloudEffects.Add(cloudEffect)) AdjustParticleScale(cloudEffect, 2.5f);
        }

        cloudEffect.CacheTrans.position = User.CacheTrans.position;
    }

    /// <summary>
    /// Multiplies each child particle system's start size and switches it to local simulation space
    /// so the particles move with the effect's transform.
    /// </summary>
    void AdjustParticleScale(EffectBase effect, float scale)
    {
        var allParticles = effect.GetComponentsInChildren<ParticleSystem>();

        if(allParticles != null && allParticles.Length > 0)
        {
            foreach(ParticleSystem particle in allParticles) 
            {
              particle.startSize *= scale;
              particle.simulationSpace = ParticleSystemSimulationSpace.Local;
            }
        }
    }

    /// <summary>
    /// Short hits spawn the single-hit effect; charged hits spawn the wave effect instead.
    /// </summary>
    public virtual void CreateHitGroundEffect(Vector3 hit_pos, bool isShort = true)
    {
        if (isShort)
        {
            //Create Single Hit
            var ef_short = EffectManager.I.CreateEffect(SHORT_HIT_EFFECT_PATH, hit_pos);
            if (ef_short == null) return;
        }
        else
        {
            var wave_ef = EffectManager.I.CreateEffect(WAVE_EFFECT_PATH, hit_pos);
            if (wave_ef == null) return ;
        }
    }

    /// <summary>
    /// Spawns the large hit effect at the user's feet (y = 0) and slides it from the curve start to
    /// its end over one second. easeOutBack makes it overshoot the end slightly before settling.
    /// </summary>
    void CreateWaveEffect()
    {
        var effect = EffectManager.I.CreateEffect(CHARGE_HIT_EFFECT_PATH, User.CacheTrans.position.YReplacedBy(0));
        if(effect == null) return;

        var startPos = _curve.Evaluate(0);
        var destPos = _curve.Evaluate(1);

        var targetTable = new Hashtable();
        targetTable ["name"] = "shoot";
        targetTable ["from"] = 0f;
        targetTable ["to"] = 1.0f;
        targetTable ["time"] = 1.0f;
        targetTable ["onupdate"] = (Action<float>)(t =>
        {
            effect.transform.position = Vector3.Lerp(startPos, destPos, t);
        });
        targetTable ["oncomplete"] = (Action)(() =>
        {
        });
        targetTable ["easetype"] = iTween.EaseType.easeOutBack;

        iTween.ValueTo(effect.gameObject, targetTable);
    }

    /// <summary>
    /// Release locks further pulls and counts a bolt, then picks the attack type from EmergeSword,
    /// which is still based on the hold that just ended.
    /// </summary>
    public override void Shoot(ICurve curve, int? randomSeed)
    {
        _is_pull_enabled = false;
        _shootingBullets ++;

        PlaySkillSE();

        // Quick shot: a single bolt starts at the weapon's position and faces the user's
        // direction.
        if( !EmergeSword ) {
          // チャージしてない時
          var bulletobj = EffectManager.I.CreateEffect (BULLET_EFFECT_PATH);
          var bullatrans = User.WeaponControl.Weapon.transform;

         // If no bolt could be created, the attack ends at once and pulling is restored.
         if(bulletobj == null) {
             _shootingBullets = 0;
             _pulling = false;
             _is_pull_enabled = true;
             ResetChargeRate();
             return ;
         }

          bulletobj.CacheTrans.position = bullatrans.position;
          bulletobj.CacheTrans.rotation = User.CacheTrans.rotation;
          // The bolt's completion callback destroys it, clears the counters and resets the
          // multiplier, which lets the skill finish.
          _dealingDamage = true;

          ChargelessAttack((curve.Evaluate(1) - (bulletobj.transform.position)).normalized, bulletobj, eff =>{
              if(eff != null)
              {
                  DestroyEffect(eff);
              }
              _shootingBullets = 0;
              _dealingDamage = false;

              ResetChargeRate();
          });

          // Pulling is re-enabled straight away while the bolt flies; only _dealingDamage keeps
          // the skill open.
          _pulling = false;
          _is_pull_enabled = true;
          return;
        }

        // Targets are sorted nearest first, so hit effects and damage spread outward from the
        // user.
        var targets = GetTargets();
        if (targets != null) {
            targets = targets.OrderByDistanceFrom(User.CacheTrans.position).ToArray();
        }

        // Visuals run first; only when ChargeShotAttack ends does ChargeDamage start, and only its
        // callback clears the pull and damage flags.
        Action onComplete = () =>
        {
            StartCoroutine(ChargeDamage(targets, () =>
            {
                _pulling = false;
                _is_pull_enabled = true;
                _shootingBullets = 0;
                _dealingDamage = false;

                ResetChargeRate();
            }));
        };

        _dealingDamage = true;

        StartCoroutine(ChargeShotAttack(targets,onComplete));
    }

    /// <summary>
    /// Removes the aura at once and the cloud one second later, starts the travelling wave, then
    /// places one ground hit per target spaced by DAMAGE_INTERVAL. For example, 4 targets at 0.03 s
    /// take about 0.12 s before damage begins.
    /// </summary>
    IEnumerator ChargeShotAttack(StageObjectBase[] targets, Action oncomplete)
    {
        DestroyEffectOnChargeShot();

        CreateWaveEffect();

        if(targets != null && targets.Length > 0)
        {
            Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_FireThunder_ChargeAttack);

            foreach(var target in targets) 
            {
                CreateHitGroundEffect( target.transform.position.YReplacedBy(1.5f), false);
        
                yield return new WaitForSeconds(DAMAGE_INTERVAL);
            }
        }
        else
        {
            var pos = Curve.Evaluate(1);
        }

        if(oncomplete != null)
        {
            oncomplete();
        }
    }

    /// <summary>
    /// The bolt's collision handler uses base power, not the charged power, and clears the bolt
    /// after any collision, even when the enemy is null or dead.
    /// </summary>
    void ChargelessAttack(Vector3 dir, EffectBase bulletobj, Action<EffectBase> oncomplete)
    {
        
        var bulletTransform = bulletobj.CacheTrans;
        var bullet = bulletobj.gameObject.GetComponent<SlingSkillBullet>();

        bullet.OnCollidedEvent = (enemy) => {

            // 属性付与入れる

            int attackPower = Mathf.RoundToInt( GetAttackPower());
            var atttibutePowerDic = GetMultipleAttributesAttackPowers();
            
            var operation = CreateMultipleAttrSkillDamageOperation(enemy, attackPower, atttibutePowerDic);

            if(enemy != null && !enemy.IsDead)
            {
                Debug.Log("[FireAndThunder:y]"+ enemy.transform.position + "  Collision to enemy..");

                CreateHitGroundEffect(enemy.CacheTrans.position.YReplacedBy(1.5f), true);

                Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_FireThunder_QuickAttack);

                enemy.Operator.ExecuteOperations(operation);
            }
            bullet.Clear();
        };

        // The path is flattened to a fixed height of 0.75 at both ends.
        var startPos = _curve.Evaluate(0).YReplacedBy(0.75f);
        var destPos  = _curve.Evaluate(1).YReplacedBy(0.75f);

        var targetTable = new Hashtable();

        targetTable ["name"] = "shoot";
        targetTable ["from"] = 0f;
        targetTable ["to"] = 1f;
        targetTable ["time"] = DURATION;

        targetTable ["onupdate"] = (Action<float>)(t =>
        {
            // While the bolt's local height stays non-negative it follows the eased path; once it
            // drops below zero the completion callback runs and the tween is stopped.
            if (bulletTransform.localPosition.y >= 0.0f)
            {
                bulletTransform.position = Vector3.Lerp(startPos, destPos, t);
            }
            else
            {
                if(oncomplete != null)
                {
                    oncomplete(bulletobj);
                 }

                iTween.Stop(bulletobj.gameObject);
            }

        });
        targetTable ["oncomplete"] = (Action)(() =>
        {
            if(oncomplete != null)
            {
                oncomplete(bulletobj);
            }
        });
        targetTable ["easetype"] = iTween.EaseType.easeOutBack;

        iTween.ValueTo(bulletobj.gameObject, targetTable);
    }

    /// <summary>
    /// Every frame in which the skill is ready to shoot, the aim becomes a straight line along the
    /// user's forward direction, 22 × sling power long; a power of 0.5 gives 11 units. Cancel runs
    /// on every frame in which it is not ready.
    /// </summary>
    void Update()
    {
        if(IsReadyToShoot) {
            var curveFromPos = User.CacheTrans.position;
            var curveToPos = User.CacheTrans.position + User.CacheTrans.forward * 22 * User.Sling.Power;
            _curve = new LinearCurve(new Vector3[] {curveFromPos, curveToPos});
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }else{
            Cancel();
        }

        // The aura and cloud appear only during a charged hold, before any damage starts.
        if (_pulling && EmergeSword && !_dealingDamage) {
          ReadyToCharge();
          UpdateCloud();
        } 

        if(_pulling) {
            // The gauge shows held time over STRONG_CHARGE_TIME, e.g. 5/10 = 0.5. The stored
            // multiplier is refreshed only while solo skill time remains or the all-skill mode is
            // active, so otherwise it keeps its last value.
            if ((User.Status.SkillTime > 0.0f && User.State.currentState is SoloSlingSkillState) || AllSlingSkillManager.I.IsUsing)
            {
                UpdateChargeGauge((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME);
                UpdateChargeRate();
            }
        } else {
            UpdateChargeGauge(0.0f);
        }

        // skillTime keeps growing from the first pull onward, including frames that are not part
        // of a hold.
        if(_pullingStart) {
            skillTime = skillTime + Time.deltaTime;
        }
    }

    IEnumerator DealDamage(StageObjectBase[] targets)
    {
        yield return null;
    }

    /// <summary>
    /// Damages each target in order, waiting DAMAGE_INTERVAL between hits, and runs oncomplete even
    /// when targets is null.
    /// </summary>
    IEnumerator ChargeDamage(StageObjectBase[] targets, Action oncomplete = null)
    {
        if(targets != null)
        {
            foreach(var target in targets) {
                // _pulling stays true until this coroutine's callback, so Update may still raise
                // ChargeRate between hits; each target reads the value current at its turn.
                int attackPower = ChargeAttackPower;
                var atttibutePowerDic = ChargeMultipleAttributesAttackPowers();

                // 複合属性付きの方に改修(FireもWaterなしにして流用するのでこっちの方にダメージ判定を入れる )
                var damage = CreateMultipleAttrSkillDamageOperation(target, attackPower, atttibutePowerDic);

                // The damage operation is built first, but it is applied only to a target that
                // still exists and is alive.
                if(target != null && !target.IsDead) {
                    target.Operator.ExecuteOperations(damage);
                }
                yield return new WaitForSeconds(DAMAGE_INTERVAL);
            }
        }

        if(oncomplete != null)
        {
            oncomplete();
        }
    }

    /// <summary>
    /// The removal is scheduled on the user after the given delay; with the default 0 it waits for
    /// no extra time.
    /// </summary>
    void DestroyEffect(EffectBase effect, float time = 0.0f)
    {
        User.InvokeAfterSeconds(time, ()=>{
            EffectManager.I.DestroyEffect(effect);
        });
    }

    /// <summary>
    /// The aura is removed now; the cloud lingers for one second so it stays visible while the
    /// charged wave plays.
    /// </summary>
    void DestroyEffectOnChargeShot()
    {

        if (chargingAuraEffect != null)
        {
            EffectManager.I.DestroyEffect(chargingAuraEffect);
            chargingAuraEffect = null;
        }

        UnityUtils.InvokeAfterSeconds(this, 1.0f, () =>
        {
            if (cloudEffect != null)
            {
                EffectManager.I.DestroyEffect(cloudEffect);
                cloudEffect = null;
            }
        });
    }

    /// <summary>
    /// Removes both charge visuals immediately and clears the references so ReadyToCharge and
    /// UpdateCloud can create new ones.
    /// </summary>
    void DestroyChargeEffect()
    {
        if(chargingAuraEffect != null)
        {
            EffectManager.I.DestroyEffect(chargingAuraEffect);
            chargingAuraEffect = null;
        }

        if (cloudEffect != null)
        {
            EffectManager.I.DestroyEffect(cloudEffect);
            cloudEffect = null;
        }
    }

    /// <summary>
    /// Sweeps a sphere of radius User.Radius × SHOT_RADIUS forward from the user's ground position
    /// without a distance limit, then keeps only live enemy stage objects.
    /// </summary>
    StageObjectBase[] GetTargets()
    {
        var radiusRate = GetRadiusRate(EmergeSword && _pulling);

        return Physics.SphereCastAll(User.CacheTrans.position.YReplacedBy(0), User.Radius * SHOT_RADIUS, User.CacheTrans.forward, Mathf.Infinity, AIUtil.PLAYER_LAYER_MASK)
            .Select(h => h.collider.gameObject).Components<StageObjectBase>().Alive().Enemies().ToArray();
    }

    bool JudgeTarget(StageObjectBase character)
    {
        return character.IsEnemy && !character.IsDead;
    }

    /// <summary>
    /// Charge state is torn down only during a charged hold that has not started dealing damage.
    /// The blade-pulling effect is ended and the base cancel runs in every case.
    /// </summary>
    public override void Cancel()
    {
        if(EmergeSword && _pulling && !_dealingDamage)
        {
            DestroyChargeEffect();

            _pulling = false;
            _dealingDamage = false;
            _shootingBullets = 0;
        }

        User.Effect.BladePulling.End();
        base.Cancel();
    }

    /// <summary>
    /// Removes any aura or cloud still present before the base class finishes the skill.
    /// </summary>
    public override void Finish()
    {
        if(chargingAuraEffect != null)
        {
            EffectManager.I.DestroyEffect(chargingAuraEffect);
        }

        if (cloudEffect != null)
        {
            EffectManager.I.DestroyEffect(cloudEffect);
        }

        base.Finish();
    }

    /// <summary>
    /// Unloads the pools by the same instance-prefixed keys used at registration, skipping this
    /// when the effect manager no longer exists.
    /// </summary>
    private void OnDestroy()
    {
        if (EffectManager.I != null)
        {
          EffectManager.I.UnloadEffect(CHARGE_AURA_EFFECT, false);
          EffectManager.I.UnloadEffect(BULLET_EFFECT_PATH, false);
          EffectManager.I.UnloadEffect(CLOUD_PATH, false);
          EffectManager.I.UnloadEffect(SHORT_HIT_EFFECT_PATH, false);
          EffectManager.I.UnloadEffect(CHARGE_HIT_EFFECT_PATH, false);
        }
    }
}
