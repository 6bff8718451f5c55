/*
 * Shared base for blast sling skills. Aiming rebuilds the same power-scaled bounce curve as the
 * blade skill. A shot disables pulling for DESTROY_TIME, leaves a lingering blast effect at the
 * hit point and runs repeated damage on each enemy it is given. Update also drives the charge
 * gauge from the time since the shot. Subclasses change the effect path, sound, hit position, tick
 * count and lifetime through virtual members.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public abstract class SlingSkill_BlastBase : SlingSkill_ThrowObject
{
	const float		MAX_HEIGHT = 1.5f;
	const float		MIN_RANGE = 1.0f;
    const float MAX_RANGE = 12.0f;
    const float TARGET_HEIGHT = 0.25f;
	
    /// <summary>
    /// Set when DestroyBlast starts; Update measures the gauge from it.
    /// </summary>
    float ShootStartTime;
	EffectBase		effect;
    BounceCurve _curve;
	/// <summary>
	/// False from Shoot until DestroyBlast ends, and gates both IsPullEnable and
	/// DontFinishSlingSkill.
	/// </summary>
	bool			is_shoot_enable = true;
	
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; } }

	/// <summary>
	/// Defaults: 15 hits every 0.2 s, about 3 s of damage, with the effect removed after 3.3 s.
	/// </summary>
	protected virtual int ATTACK_NUM { get { return 15; } }
	protected virtual float ATTACK_INTERVAL { get { return 0.2f; } }
	protected virtual float DESTROY_TIME { get { return 3.3f; } }

	/// @override
	public override ICurve Curve
	{
		get{ return this._curve; } 		
	}

    protected override string EFFECT_PATH
    {
        get { return "Effects/Sling_Skill/prefab/SlingSkill_GravityBlast"; }
    }

    protected override float SPLASH_ATTACK_RADIUS
    {
        get{return 4.5f;}
    }

	/// @override
	public override bool IsPullEnable()
	{
		return this.is_shoot_enable;
	}

	/// @override
	public override bool DontFinishSlingSkill
	{
		get{ return this.is_shoot_enable == false;}
	}

    /// <summary>
    /// @override
    /// </summary>
    public override SKILL_LAUNCH_TYPE LaunchType{get{return SKILL_LAUNCH_TYPE.CHARGE_WAIT;} }

	/// @override
	public override void Shoot(ICurve curve,int? randomSeed)
	{
		// Cleared before base.Shoot, so pulling is already locked when the throw begins.
		this.is_shoot_enable = false;
		base.Shoot(curve,randomSeed);

		// StartCoroutine runs DestroyBlast up to its first yield at once, so ShootStartTime is set
		// in this same frame before Update reads it.
		StartCoroutine(DestroyBlast());
	}

	/// -----------------------

	IEnumerator DestroyBlast()
	{
		ShootStartTime = Time.time;
		yield return new WaitForSeconds(DESTROY_TIME);
		
		// Removes whichever effect CreateHitGroundEffect stored last.
		Singleton<EffectManager>.I.DestroyEffect(effect);

		this.is_shoot_enable = true;
	}

    /// ------------------------------------------- override.

    protected virtual void PlaySE() { Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Dragon); }


    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        PlaySE();

		// Goes through a hook so subclasses can move the effect.
		Vector3 pos = this.GetHitEffectPosition(hit_pos);
        effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, pos);
    }

    protected virtual Vector3 GetHitEffectPosition( Vector3 hitpos )
    {
        return hitpos;
    }

    protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
    {
		foreach ( StageObjectBase target in hitEnemies ) {
			StartCoroutine(this.DamageImpl(target));
		}
    }

    IEnumerator DamageImpl(StageObjectBase enemy)
    {
        yield return new WaitForSeconds(0.02f);
        // Powers are read once after the 0.02 s delay, and that single operation is reused for
        // every hit.
        int attackPower = Mathf.RoundToInt(GetAttackPower()); // 攻撃力
        int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower()); // 属性攻撃力
        var damage = CreateSkillDamageOperation(
                                    enemy,
                                    attackPower, attr_attackpower,
                                    this.GetAttribute()); // 属性
        for ( int i = 0; i < ATTACK_NUM; ++i ) {
            // Ends early when the enemy is null or dead; otherwise it hits ATTACK_NUM times.
            if ( enemy == null || enemy.IsDead == true ) break;
            else enemy.Operator.ExecuteOperations(damage);
            yield return new WaitForSeconds(ATTACK_INTERVAL);
        }
    }

    //------------------

	void Update()
	{
		if (IsReadyToShoot) {
            // カーブ仮更新
            var p1 = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MIN_RANGE;
            var p2 = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MAX_RANGE * User.Sling.Power;
            p2.y = TARGET_HEIGHT;
            _curve = new BounceCurve(p1, p2, MAX_HEIGHT * User.Sling.Power, 1, 0f);
            // 引っ張り処理
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        } else {
			this.Cancel();
		}
	
		// The gauge rises from 0 to 1 over DESTROY_TIME, so 1.65 s into a 3.3 s lifetime it reads
		// 0.5. Before any shot it stays full.
		if (!is_shoot_enable) {
			UpdateChargeGauge((Time.time - ShootStartTime) / DESTROY_TIME);	
		} else {
			UpdateChargeGauge(1.0f);	
		}
	}
}
