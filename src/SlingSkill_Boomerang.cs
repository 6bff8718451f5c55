/*
 * Fires one projectile per Shoot from the user's position, dropped to ground height, and moves it
 * in a straight line along the user's forward direction for DURATION seconds through
 * iTween.ValueTo. A target the projectile collides with takes skill damage built from the attack
 * and attribute power, rounded to integers. shoot_num counts projectiles that have not finished
 * their flight, and DontFinishSlingSkill keeps the skill open while it is above zero. Pull and
 * Update keep the blade-pulling effect chasing the user's primary hand while the skill is ready to
 * shoot; otherwise Update calls Cancel, which ends that effect.
 */
using UnityEngine;
using System.Collections;

public class SlingSkill_Boomerang : SlingSkillBase
{
	const float DURATION = 3.0f;
	
	const float SPEED = 15f;
	
	Object shuriken_prefab;
	
	readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/Boomerang";
	
	int shoot_num;
	
	/// <summary>
	/// Continuous launch means the skill stays active for more than one Shoot; shoot_num tracks
	/// each projectile separately.
	/// </summary>
	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS; } }
	
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
	
	public override string EFFECT_WORLD_PATH { get {return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }}
	
	protected override void LoadEffect()
	{
		shuriken_prefab = Resources.Load(EFFECT_PATH);
	}
	
	public override ICurve Curve { get { return null; } }
	
	public override bool DontFinishSlingSkill
	{
		get
		{
			return shoot_num > 0;
		}
	}
	
	public override bool ShowEndPoint
	{
		get
		{
			return false;
		}
	}
	
	public override void Pull()
	{
		if( IsReadyToShoot )
		{
			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget( User.PrimaryHand );	
		}	
	}

	public override void Shoot(ICurve curve, int? randomSeed)
	{
		ShootShuriken(User.CacheTrans.forward);
	}
		
	protected void ShootShuriken (Vector3 dir)
	{
		Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Shuriken);
		
		// The count rises before the projectile exists and falls only in the oncomplete callback,
		// so it covers the whole flight time.
		++shoot_num;
		
		// 一時オブジェクトの作成
		var effect = Instantiate(shuriken_prefab) as GameObject;
		
		var bullet = effect.GetComponent<SlingSkillBullet>();
		bullet.OnCollidedEvent = target =>
		{
			// Power is read when the hit happens, not when the projectile is fired, so buffs
			// applied during the flight count.
			var attackPower = Mathf.RoundToInt(GetAttackPower());
			var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
			
			var skillDamage = CreateSkillDamageOperation(target, attackPower, attr_attackpower, GetAttribute());
			target.Operator.ExecuteOperations(skillDamage);

			bullet.Clear();
		};
		
		var bulletTransform = bullet.transform;
		
		var origin_pos = User.CacheTrans.position;
		// Height is forced to 0 so that the projectile slides along the ground whatever the user's
		// current height.
		origin_pos = new Vector3(origin_pos.x, 0.0f, origin_pos.z);
		
		bulletTransform.position = origin_pos;
		bulletTransform.localRotation = User.CacheTrans.localRotation;
		
		var hash = new Hashtable();
		hash["name"] = "shoot";
		hash["from"] = 0f;
		hash["to"] = DURATION;
		hash["time"] = DURATION;
		hash["onupdate"] = (System.Action<float>)(t =>
		{
			// t runs linearly from 0 to DURATION, and forward is a unit vector, so the offset
			// grows at SPEED units per second. For example, t = 3 gives 45 units ahead of the
			// start point.
			bulletTransform.position = origin_pos + (dir * t * SPEED);
		});
		hash["easetype"] = iTween.EaseType.linear;
		// At the end of the flight the counter is released and the instance is destroyed. Once
		// every projectile has finished, DontFinishSlingSkill becomes false.
		hash["oncomplete"] = (System.Action)(() =>
		{
			--shoot_num;
			Destroy(effect);
			
			bullet.Clear();
		});

		iTween.ValueTo(bullet.gameObject, hash);
	}
	
	
	public override void Cancel()
	{
		User.Effect.BladePulling.End();
	}
	
	public override void Finish()
	{
		Cancel();
	}
	
	/// <summary>
	/// Runs every frame, so the pulling effect is restarted and retargeted while the skill is ready
	/// and ended as soon as it is not.
	/// </summary>
	void Update()
	{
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
