/*
 * Runs a charged laser. Pull records the start time and starts the tip and hand particles. Update
 * feeds the charge gauge and, once the charge reaches STRONG_LASER_TIME, starts a looping hand
 * effect. Shoot ends the charge and picks strong or weak from the time held, sizing particles, hit
 * radius and damage to match. It damages every living enemy along a sphere cast at once, then
 * moves the trail effect 30 units forward over Shot_Time. Subclasses change EFFECT_PATH, Shot_Time
 * and Shoot.
 */
using System.Collections;
using UnityEngine;
using System.Linq;

public class SlingSkill_Lance : SlingSkillBase
{
	public const float THROWING_TIME = 0.75f;
	public const float MAX_HEIGHT = 1.50f;
	public const float MAX_RANGE = 20.0f;

    public const float LARGE_LASER_RADIUS = 1.0f;
	public const float SMALL_LASER_RADIUS = 0.5f;

	public const float STRONG_LASER_TIME = 1.2f;

	public const float ICEFLASH_PARTICLE_STARTSIZE = 2.0f;
	public const float ICESTARTS_PARTICLE_STARTSIZE = 0.2f;

	public const float TRAIL_STARTS_WIDTH = 1.0f;
	public const float TRAIL_END_WIDTH = 0.25f;

	GameObject _laser;
	
	/// <summary>
	/// Set by Pull and cleared by Cancel; Update reads it to decide whether to advance the gauge.
	/// </summary>
	protected bool _pulling;
	/// <summary>
	/// Kept after Cancel, so Shoot and subclasses can still measure how long the charge lasted.
	/// </summary>
	protected float _pullingStartTime;

	public override SKILL_LAUNCH_TYPE LaunchType {
		get { return SKILL_LAUNCH_TYPE.CHARGE_BONUS; }
	}
	public override SKILL_EFFECT_TYPE EffectType {
		get { return SKILL_EFFECT_TYPE.DAMAGE; }
	}
	public override string EFFECT_WORLD_PATH {
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}
  	protected virtual string EFFECT_PATH {
    	get { return "Effects/Sling_Skill/prefab/Lance_skilltrail"; }
    }
    protected virtual float Shot_Time {
    	get {
    		// Uses the value of TRAIL_END_WIDTH, 0.25, as the flight time in seconds.
    		return TRAIL_END_WIDTH;
    	}
    }
	public override ICurve Curve {
		get {
			return null;
		}
	}

	public override bool DontFinishSlingSkill {
		get {
			return false;
		}
	}

	public override bool ShowEndPoint {
		get {
			return false;
		}
	}


	public override void Pull ()
	{
		_pulling = true;
		_pullingStartTime = Time.time;

		if (User.WeaponControl.TopLocator) {
			User.Effect.LanceTipParticles.Begin();
			User.Effect.LanceTipParticles.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.WeaponControl.TopLocator);
		}
		
		User.Effect.LanceHandParticles.Begin();
		User.Effect.LanceHandParticles.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
	}

	public override void Shoot (ICurve curve, int? randomSeed)
	{
		// Stops the charging particles first; the start time is left untouched for the strength
		// check.
		Cancel();

		// レーザエフェクト生成
		EffectBase laser = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH);

		Transform weaponTransform = User.WeaponControl.Weapon.transform;
		Transform laserTransform = laser.transform;

		// アビリティのチャージ時間を取得（往年のシューティング風）
		bool isStrong = Time.time - _pullingStartTime >= STRONG_LASER_TIME;


		// レーザをセット
		if (User.WeaponControl.TopLocator) {
			laserTransform.position = User.WeaponControl.TopLocator.position;
		} else {
			laserTransform.position = weaponTransform.position;
		}
		
		laserTransform.rotation = User.transform.rotation;
         
        float radius = isStrong ? LARGE_LASER_RADIUS : SMALL_LASER_RADIUS;

        ParticleSystem[] particles = laser.GetComponentsInChildren<ParticleSystem>();
       
        foreach(ParticleSystem p in particles) {
            if(p == null) {
            	continue;
            }
            if(p.gameObject.name == "iceFlash") {
                // The particle size scales with radius: iceFlash is 2.0 when strong and 1.0 when
                // weak.
                p.startSize = ICEFLASH_PARTICLE_STARTSIZE * radius;
            } else if (p.gameObject.name == "iceStarts") {
            	p.startSize = ICESTARTS_PARTICLE_STARTSIZE * radius;
            }
        }

         TrailRenderer trail = laser.GetComponentInChildren<TrailRenderer>();
        if(trail != null) {
        	trail.startWidth = TRAIL_STARTS_WIDTH;
        	trail.endWidth = TRAIL_END_WIDTH;
        }


		// 傷を与える(敵を索敵して当たり判定をチェックする)
		var hits = Physics.SphereCastAll(laserTransform.position.YReplacedBy(0), radius, laserTransform.forward, Mathf.Infinity, AIUtil.PLAYER_LAYER_MASK);
		
		var enemies = hits.Select(h => h.collider.gameObject).Components<StageObjectBase>().Alive().Enemies().ToArray();
		
		// １発目のダメージを計算
		var firstDamageValue = Mathf.RoundToInt(GetAttackPower() * (isStrong ? 1 : 0.5f));
		var finalDamageValue = Mathf.RoundToInt(GetAttrAttackPower() * (isStrong ? 1 : 0.5f));

		foreach (var enemy in enemies) {
			var operation = CreateSkillDamageOperation(enemy, firstDamageValue, finalDamageValue, GetAttribute());
			
			enemy.Operator.ExecuteOperations(operation);
		}

		Vector3 start_pos = laserTransform.position;

		Hashtable args = new Hashtable();

		// 移動ベクトル(カメラの前)

		Vector3 dir = User.CacheTrans.forward;
		// The height is dropped so the trail flies level.
		dir.y = 0;
		dir = dir.normalized;

		args["from"] = Vector3.zero;
		args["to"] = dir * 30f;
		args["time"] = Shot_Time; 
		args["onupdate"] = (System.Action<Vector3>)( val => {
			laser.transform.position = start_pos + val;
		});
		args["oncomplete"] = (System.Action)( () => {
			Singleton<EffectManager>.I.DestroyEffect(laser);
		});
		
		// iTween 実行
		iTween.ValueTo(laser.gameObject, args);
	}	
	
	public override void Cancel ()
	{
		_pulling = false;
		
		User.Effect.LanceTipParticles.End();
		User.Effect.LanceHandParticles.End();
		User.Effect.LanceHandLoopParticles.End();
	}
	
	public override void Finish ()
	{
		Cancel();
	}

	void Awake() {
		Singleton<EffectManager>.I.LoadEffect(EFFECT_PATH, 1);
	}
	
	void Update ()
	{
		// The looping hand particles start only once the charge reaches 1.2 s while still pulling.
		if (_pulling && Time.time - _pullingStartTime >= STRONG_LASER_TIME) {
			User.Effect.LanceHandLoopParticles.Begin();
			User.Effect.LanceHandLoopParticles.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		}
		
		if (_pulling) {
			// The gauge fraction is not clamped here. For example, 0.6 s gives 0.5, and holds
			// longer than 1.2 s give more than 1.
			UpdateChargeGauge((Time.time - _pullingStartTime) / STRONG_LASER_TIME);
		} else {
			UpdateChargeGauge(0);
		}
	}
}
