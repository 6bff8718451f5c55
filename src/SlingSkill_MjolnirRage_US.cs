/*
 * Runs a charged sling skill. While aiming, each frame rebuilds a bounce arc from the sling power
 * and fills a charge gauge, and Shoot spins the charged sword effect and sends a ball along that
 * arc. The ball damages living enemies within a splash radius, either at the first point where it
 * touches one or at the arc's end, then spawns a sword effect and a ring of wave bullets around
 * that spot. _shootingBullets, _pulling and _dealingDamage are shared across frames, iTween
 * callbacks and coroutines, and keep DontFinishSlingSkill true until the last wave bullet expires.
 * PrepareAssets must succeed first, because it fills the timing values and the wave prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlingSkill_MjolnirRage_US : SlingSkill_PoursSword 
{
	/// <summary>
	/// Arc rebuilt by DrawTrajectory on each frame the skill is ready to shoot; it stays null until
	/// then, and MoveAirBullet casts it to BounceCurve.
	/// </summary>
	override public ICurve Curve { get { return _curve; } }
	override public bool ShowEndPoint { get { return true; } }
	/// <summary>
	/// The skill is held open while any ball or wave bullet is counted, while the sword is being
	/// pulled, or while damage is still being dealt.
	/// </summary>
	override public bool DontFinishSlingSkill { get { return _shootingBullets > 0 || _pulling || _dealingDamage; } }

	/// <summary>
	/// Arc limits in world units: the arc starts MIN_RANGE ahead of the firing point, reaches
	/// MAX_RANGE scaled by sling power, lands at height TARGET_HEIGHT and peaks at MAX_HEIGHT
	/// scaled by power.
	/// </summary>
	private const float MAX_HEIGHT = 1.5f;
	private const float MIN_RANGE = 1f;
	private const float MAX_RANGE = 12f;
	private const float TARGET_HEIGHT = 0.25f;
	private BounceCurve _curve;

    protected virtual string EFFECT_PATH { get { return string.Empty; } }
    protected virtual string EFFECT_BULLET_PATH                 { get { return "Effects/bullet/new_bullet/bullet_01"; } }

    protected override string CHARGE_SWORD_PATH                 { get { return "Effects/Skil/MjolnirRage"; } }
    protected override string SWORD_PATH                        { get { return "Effects/Skil/MjolnirRage_Skill_makeone"; } }

    /// <summary>
    /// Radius of the sphere checked around the ball on every flight update; any living enemy inside
    /// it triggers the hit.
    /// </summary>
    protected virtual float BULLET_ATTACK_RADIUS                { get { return 0.4f; } }

    /// <summary>
    /// Wave bullet prefab, instantiated once for each ring bullet; set by PrepareAssets.
    /// </summary>
    private GameObject                                          prefabWave = null;

    /// <summary>
    /// These three defaults are replaced by skill parameter values in PrepareAssets.
    /// </summary>
    protected float                                             SPLASH_ATTACK_RADIUS = 5.0f;

    protected int                                               BulletCount = 5;

    // 弾が消えるまでの時間
    protected float                                             DisappearTime = 1.0f;

    /// <summary>
    /// Preloads five instances each of the base effect and the ball effect before the base class
    /// loads its own effects.
    /// </summary>
    protected override void LoadEffect()
    {
        EffectManager.I.LoadEffect(EFFECT_PATH, 5);
        EffectManager.I.LoadEffect(EFFECT_BULLET_PATH, 5);

        base.LoadEffect();
    }

    /// <summary>
    /// Returns false without unregistering anything when the parameter or either effect prefab is
    /// missing, but calls UnprepareAssets when an effect registration fails. On success every
    /// tuning value below is overwritten from the parameter asset, so the field defaults only hold
    /// until this runs.
    /// </summary>
    public override bool PrepareAssets()
    {
        this.m_parameter = this.AssetMap.GetAsset<SlingSkillParameter>(this.parameterKey);

        if (this.m_parameter == null)
        {
            return false;
        }

        GameObject orgChargeSwordEffectGO = this.AssetMap.GetAsset<GameObject>(this.chargeEffectKey);
        GameObject orgSwordEffectGO = this.AssetMap.GetAsset<GameObject>(this.swordEffectKey);

        if (orgSwordEffectGO == null || orgChargeSwordEffectGO == null) 
        {
            return false;
        }

		// 剣エフェクト
        if (!EffectManager.I.RegisterEffect(orgSwordEffectGO, this.SWORD_PATH, 5))
        {
            this.UnprepareAssets();
            return false;
        }
        
		if (!EffectManager.I.RegisterEffect(orgChargeSwordEffectGO, this.CHARGE_SWORD_PATH, 5))
        {
            this.UnprepareAssets();
            return false;
        }

        // カリギュラリアクトの弾発射数
        this.BulletCount = this.m_parameter.GetIntParam("US_BULLET_COUT"); 
        // カリギュラリアクトの着弾点から引力が働く半径
        this.SPLASH_ATTACK_RADIUS = this.m_parameter.GetFloatParam("US_SHOOT_RADIUS"); 
        // カリギュラリアクトで発射される弾が消滅するまでの時間
        this.DisappearTime = this.m_parameter.GetFloatParam("US_BULLET_TIME"); 
        
        this.DURATION = this.m_parameter.GetFloatParam("SHOOT_SWORD_DURATION");
        this.SPEED = this.m_parameter.GetFloatParam("SHOOT_SWORD_SPEED");
        this.EMERGE_SWORD_TIME = this.m_parameter.GetFloatParam("EMERGE_SWORD_TIME");
        this.DAMAGE_INTERVAL = this.m_parameter.GetFloatParam("DAMAGE_INTERVAL");
        this.STRONG_CHARGE_TIME = this.m_parameter.GetFloatParam("STRONG_CHARGE_TIME");
        this.CHARGE_RATE = this.m_parameter.GetFloatParam("CHARGE_RATE");
        this.CHARGE_SWORD_POS_Z = this.m_parameter.GetFloatParam("CHARGE_SWORD_POS_Z");
        this.CHARGE_SWORD_ROT_X = this.m_parameter.GetFloatParam("CHARGE_SWORD_ROT_X");
        this.CHARGE_SWORD_DESTROY_TIME = this.m_parameter.GetFloatParam("CHARGE_SWORD_DESTROY_TIME");
        this.ROTATE_SWORD_X = this.m_parameter.GetFloatParam("ROTATE_SWORD_X");
        this.ROTATE_SWORD_TIME = this.m_parameter.GetFloatParam("ROTATE_SWORD_TIME");
        this.EFFECT_POS_Y = this.m_parameter.GetFloatParam("EFFECT_POS_Y");
        this.EFFECT_POS_Z = this.m_parameter.GetFloatParam("EFFECT_POS_Z");
        this.SWORD_LIFE_TIME = this.m_parameter.GetFloatParam("SWORD_LIFE_TIME");

        this.RADIUS_RATE = m_parameter.GetFloatParam("RADIUS_RATE");
        this.CHARGE_SWORD_POS_Y = m_parameter.GetFloatParam("CHARGE_SWORD_POS_Y");

        // Not checked for null here; CreateBullet instantiates it later.
        this.prefabWave = AssetMap.GetAsset<GameObject>(waveEffectKey);

        return true;
    }

    /// <summary>
    /// Per-frame order: the trajectory and sword setup run first, then the gauge that reads
    /// _pulling, then the life timer, and last the reset that fires once skill time has run out.
    /// </summary>
    void Update()
    {
        DrawTrajectory();
        UpdateGauge();
        UpdateTimer();
        InitFlags();
    }

    private void DrawTrajectory()
    {
        if (IsReadyToShoot)
        {
            // Example: with sling power 0.5 the arc runs from 1 unit ahead to 6 units ahead,
            // lowered to height 0.25 at the end and peaking at 0.75.
            Vector3 top = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MIN_RANGE;
            Vector3 target = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MAX_RANGE * User.Sling.Power;
            target.y = TARGET_HEIGHT;

            _curve = new BounceCurve(top, target, MAX_HEIGHT * User.Sling.Power, 1, 0f);

            User.Effect.BladePulling.Begin();

			// The pulling effect follows the primary hand through its Chaser component.
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
        if (_pulling)
        {
            ReadyToRotateSword();
        }
    }

    private void UpdateGauge()
    {
        // 必殺剣中のみゲージを充填
        if (_pulling)
        {
            // && binds tighter than ||, so this reads as (skill time left and in the solo skill
            // state) or the shared skill manager is in use.
            if (User.Status.SkillTime > 0 && User.State.currentState is SoloSlingSkillState || AllSlingSkillManager.I.IsUsing)
            {
                // The charge ratio is the seconds since pulling began divided by
                // STRONG_CHARGE_TIME; for example, 0.75 s with a 1.5 s charge time gives 0.5.
                UpdateChargeGauge((Time.time - _pullingStartTime) / STRONG_CHARGE_TIME);
            }
            else if (currentEffect != null)
            {
                DestroyChargeEffect();
            }
        }
        else
        {
            // The gauge is shown empty whenever the sword is not being pulled.
            UpdateChargeGauge(0.0f);
        }
    }

    private void UpdateTimer()
    {
        if (!_pullingStart)
        {
            return;
        }

        // skillTime only grows here; once it reaches SWORD_LIFE_TIME, DestroyChargeEffect is
        // called on this frame and on every later one.
        this.skillTime += Time.deltaTime;

        if (this.skillTime >= SWORD_LIFE_TIME)
        {
            this.DestroyChargeEffect();
        }
    }

    private void InitFlags()
    {
        // When skill time is used up in the solo skill state, pulling is allowed again and the
        // bullet count is forced to zero, which releases that part of DontFinishSlingSkill.
        if (User.Status.SkillTime <= 0 && User.State.currentState is SoloSlingSkillState)
        {
            _is_pull_enabled = true;
            _shootingBullets = 0;
        }
    }

    // カリギュラリアクトの処理
    public override void Shoot(ICurve curve, int? randomSeed)
    {
        _is_pull_enabled = false;
        // This count stays raised for the whole attack: OnCompleteRotateAxe lowers it through
        // DestroyEffect once the charge effect is destroyed, so DontFinishSlingSkill stays true until then.
        _shootingBullets++;
        PlaySkillSE();

        // Without a charged sword effect nothing is fired and the skill is cancelled.
        if (currentEffect == null)
        {
            Cancel();
            return;
        }

        // Only the wave bullet completion in CreateBullet sets this back to false.
        _dealingDamage = true;
        RotateSwordAttack(Vector3.up, currentEffect, null, OnCompleteAction);
    }

    /// <summary>
    /// Spins the given effect to ROTATE_SWORD_X degrees on x over ROTATE_SWORD_TIME with an
    /// overshooting ease, and starts the ball flight in the same call, so both run together.
    /// </summary>
    protected virtual void RotateSwordAttack(Vector3 dir, EffectBase bulletobj, StageObjectBase[] targets, Action<EffectBase> oncomplete)
    {
        Hashtable args = new Hashtable();
        args["name"] = "rotate";

        args["x"] = ROTATE_SWORD_X;

        args["time"] = ROTATE_SWORD_TIME;

        args["easetype"] = iTween.EaseType.easeInOutBack;

        iTween.RotateTo(bulletobj.gameObject, args);

        MoveAirBullet();
    }

    // 回転animation後、攻撃判定がある弾を発射 
    protected void MoveAirBullet()
    {
        // Shared by both callbacks, so a ball that already hit does not deal the end-of-arc splash
        // again.
        bool                        isHitEnemies = false;

        // Each ball adds one count, which is removed when the ball either hits or reaches the
        // arc's end.
        _shootingBullets++;

        BounceCurve                 bounceCurve = (BounceCurve)Curve;
        EffectBase                  effect = CreateShootBall(bounceCurve.Evaluate(0f));
        SlingSkillBullet            bullet = effect.GetComponent<SlingSkillBullet>();
        Transform                   bulletTransform = bullet.transform;


        Hashtable                   args = new Hashtable();

        args["name"] = "shoot";

        args["from"] = 0.0f;
        args["to"] = 1.0f;
        args["id"] = "bullet" + bullet.gameObject.name;

        // The flight takes as long as the sword rotation, with t running linearly from 0 to 1
        // along the curve.
        args["time"] = ROTATE_SWORD_TIME;

        args["easetype"] = iTween.EaseType.linear;

        args["onupdate"] = new Action<float>((t) =>
        {
            bulletTransform.position = bounceCurve.Evaluate(t);

            var                         sphere = new Sphere(bulletTransform.position, BULLET_ATTACK_RADIUS);

            IEnumerable<StageObjectBase> hitEnemies = StageObjectUtils.StageObjectsIntersectsWith(sphere).Where(obj => JudgeTarget(obj));

            // The first update that finds a living enemy inside the small sphere ends the flight,
            // and damage switches to the splash radius around the curve point at this t.
            if (hitEnemies.Count() > 0)
            {
                isHitEnemies = true;
                // hit時に攻撃判定を取る
                hitEnemies = GetHitEnemies(bounceCurve, SPLASH_ATTACK_RADIUS, t);
                OnCompleteRotateAxe(bulletTransform.position);

                if (effect != null)
                {
                    EffectManager.I.DestroyEffect(effect);
                }

                // Where is deferred, so the splash targets are gathered and filtered when
                // GiveDamage iterates, after the ring bullets were queued.
                GiveDamage(hitEnemies);

                _shootingBullets--;
                // Stopping the tween here keeps later updates from registering another hit.
                iTween.Stop(bullet.gameObject);
            }
        });

        args["oncomplete"] = new Action(() =>
        {
            if(isHitEnemies)
            {
                return;
            }

            // No hit during the flight, so the splash is centred on the arc's end point (t = 1).
            var splashEnemies = GetHitEnemies(bounceCurve, SPLASH_ATTACK_RADIUS);
            OnCompleteRotateAxe(bulletTransform.position);

			if (effect != null)
			{
				EffectManager.I.DestroyEffect(effect);
			}

			GiveDamage(splashEnemies);

			_shootingBullets--;
        });

        iTween.ValueTo(bullet.gameObject, args);
    }

    /// <summary>
    /// Virtual so subclasses can spawn a different ball at the arc's start.
    /// </summary>
    protected virtual EffectBase CreateShootBall(Vector3 pos)
    {
        return EffectManager.I.CreateEffect(EFFECT_BULLET_PATH, pos);
    }

    private IEnumerable<StageObjectBase> GetHitEnemies(BounceCurve bounceCurve, float radius, float t = 1f)
    {
        var sphere = new Sphere(bounceCurve.Evaluate(t), radius);

        var hitEnemies = StageObjectUtils.StageObjectsIntersectsWith(sphere).Where(obj => JudgeTarget(obj));

        return hitEnemies;
    }

    protected virtual bool JudgeTarget(StageObjectBase character)
    {
        // Only living enemies are hit by balls and splashes.
        return character.IsEnemy && ! character.IsDead;
    }

    protected virtual void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
    {
        foreach (var obj in hitEnemies)
        {
            // Each target gets its own operation built from the charge attack values and the
            // attribute, and it is executed at once.
            var reservedOp = CreateSkillDamageOperation(obj, ChargeAttackPower, ChargeAttrAttackPower, GetAttribute());

            obj.Operator.ExecuteOperations(reservedOp);
        }
    }

    /// <summary>
    /// Shared landing step for hits and misses: it spawns the sword effect and the ring at pos. The
    /// charge sword is released with a delay only while currentEffect is set, and clearing it
    /// afterwards stops a second call from releasing it again.
    /// </summary>
    protected void OnCompleteRotateAxe(Vector3 pos)
    {
        EffectBase effect = EffectManager.I.CreateEffect(SWORD_PATH, pos);
        
        CreateBullets(pos);

        if (currentEffect != null)
        {
            DestroyEffect(currentEffect,CHARGE_SWORD_DESTROY_TIME);
            _pulling = false; 
            _is_pull_enabled = true;
        }

        currentEffect = null;
    }

    protected void CreateBullets(Vector3 startPos)
    {
        // Bullets are spaced evenly around the y axis; with BulletCount 5 the angles are 0, 72,
        // 144, 216 and 288. A count of zero or less starts no bullets.
        float angleStep = 360f / BulletCount;
		float angle = 0;

        for(int count = 0; count < BulletCount; count++)
        {
            Quaternion newdir = Quaternion.AngleAxis(angle, Vector3.up);
            StartCoroutine(CreateBullet(startPos, newdir));

            angle += angleStep;
        }
    }

    protected IEnumerator CreateBullet(Vector3 startPos, Quaternion dir)
    {
        // Each bullet is created one frame after the ring is requested.
        yield return null;

        // Counted as soon as the bullet is set up, so DontFinishSlingSkill stays true until its
        // expiry below.
        _shootingBullets++;

        var effect = Instantiate(prefabWave) as GameObject;

        var bullet = effect.transform.GetComponentInChildren<SlingSkillBullet>();

        // Any target the bullet collides with takes the charge damage, and then the bullet is
        // cleared.
        bullet.OnCollidedEvent = data =>
        {
            var reservedOp = CreateSkillDamageOperation(data, ChargeAttackPower, ChargeAttrAttackPower, GetAttribute());

            data.Operator.ExecuteOperations(reservedOp);

            bullet.Clear();
        };

        var bulletTransform = effect.transform;
        
        // The bullet starts on the ground plane (y = 0) below the landing point and faces its ring
        // angle.
        Vector3 origin_pos = new Vector3(startPos.x, 0.0f, startPos.z);

		bulletTransform.position = origin_pos;
        bulletTransform.localRotation = dir;

        Hashtable shootArgs = new Hashtable();

        shootArgs["from"] = 0.0f;
        shootArgs["to"] = 1.0f;

        // The tween only times the bullet's life; after DisappearTime seconds it is removed.
        shootArgs["time"] = DisappearTime;

        shootArgs["onupdate"] = new Action<float>((float t) =>
        {
        });

        shootArgs["oncomplete"] = new Action(() =>
        {
            bullet.Clear();

            Destroy(effect);

            // The count is never lowered below zero, and when it reaches zero, damage dealing is
            // marked finished.
            if (_shootingBullets > 0)
            {
                _shootingBullets--;
            }

            if (_shootingBullets == 0)
            {
                _dealingDamage = false;
            }
        });

        iTween.ValueTo(bullet.gameObject, shootArgs);
    }

    /// <summary>
    /// SlingSkillMjolnirRageのアクション終了時のコールバック
    /// </summary>
    private void OnCompleteAction(EffectBase eff)
    {
    }
}
