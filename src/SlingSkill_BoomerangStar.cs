/*
 * Throws an object with the base ThrowObject behaviour. Where it hits the ground, it fires COUNT
 * projectiles outward in directions spaced evenly around the vertical axis. PrepareAssets must
 * succeed first: it takes the bullet prefab and a parameter asset from AssetMap, registers the
 * prefab with EffectManager, and reads COUNT from the parameter. Each projectile travels linearly
 * for DURATION seconds and damages whatever it collides with. Its particle renderers are shown
 * only while it lies on the camera's facing side. shoot_num holds the skill open until every
 * projectile's flight completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlingSkill_BoomerangStar : SlingSkill_ThrowObject
{
	const float DURATION = 3.0f;
	
	const float SPEED = 15f;
	
	GameObject shuriken_prefab;
	
	int starCount;

	int shoot_num;

	readonly string BULLET_PATH = "Effects/Sling_Skill/prefab/Boomerang";
	
	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS; } }
	
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
	
	public override string EFFECT_WORLD_PATH { get {return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }}
	
	/// <summary>
	/// Set from the parameter asset in PrepareAssets. It sets both how many projectiles are fired
	/// and the angle between them.
	/// </summary>
	public int COUNT { get{ return starCount; } set{ starCount = value; } }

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
	
	/// <summary>
	/// These keys are the names looked up in AssetMap and in the parameter asset. They are virtual
	/// so subclasses can read different entries.
	/// </summary>
	virtual protected string parameterKey
	{
		get { return "param"; }
	}

	virtual protected string bulletPath
	{
		get { return "bulletPath"; }
	}

	virtual protected string starCountParam
	{
		get { return "starCount"; }
	}

	/// <summary>
	/// Returns false if the prefab is missing, if registration fails (assets are unprepared first),
	/// or if the parameter asset is missing. COUNT is set only when all three checks pass.
	/// </summary>
	public override bool PrepareAssets()
	{
		shuriken_prefab = this.AssetMap.GetAsset<GameObject>(bulletPath);
		
		var param = this.AssetMap.GetAsset<SlingSkillParameter>(parameterKey);
		
		if (null == shuriken_prefab)
		{
			return false;
		}
		
		if (!Singleton<EffectManager>.I.RegisterEffect(shuriken_prefab, BULLET_PATH, 1))
		{
			this.UnprepareAssets();
			return false;
		}
		
		if (null == param)
		{
			return false;
		}
		
		// The float parameter is truncated to an int, so for example 4.9 becomes 4.
		COUNT = (int)param.GetFloatParam(starCountParam);
		
		return true;
	}
	
	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Tornado);

		base.CreateHitGroundEffect(hit_pos);
		
		// Both components come from [0, 360), so the first direction always lies in the quadrant
		// where x and z are non-negative before normalizing.
		var dir = new Vector3((Random.Range (0f, 360)), 0.0f, (Random.Range (0f, 360))).normalized;
		// Step angle between shots; for example COUNT = 4 gives 90 degrees. If COUNT is 0, the
		// float division yields infinity and the loop below runs no times.
		var rot = Quaternion.AngleAxis (360f/COUNT, Vector3.up);
		for(int i=0; i<COUNT; ++i)
		{
			ShootShuriken(hit_pos, dir);
			dir = (rot * dir);
		}
	}
	
	
	/// <summary>
	/// Damage comes only from the projectiles' collision callbacks, so the base ground-impact
	/// damage is turned off.
	/// </summary>
	protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies) {}
		

	protected void ShootShuriken (Vector3 start_pos, Vector3 dir)
	{
		Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Shuriken);
		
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
		// The projectile takes the user's rotation, not the rotation of its own direction of
		// travel.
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
			bulletTransform.position = origin_pos + (dir * t * SPEED);
			var camDir = bulletTransform.position - camera_trans.position;
			var camUp = Vector3Utils.ProjectOnPlane(camera_trans.forward, Vector3.up);
			// The dot product is positive when the camera-to-projectile direction, flattened to
			// the horizontal plane, is within 90 degrees of the camera's flattened forward.
			// Projectiles behind the camera have their particles hidden.
			var render_visible = (Vector3.Dot(camUp.normalized, Vector3Utils.ProjectOnPlane(camDir, Vector3.up).normalized) > 0);
			foreach (var particle in particles) if (particle != null) particle.renderer.enabled = render_visible;
		});
		hash["easetype"] = iTween.EaseType.linear;
		hash["oncomplete"] = (System.Action)(() =>
		{
			--shoot_num;
			// Renderers are switched back on before destruction, so the particle state is not left
			// hidden.
			foreach (var particle in particles) if (particle != null) particle.renderer.enabled = true;
			Destroy(effect);
			
			bullet.Clear();
		});

		iTween.ValueTo(bullet.gameObject, hash);
	}
}
