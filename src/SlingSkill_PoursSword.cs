/*
 * Implements a sword sling skill that can be fired at once or charged. Pull records when charging
 * began. Once EMERGE_SWORD_TIME has passed while pulling, Update attaches a charge sword to the
 * user. Shoot then takes one of two paths. Before the sword emerges, it fires a flying sword that
 * hits what it collides with at base power. After that, it spins the charge sword with iTween,
 * spawns a wave, and hits each enemy from a sphere cast in turn, with power scaled by ChargeRate.
 * _shootingBullets, _pulling and _dealingDamage keep the skill from finishing while this is in
 * progress. PrepareAssets must succeed first.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;

public abstract class SlingSkill_PoursSword : SlingSkillBase
{
    /// <summary>
    /// Starting at positive infinity makes Time.time minus this value negative infinity, so
    /// EmergeSword stays false and elapsed charge time stays negative until Pull stores a real
    /// start time.
    /// </summary>
    protected float _pullingStartTime = float.PositiveInfinity;
    private LinearCurve _curve;
    /// <summary>
    /// Raised once per Shoot and lowered only inside DestroyEffect's delayed callback; Update
    /// forces it back to zero when solo skill time runs out.
    /// </summary>
    protected int _shootingBullets = 0;
    protected EffectBase currentEffect = null;
    /// <summary>
    /// Seconds accumulated by Update since pulling first started; Pull resets it only while
    /// _pullingStart is still false.
    /// </summary>
    protected float skillTime = 0;
    protected bool _pulling = false;
    protected bool _pullingStart = false;
    protected bool _dealingDamage = false;
    protected bool _is_pull_enabled = true;
    /// <summary>
    /// These values are defaults; a successful PrepareAssets overwrites each tuning value below
    /// from the parameter asset.
    /// </summary>
    protected float DAMAGE_INTERVAL = 0.03f;
    protected float STRONG_CHARGE_TIME = 10f;
    protected float CHARGE_RATE = 2f;
    protected float CHARGE_SWORD_POS_Z = 1.5f;
    protected float CHARGE_SWORD_POS_Y = 1f;
    protected float CHARGE_SWORD_ROT_X = -90f;

    protected float CHARGE_SWORD_DESTROY_TIME = 0.5f;
    protected float ROTATE_SWORD_X = 20f;
    protected float ROTATE_SWORD_TIME = 0.2f;
    protected float EFFECT_POS_Y = 0.4f;
    protected float EFFECT_POS_Z = 2f;
    protected float DURATION = 1;
    protected float SPEED = 2;
    protected float EMERGE_SWORD_TIME = 2;
    protected float SWORD_LIFE_TIME = 10;
    protected float RADIUS_RATE = 1f;
    protected SlingSkillParameter m_parameter;

    public override string EFFECT_WORLD_PATH {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
    }

    protected virtual string SWORD_PATH {
        get { return "Effects/Skil/s_Skill_makeone"; }
    }
    
    protected virtual string CHARGE_SWORD_PATH {
        get { return "Effects/Skil/PoursSword"; }
    }

    protected virtual string HIT_EFFECT_PATH {
        get{return "Effects/Skil/s_Skill_make_HIT";}
    }

    protected virtual string WAVE_EFFECT_PATH {
        get { return "Effects/Skill/pours_sword_wave"; }
    }
    
    public override bool IsPullEnable()
    {
        return _is_pull_enabled;
    }
    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_BONUS; } }
    public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
    protected virtual string hitEffectKey { get { return "hitEffect"; } }
    protected virtual string swordEffectKey { get { return "sword"; } }
    protected virtual string chargeEffectKey { get { return "charge"; } }
    protected virtual string parameterKey { get { return "param"; } }
    protected virtual string waveEffectKey { get { return "wave"; } }

    public override ICurve Curve { get { return _curve;} }
    public override bool ShowEndPoint { get { return false; } }
    public override bool DontFinishSlingSkill {
        // Keeps the skill alive while any shot sword has not yet been destroyed, a charge is in
        // progress, or DealDamage is still running.
        get { return _shootingBullets > 0 || _pulling || _dealingDamage; }
    }
    /// <summary>
    /// True once more than EMERGE_SWORD_TIME seconds have passed since pulling began, e.g. 2.5 s
    /// after Pull with the default of 2.
    /// </summary>
    public bool EmergeSword { get { return Time.time - _pullingStartTime > EMERGE_SWORD_TIME; } }

    /// <summary>
    /// Gives a damage multiplier that ramps linearly from 1 to 1 + CHARGE_RATE over
    /// STRONG_CHARGE_TIME; e.g. with defaults (rate 2, time 10), 4 s of pulling in solo mode with
    /// skill time left gives 1 + 2 × 0.4 = 1.8.
    /// </summary>
    private float ChargeRate {
        get {
            if (User.State.currentState is SoloSlingSkillState) {
                if (Time.time - _pullingStartTime < STRONG_CHARGE_TIME && User.Status.SkillTime > 0) {
                    return 1.0f + CHARGE_RATE * ((Time.time - _pullingStartTime)/STRONG_CHARGE_TIME);
                } else if (User.Status.SkillTime <= 0) {
                    // Solo skill time is used up: the elapsed time is reduced by skillTime minus
                    // the converted skill-point time before dividing, and only the upper end of
                    // the fraction is capped at 1.
                    return 1.0f + CHARGE_RATE * Mathf.Min(1.0f, (Time.time - _pullingStartTime - (skillTime - User.Status.GetConvertedSkillPointToTime()))/STRONG_CHARGE_TIME);
                } else {
                    // Solo mode with skill time left after STRONG_CHARGE_TIME has passed: full
                    // multiplier.
                    return 1.0f + CHARGE_RATE;
                }
            } else if (User.State.currentState is AllSlingSkillState) {
                // Shared sling mode ramps only while the shared manager reports it is in use;
                // otherwise it gives the full multiplier.
                if(Time.time - _pullingStartTime < STRONG_CHARGE_TIME && AllSlingSkillManager.I.IsUsing) {
                    return 1.0f + CHARGE_RATE * ((Time.time - _pullingStartTime)/STRONG_CHARGE_TIME);
                }
                else {
                    return 1.0f + CHARGE_RATE;
                }
            } else {

                // Any other state gets the full multiplier without ramping.
                return 1.0f +CHARGE_RATE;
            
            }
                                                  
        }
    }

    protected int ChargeAttackPower {
        get {
            // Rounded to the nearest integer, e.g. rate 1.8 × power 100 = 180; ChargeRate is read
            // at the moment this property is evaluated.
            return Mathf.RoundToInt(ChargeRate * GetAttackPower());
        }
    }

    protected int ChargeAttrAttackPower {
        get {
            return Mathf.RoundToInt(ChargeRate * GetAttrAttackPower());
        }
    }
    /// <summary>
    /// Only a charged shot widens the target sphere, by RADIUS_RATE; GetTargets passes in whether
    /// the sword has emerged while pulling.
    /// </summary>
    private float GetRadiusRate(bool charge)
    {
        if(charge)
        {
            return RADIUS_RATE;
        }
        return 1.0f;
    }

    public override bool PrepareAssets()
    {
        var hit_prefab = AssetMap.GetAsset<GameObject>(hitEffectKey);
        var charge_prefab = AssetMap.GetAsset<GameObject>(chargeEffectKey);
        var sword_prefab = AssetMap.GetAsset<GameObject>(swordEffectKey);

        var wave_prefab = AssetMap.GetAsset<GameObject>(waveEffectKey);

        m_parameter = this.AssetMap.GetAsset<SlingSkillParameter>(parameterKey);


        // A missing prefab returns false before anything is registered.
        if (hit_prefab == null || sword_prefab == null || charge_prefab == null || wave_prefab == null) {
            return false;
        }
        // Registration goes in the order hit, sword, charge, wave; a failure at any step calls
        // UnprepareAssets and stops.
        if (!EffectManager.I.RegisterEffect(hit_prefab, HIT_EFFECT_PATH, 5)) {
            UnprepareAssets();
            return false;
        }
        if (!EffectManager.I.RegisterEffect(sword_prefab, SWORD_PATH, 5)) {
            UnprepareAssets();
            return false;
        }
        if (!EffectManager.I.RegisterEffect(charge_prefab, CHARGE_SWORD_PATH, 5)) {
            UnprepareAssets();
            return false;
        }
        if (!EffectManager.I.RegisterEffect(wave_prefab, WAVE_EFFECT_PATH, 5)) {
            UnprepareAssets();
            return false;
        }


        // The parameter asset is checked only after all four effects are registered, and this
        // return does not call UnprepareAssets.
        if (m_parameter == null) {
            return false;
        }

        // Each key must exist in the parameter asset; every value read here replaces the matching
        // default field above.
        DURATION = m_parameter.GetFloatParam("SHOOT_SWORD_DURATION");
        SPEED= m_parameter.GetFloatParam("SHOOT_SWORD_SPEED");
        EMERGE_SWORD_TIME = m_parameter.GetFloatParam("EMERGE_SWORD_TIME");
        DAMAGE_INTERVAL = m_parameter.GetFloatParam("DAMAGE_INTERVAL");
        STRONG_CHARGE_TIME = m_parameter.GetFloatParam("STRONG_CHARGE_TIME");
        CHARGE_RATE = m_parameter.GetFloatParam("CHARGE_RATE");
        CHARGE_SWORD_POS_Z = m_parameter.GetFloatParam("CHARGE_SWORD_POS_Z");
        CHARGE_SWORD_ROT_X = m_parameter.GetFloatParam("CHARGE_SWORD_ROT_X");
        CHARGE_SWORD_DESTROY_TIME = m_parameter.GetFloatParam("CHARGE_SWORD_DESTROY_TIME");
        ROTATE_SWORD_X= m_parameter.GetFloatParam("ROTATE_SWORD_X");
        ROTATE_SWORD_TIME= m_parameter.GetFloatParam("ROTATE_SWORD_TIME");
        EFFECT_POS_Y = m_parameter.GetFloatParam("EFFECT_POS_Y");
        EFFECT_POS_Z = m_parameter.GetFloatParam("EFFECT_POS_Z");
        SWORD_LIFE_TIME = m_parameter.GetFloatParam("SWORD_LIFE_TIME");
        RADIUS_RATE = m_parameter.GetFloatParam("RADIUS_RATE");
        CHARGE_SWORD_POS_Y = m_parameter.GetFloatParam("CHARGE_SWORD_POS_Y");
        

        // Shaders are reset only once every registration and parameter read above has passed.
        ResetShader(hit_prefab);
        ResetShader(charge_prefab);
        ResetShader(sword_prefab);
        ResetShader(wave_prefab);

        return true;
    }

    public override void Pull()
    {
        // The first Pull resets skillTime and sets _pullingStart, which makes Update start
        // counting toward SWORD_LIFE_TIME.
        if (!_pullingStart) {
            skillTime = 0;
            _pullingStart = true;
        }

        // A new charge starts only when none is running and no charge sword exists, so calling
        // Pull every frame keeps the original start time.
        if (!_pulling && currentEffect == null) {
            _pulling = true;
            _pullingStartTime = Time.time;
        }
    }

    /// <summary>
    /// Called by Update every frame while the charge has emerged; the early return ensures there is
    /// only one charge sword, parented to the user so it follows them.
    /// </summary>
    protected virtual void ReadyToRotateSword()
    {
        if (currentEffect != null) {
            return;
        }
        currentEffect = EffectManager.I.CreateEffect(CHARGE_SWORD_PATH);
        currentEffect.CacheTrans.parent = User.CacheTrans;
        currentEffect.CacheTrans.localPosition = new Vector3(0, CHARGE_SWORD_POS_Y, CHARGE_SWORD_POS_Z);
        currentEffect.CacheTrans.localEulerAngles = new Vector3(CHARGE_SWORD_ROT_X, 0, 0);
    }

    public virtual void CreateHitGroundEffect(Vector3 hit_pos)
    {
        var hit_eff = EffectManager.I.CreateEffect(HIT_EFFECT_PATH, hit_pos);
    }

    /// <summary>
    /// Pulling is disabled until the chosen path re-enables it; targets are collected before
    /// branching, so the charged radius applies if the sword has emerged.
    /// </summary>
    public override void Shoot(ICurve curve, int? randomSeed)
    {
        _is_pull_enabled = false;
        _shootingBullets++;

        PlaySkillSE();

        StageObjectBase[] targets = GetTargets();

        // Quick shot: taken before the sword emerges or when no charge sword exists; pulling is
        // re-enabled at once and a new sword flies from the weapon along the user's facing.
        if ( !EmergeSword || currentEffect == null) {
            _pulling = false;
            _is_pull_enabled = true;
            
            var bulletobj = EffectManager.I.CreateEffect(SWORD_PATH);
            var weapon = User.WeaponControl.Weapon.transform;

            bulletobj.CacheTrans.position = weapon.position;
            bulletobj.CacheTrans.rotation = User.CacheTrans.rotation;

            // On finish the sword is destroyed through DestroyEffect, which lowers
            // _shootingBullets.
            ShootSword(bulletobj.CacheTrans.forward, bulletobj, (eff) => {
                if (eff != null) {
                    DestroyEffect(eff);
                }
            });
        } else {
            // Charged shot: the existing charge sword is swung instead of firing a new one.
            var bulletobj = currentEffect;
            if(bulletobj == null)
            {
                Cancel();
                return;
            }

            // Runs when the swing ends. Charged power is computed then, not at Shoot time. The
            // sword is destroyed after CHARGE_SWORD_DESTROY_TIME. Clearing currentEffect lets the
            // next Pull start a new charge.
            System.Action<EffectBase> oncomplete = (eff) => {
                StartCoroutine(DealDamage(targets, ChargeAttackPower, ChargeAttrAttackPower));
                if (eff != null) {
                    DestroyEffect( eff, CHARGE_SWORD_DESTROY_TIME);
                    _pulling = false;
                    _is_pull_enabled = true;
                }
                currentEffect = null;
            };
            var shootPos = GetShootPos (bulletobj, curve);

            // Set before the swing so Cancel will not destroy the sword mid-swing and the skill
            // will not finish; DealDamage clears it after the last target.
            _dealingDamage = true;
            RotateSwordAttack(shootPos, bulletobj, targets, oncomplete);
        }
    }

    /// <summary>
    /// Returns the effect's position minus the curve's end point at parameter 1.
    /// </summary>
    private Vector3 GetShootPos(EffectBase effect, ICurve curve)
    {
        return -(curve.Evaluate(1.0f) - effect.CacheTrans.position);
    }

    protected virtual void PlaySkillSE () {
        Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackCut);
    }
    
    /// <summary>
    /// Rotates the sword to ROTATE_SWORD_X over ROTATE_SWORD_TIME with a back-ease. When that
    /// finishes, it spawns the wave 2 units ahead of the user, then calls oncomplete with the
    /// sword. Being virtual, subclasses may replace this animation.
    /// </summary>
    protected virtual void RotateSwordAttack(Vector3 dir, EffectBase bulletobj, StageObjectBase[] targets, System.Action<EffectBase> oncomplete)
    {                                  
        var shoot_param = new Hashtable();
        shoot_param["name"] = "rotate";
        shoot_param["x"] = ROTATE_SWORD_X;
        shoot_param["time"] = ROTATE_SWORD_TIME;
        shoot_param["oncomplete"] = (Action)(() => {
            if (bulletobj != null) {
                var pos = User.CacheTrans.position + User.CacheTrans.forward * 2;
                EffectManager.I.CreateEffect(WAVE_EFFECT_PATH, pos);
            }
            if (oncomplete != null) {
                oncomplete(bulletobj);
            }
        });
        shoot_param["easetype"] = iTween.EaseType.easeInOutBack;

        iTween.RotateTo(bulletobj.gameObject, shoot_param);
    }

    /// <summary>
    /// The sword damages each enemy it collides with at uncharged power and then clears the bullet.
    /// Its flight is driven by an iTween value from 0 to DURATION over DURATION seconds.
    /// </summary>
    private void ShootSword(Vector3 dir, EffectBase bulletobj, System.Action<EffectBase> oncomplete)
    {
        var bulletTransform = bulletobj.CacheTrans;

        var bullet = bulletobj.gameObject.GetComponent<SlingSkillBullet>();

        bullet.OnCollidedEvent = (StageObjectBase enemy) => {
            var attackpower = Mathf.RoundToInt(GetAttackPower());
            var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
            Operation damage = CreateSkillDamageOperation(enemy, attackpower, attr_attackpower, GetAttribute());
            if (enemy != null && !enemy.IsDead) 
            {
                CreateHitGroundEffect(enemy.CacheTrans.position);
                enemy.Operator.ExecuteOperations(damage);
            }
            bullet.Clear();
        };

        var shoot_param = new Hashtable();
        shoot_param["name"] = "shoot";
        shoot_param["from"] = 0f;
        shoot_param["to"] = DURATION;
        shoot_param["time"] = DURATION;
        // Each update moves the sword by dir × t × SPEED, so per-frame steps grow as t rises; e.g.
        // at t = 0.5 with SPEED 2 it moves 1 unit that frame.
        shoot_param["onupdate"] = (Action<float>)((t) => {
            // Once the sword's local height drops below zero, it finishes early: oncomplete runs
            // and the tween is stopped.
            if (bulletTransform.localPosition.y >= 0){
                bulletTransform.position += dir * t * SPEED;
            } else {
                if (oncomplete != null) {
                    oncomplete(bulletobj);
                }
                iTween.Stop(bulletobj.gameObject);
            }
        });
        shoot_param["oncomplete"] = (Action)(() => {
            if (oncomplete != null) {
                oncomplete(bulletobj);
            }
        });
        shoot_param["easetype"] = iTween.EaseType.easeInOutSine;
        
        iTween.ValueTo(bulletobj.gameObject, shoot_param);
    }

    /// <summary>
    /// Every frame while ready, rebuilds a straight aim curve along the user's facing, 15 × sling
    /// power long, and keeps the blade pulling effect on the primary hand; otherwise it cancels.
    /// </summary>
    private void Update()
    {
        if (IsReadyToShoot) {
            var startPoint = User.CacheTrans.position;
            var endPoint = User.CacheTrans.position + User.CacheTrans.forward * 15f * User.Sling.Power;
            _curve = new LinearCurve(new Vector3[]{startPoint, endPoint}, -1);
            
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        } else {
            Cancel();
        }

        if (_pulling && EmergeSword) {
            ReadyToRotateSword();
        }

        // Because && binds tighter than ||, this means pulling and either solo mode with skill
        // time left or shared mode in use; the gauge gets elapsed / STRONG_CHARGE_TIME, e.g. 5 /
        // 10 = 0.5, with no cap here.
        if (_pulling && (User.Status.SkillTime > 0 && User.State.currentState is SoloSlingSkillState || AllSlingSkillManager.I.IsUsing)) {
            UpdateChargeGauge((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME, false);
        } else if (!_pulling) {
            UpdateChargeGauge(0, false);
        } else if (currentEffect != null) {
            DestroyChargeEffect ();
        }

        // Once pulling has started, skillTime grows each frame, and past SWORD_LIFE_TIME the
        // charge sword's blade particles are paused.
        if (_pullingStart) {
            skillTime += Time.deltaTime;
            if (skillTime >= SWORD_LIFE_TIME) {
                DestroyChargeEffect();
            }
        }

        // When solo skill time is used up, pulling is re-enabled and the bullet count is zeroed,
        // so DontFinishSlingSkill no longer depends on shots in flight.
        if (User.Status.SkillTime <= 0 && User.State.currentState is SoloSlingSkillState) {
            _is_pull_enabled = true;
            _shootingBullets = 0;
        }
    }

    /// <summary>
    /// Pauses only particles whose GameObject is named "bastardsword" and leaves the effect in
    /// place; it does nothing without a charge sword or before it has emerged.
    /// </summary>
    protected void DestroyChargeEffect(){
        if (currentEffect == null || !EmergeSword) {
            return;
        }
        var particles = currentEffect.CacheParticle;
        foreach (var particle in particles) {
            if (particle == null) {
                continue;
            }

            if (particle.gameObject.name == "bastardsword") {
                particle.Pause();
            }
        }
    }
    /// <summary>
    /// Hits targets in order, waiting DAMAGE_INTERVAL after each one, including null or dead
    /// targets that are skipped. For example, 4 targets at 0.03 s take about 0.12 s. _dealingDamage
    /// clears only after the last wait.
    /// </summary>
    private IEnumerator DealDamage(StageObjectBase[] targets, int attackpower, int attr_attackpower)
    {
        foreach (var target in targets) {
            Operation damage = CreateSkillDamageOperation(target, attackpower, attr_attackpower, GetAttribute());

            if (target != null && !target.IsDead) {
                target.Operator.ExecuteOperations(damage);
                CreateHitGroundEffect(target.CacheTrans.position);
            }
            yield return new WaitForSeconds(DAMAGE_INTERVAL);
        }
        _dealingDamage = false;
    }
    /// <summary>
    /// Both the destroy and the _shootingBullets decrement wait for the given delay, so the skill
    /// stays unfinished until the delay has passed.
    /// </summary>
    protected void DestroyEffect(EffectBase effect, float time = 0)
    {
        User.InvokeAfterSeconds(time, () => {
            EffectManager.I.DestroyEffect(effect);
            _shootingBullets--;
        });
    }
    
    /// <summary>
    /// Sweeps a sphere from the user's position at height 0 along their facing with unlimited
    /// distance, against the player layer mask, and keeps only living enemy components.
    /// </summary>
    private StageObjectBase[] GetTargets()
    {
        float radiusRate = GetRadiusRate(EmergeSword && _pulling);
        var radius = User.Radius * radiusRate;
        var hits = Physics.SphereCastAll(User.CacheTrans.position.YReplacedBy(0), radius, User.CacheTrans.forward, float.PositiveInfinity, AIUtil.PLAYER_LAYER_MASK);
        return hits.Select(h => h.collider.gameObject).Components<StageObjectBase>().Alive().Enemies().ToArray();
    }

    /// <summary>
    /// The charge sword is dropped only when it has emerged, pulling is on and no damage is being
    /// dealt; the blade effect is always ended and the base Cancel always runs.
    /// </summary>
    public override void Cancel()
    {
        if (EmergeSword && _pulling && !_dealingDamage) {
            EffectManager.I.DestroyEffect(currentEffect);
            currentEffect = null;
            _pulling = false;
        }
        User.Effect.BladePulling.End();
        base.Cancel();
    }

    /// <summary>
    /// Destroys any remaining charge sword before the base Finish.
    /// </summary>
    public override void Finish()
    {
        if (currentEffect) {
            EffectManager.I.DestroyEffect(currentEffect);
        }
        base.Finish();
    }

    /// <summary>
    /// Unloads all four effect paths, skipping this when the effect manager instance is already
    /// gone.
    /// </summary>
    void OnDestroy()
    {
        if (EffectManager.I != null) {
            EffectManager.I.UnloadEffect(HIT_EFFECT_PATH);
            EffectManager.I.UnloadEffect(WAVE_EFFECT_PATH);
            EffectManager.I.UnloadEffect(SWORD_PATH);
            EffectManager.I.UnloadEffect(CHARGE_SWORD_PATH);
        }
    }
}
