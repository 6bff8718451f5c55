/*
 * Base for sling skills that summon a monster, which runs straight ahead from the user's feet and
 * damages what it collides with. PrepareAssets loads the monster prefab, hit effect, sound
 * parameters and timing values. Shoot then instantiates a monster, wires its collision damage and
 * drives its movement with an iTween value tween. shoot_num counts monsters still on the road, and
 * shoot_lock blocks pulls until INTERVAL_TIME has passed for the newest one. shoot_serial lets
 * only the newest monster update the lock and gauge. Subclasses choose the sound and animation
 * through PlaySE and PlayAnimation.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;


public abstract class SlingSkill_SummonMonster : SlingSkillBase
{
    private float INTERVAL_TIME = 1.5f;
    private float ROAD_TIME = 3.5f;
    private float SPEED;

    SlingSkillParameter m_parameter;
    protected SEParameter m_separameter = null;

    protected SlingSkill_SummonMonster()
    {
    }
    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; } }

    public override SKILL_EFFECT_TYPE EffectType
    {
        get { return SKILL_EFFECT_TYPE.DAMAGE; }
    }

    public override string EFFECT_WORLD_PATH
    {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_fire_01"; }
    }
    virtual protected string EFFECT_PATH
    {
        get { return "Effects/bullet/new_bullet/summon_monster"; }
    }
    virtual protected string HIT_EFFECT_PATH
    {
        get { return "Effects/Sling_Skill/prefab/monster_hit"; }
    }
	
    protected string parameterKey { get { return "param"; } }
    protected string effectKey { get { return "monster"; } } 
    protected string hitEffectKey { get { return "hit"; } }
    protected string seKey { get { return "se"; } }
	
    public SEParameter m_SEParameter
    {
    	get { return m_separameter; }
    }
	
    public override bool PrepareAssets()
    {
        monster_prefab = AssetMap.GetAsset<GameObject>(effectKey);
        var hit_effectPrefab   = AssetMap.GetAsset<GameObject>(hitEffectKey);
		m_separameter = AssetMap.GetAsset<SEParameter>(seKey);
		m_parameter = AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

        if (monster_prefab == null) 
			return false;

        // A failed hit-effect registration is only logged; preparation continues.
        if (!Singleton<EffectManager>.I.RegisterEffect(hit_effectPrefab, HIT_EFFECT_PATH, 8))
        {
            Debug.LogError("Failed Regist hit effect :" + this);
        }

        // The parameter and sound assets are both required; the monster prefab is checked earlier,
        // before any registration.
        if (m_parameter == null)
            return false;
        if (m_separameter == null)
            return false;

        INTERVAL_TIME = m_parameter.GetFloatParam("INTERVAL_TIME");
        ROAD_TIME = m_parameter.GetFloatParam("ROAD_TIME");
		SPEED = m_parameter.GetFloatParam("SPEED");

        return true;
    }

    public override void UnprepareAssets()
    {
    }
	
    /// <summary>
    /// True while any summoned monster is still moving, so the skill stays active until the last
    /// one finishes its run.
    /// </summary>
    public override bool DontFinishSlingSkill { get { return shoot_num > 0; } }

    public override ICurve Curve { get { return null; } }

    public override bool ShowEndPoint
    {
        get
        {
            return false;
        }
    }

    public override void Pull ()
    {
        if (IsReadyToShoot)
        {
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
    }

    public override bool IsPullEnable()
    {
        // Pulling is blocked during the first INTERVAL_TIME of the newest summon.
        return !shoot_lock;
    }
	
	protected virtual void PlayMonsterSE(string path)
	{
		// Plays the clip only when the sound asset returns one for this key.
		AudioClip se = m_separameter.GetClip(path);
		if(se != null)
		{
			Singleton<Sounds>.I.PlaySE(m_separameter.GetClip(path));
		}
	}
	
	protected virtual void PlaySE()
	{
	
	}
	
	protected virtual void PlayAnimation(Animator anim)
	{
		if( anim == null )
			return;
	}

    public override void Shoot(ICurve curve, int? randomSeed)
    {
		shoot_num++;
		shoot_lock = true;
		// Each shot takes a new serial; callbacks compare it with shoot_serial, so older monsters
		// stop touching the shared lock and gauge once a newer one is fired.
		var serial = ++shoot_serial;
		PlaySE();
        var effect = Instantiate(monster_prefab) as GameObject;
		
		var anim = effect.gameObject.GetComponentInChildren<Animator>();
		PlayAnimation(anim);

        var bullet = effect.GetComponent<SlingSkillBullet>();
        // Attack power is read at collision time, and Clear is called on the bullet after each hit
        // it reports.
        bullet.OnCollidedEvent = enemy =>
        {
            var attackPower = Mathf.RoundToInt(GetAttackPower());
            var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
            var damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute(), null);
            enemy.Operator.ExecuteOperations(damage);
            bullet.Clear();
        };

        var bulletTransform = bullet.transform;
        var origin_pos = User.CacheTrans.position;
        // The monster starts at the user's position flattened to y = 0 and takes the user's local
        // rotation.
        origin_pos = new Vector3(origin_pos.x, 0, origin_pos.z);
        var dir_xz = User.CacheTrans.forward;
        bulletTransform.position = origin_pos;
        bulletTransform.localRotation = User.CacheTrans.localRotation;

        var ht = new Hashtable();
        ht["name"] = "shoot";
        ht["from"] = 0f;
        // Tweens from 0 to ROAD_TIME over ROAD_TIME seconds with linear easing, so t equals the
        // elapsed seconds.
        ht["to"] = ROAD_TIME;
        ht["time"] = ROAD_TIME;
        ht["onupdate"] = new Action<float>(t =>
        {
            // Distance travelled = t × SPEED; e.g. SPEED 4 over ROAD_TIME 3.5 moves the monster 14
            // units.
            bulletTransform.position = origin_pos + dir_xz * t * SPEED;
			if (serial == shoot_serial) shoot_lock = t < INTERVAL_TIME;
            // Gauge = t / INTERVAL_TIME, e.g. 0.75 / 1.5 = 0.5; the value keeps rising past 1
            // after INTERVAL_TIME.
            if (serial == shoot_serial) UpdateChargeGauge(t / INTERVAL_TIME);
        });
        ht["easetype"] = iTween.EaseType.linear;
        ht["oncomplete"] = new Action(() =>
        {
			// Every finishing monster decrements shoot_num, but only the newest one may release
			// the lock.
			shoot_num --;
			if (serial == shoot_serial) shoot_lock = false;
            Destroy(effect);
            bullet.Clear();
        });
        iTween.ValueTo(bullet.gameObject, ht);
    }
	
	int shoot_num;
	bool shoot_lock;
	int shoot_serial;
	
    public override void Cancel()
    {
        User.Effect.BladePulling.End();
    }

	public override void Finish()
	{
		// Finish only ends the pulling effect; monsters already on the road keep moving.
		Cancel();
	}
	
	GameObject monster_prefab;

    void Update()
    {
        // Repeats Pull's start logic every frame and cancels the pulling effect whenever no shot
        // is ready.
        if (IsReadyToShoot)
        {
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
        else
        {
            Cancel();
        }
    }
}
