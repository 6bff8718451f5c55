/*
 * Throws an object with the base ThrowObject behaviour. Where it hits the ground, it fires COUNT
 * projectiles, two by default, in directions spaced evenly around the vertical axis from a random
 * start. The projectile prefab is loaded through Resources with a path chosen by the skill's
 * attack attribute. Each projectile moves linearly for DURATION seconds and damages targets it
 * collides with. Its particles are hidden while it is behind the camera's horizontal facing.
 * shoot_num counts flights in progress and keeps the skill open until all have completed.
 * Subclasses change only COUNT.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlingSkill_SpreadBoomerang : SlingSkill_ThrowObject
{
	const float DURATION = 3.0f;
	
	const float SPEED = 15f;
	
	Object shuriken_prefab;
	
	int shoot_num;
	
	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS; } }
	
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
	
	public override string EFFECT_WORLD_PATH { get {return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }}
	
	/// <summary>
	/// Adds a suffix for six attributes; any other attribute uses the plain path. For example, Fire
	/// gives the path ending in Boomerang_fire.
	/// </summary>
	string EFFECT_PATH
	{
		get
		{
			var path = "Effects/Sling_Skill/prefab/Boomerang";
			var attr = GetAttribute();
			if (attr == AttackAttributes.Fire)
			{
				path += "_fire";
			}
			else if (attr == AttackAttributes.Ice)
			{
				path += "_ice";
			}
			else if (attr == AttackAttributes.Wind)
			{
				path += "_wind";
			}
			else if (attr == AttackAttributes.Thunder)
			{
				path += "_thun";
			}
			else if (attr == AttackAttributes.Shine)
			{
				path += "_ligh";
			}
			else if (attr == AttackAttributes.Dark)
			{
				path += "_dark";
			}
					
			return path;
		}
	}
	
	/// <summary>
	/// Default of 2 gives two projectiles 180 degrees apart. The fixed-count subclasses override
	/// this value.
	/// </summary>
	virtual protected int COUNT { get { return 2; } }
	
	protected override void LoadEffect()
	{
		// The attribute is read when the effect is loaded. A later change of attribute does not
		// switch the already-loaded prefab.
		shuriken_prefab = Resources.Load(EFFECT_PATH);
	}
	
	public override bool DontFinishSlingSkill
	{
		get
		{
			return shoot_num > 0;
		}
	}
	
	public override void Shoot(ICurve curve, int? randomSeed)
	{
		base.Shoot(curve, randomSeed);
	}
	
	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Tornado);

		base.CreateHitGroundEffect(hit_pos);
		
		// Both components come from [0, 360), so the start direction always has non-negative x and
		// z. Later directions are rotated from it.
		var dir = new Vector3((Random.Range (0f, 360)), 0.0f, (Random.Range (0f, 360))).normalized;
		// Step angle of 360/COUNT; with the default 2 this is 180 degrees, so the shots go in
		// opposite directions.
		var rot = Quaternion.AngleAxis (360f/COUNT, Vector3.up);
		for(int i=0; i<COUNT; ++i)
		{
			ShootShuriken(hit_pos, dir);
			dir = (rot * dir);
		}
	}
	
	/// <summary>
	/// Damage is dealt only by the projectile collision callbacks, so the base ground-impact damage
	/// is turned off.
	/// </summary>
	protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies) {}
		

	protected void ShootShuriken (Vector3 start_pos, Vector3 dir)
	{
		Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Shuriken);
				
		// Raised before instantiation and lowered only in oncomplete, so it spans each
		// projectile's full flight.
		++shoot_num;
				
		// 一時オブジェクトの作成
		var effect = Instantiate(shuriken_prefab) as GameObject;
		
		var bullet = effect.GetComponent<SlingSkillBullet>();
		bullet.OnCollidedEvent = target =>
		{
			var attackPower = Mathf.RoundToInt(GetAttackPower());
			var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
			
			var skillDamage = CreateSkillDamageOperation(target, attackPower, attr_attackpower, GetAttribute());
			target.Operator.ExecuteOperations(skillDamage);

			bullet.Clear();
		};
		
		var bulletTransform = bullet.transform;
		
		var origin_pos = start_pos;
		origin_pos = new Vector3(origin_pos.x, 0.0f, origin_pos.z);
		
		bulletTransform.position = origin_pos;
		bulletTransform.localRotation = User.CacheTrans.localRotation;
		
		var hash = new Hashtable();

		var particles = bulletTransform.GetComponentsInChildren<ParticleSystem>();
		var camera_trans = (Singleton<BattleManager>.I.BattleCamera).transform;
		
		hash["name"] = "shoot";
		hash["from"] = 0f;
		hash["to"] = DURATION;
		hash["time"] = DURATION;
		hash["onupdate"] = (System.Action<float>)(t =>
		{
			// Linear motion at SPEED units per second; after the full 3 seconds a projectile is 45
			// units from the impact point.
			bulletTransform.position = origin_pos + (dir * t * SPEED);
			
			var camDir = bulletTransform.position - camera_trans.position;
			var camUp = Vector3Utils.ProjectOnPlane(camera_trans.forward, Vector3.up);
			// A positive dot product means the projectile is within 90 degrees of the camera's
			// flattened forward, so its particles are drawn. Otherwise they are hidden.
			var render_visible = (Vector3.Dot(camUp.normalized, Vector3Utils.ProjectOnPlane(camDir, Vector3.up).normalized) > 0);
			foreach (var particle in particles) if (particle != null) particle.renderer.enabled = render_visible;
		});
		hash["easetype"] = iTween.EaseType.linear;
		hash["oncomplete"] = (System.Action)(() =>
		{
			foreach (var particle in particles) if (particle != null) particle.renderer.enabled = true;
			--shoot_num;
			Destroy(effect);
			
			bullet.Clear();
		});

		iTween.ValueTo(bullet.gameObject, hash);
	}
}
