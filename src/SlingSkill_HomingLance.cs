/*
 * Fires four homing bullets at the nearest living enemy in front of the user, or far straight
 * ahead if there is none. Each bullet that is launched increments shoot_num, and its collision or
 * self-destroy callback decrements it. This keeps DontFinishSlingSkill true until every bullet has
 * resolved. Damage values are read at launch and used later when a bullet hits.
 */
using UnityEngine;
using System.Linq;

public class SlingSkill_HomingLance : SlingSkillBase
{
	readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/arcaneMissileBase";

	int shoot_num = 0;

	int lance_num = 4; 

	public override SKILL_LAUNCH_TYPE LaunchType {
		get { return SKILL_LAUNCH_TYPE.CONTINUOUS; }
	}
	public override SKILL_EFFECT_TYPE EffectType {
		get { return SKILL_EFFECT_TYPE.DAMAGE; }
	}
	public override string EFFECT_WORLD_PATH {
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}

	public override bool DontFinishSlingSkill {
		get {
			return shoot_num > 0;
		}
	}
	
	public override ICurve Curve {
		get {
			return null;
		}
	}

	public override bool ShowEndPoint {
		get {
			return false;
		}
	}

	protected override void LoadEffect() {
        Singleton<EffectManager>.I.LoadEffect(EFFECT_PATH, 20);
    }

    public override void Pull ()
	{

	}

    /// <summary>
    /// Returns the cosine of the angle between the user's facing and the direction to the target,
    /// where 1 means straight ahead.
    /// </summary>
    float CalcDot(Vector3 target_pos, Vector3 own_pos, Vector3 own_dir) {
        return Vector3.Dot((target_pos - own_pos).normalized, own_dir);
    }

    public override void Shoot(ICurve curve, int? randomSeed)
    {
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_3Way);
        // cos(π/12) is about 0.966, so only enemies within 15 degrees either side of the facing
        // qualify.
        var targets = StageObjectManager.I.Characters
                           .Where(c => c.IsEnemy && !c.IsDead && CalcDot(c.CacheTrans.position, User.CacheTrans.position, User.CacheTrans.forward) > Mathf.Cos(Mathf.PI / 12))
                           .ToList<CharacterBase>();
        // The difference in squared distance is cut to an int, so distances that differ by less
        // than 1 compare equal. For example, 4.6 and 4.0 give 0.
        targets.Sort((x, y) =>
        {
            return (int)(Vector3.SqrMagnitude(x.CacheTrans.position - User.CacheTrans.position) - Vector3.SqrMagnitude(y.CacheTrans.position - User.CacheTrans.position));
        });
		CharacterBase target = null; 
		if(targets.Count > 0) {
			target = targets.First();
		}
        // All four lances aim at the same point; their spread comes from the random rotation in
        // LaunchLance.
        for (int i = 0; i < lance_num; ++i)
        {
            // If there is no target, the aim point is 10000 units straight ahead.
            Vector3 tpos = (User.CacheTrans.position + User.CacheTrans.forward * 10000.0f);
            if (target != null)
            {
                Vector3 pos = target.CacheTrans.position;
                // Aims at a quarter of the target's maximum bounds height, at its x and z.
                tpos = new Vector3(pos.x, target.GetMaxBounds().y * 0.25f, target.CacheTrans.position.z);
            }
            LaunchLance(tpos);
        }
    }

	private void LaunchLance(Vector3 pos)
	{
		// Captured at launch, so a later hit uses the power values from the moment of the shot.
		int attackPower = Mathf.RoundToInt(GetAttackPower());
		int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
		EffectBase effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, User.CacheTrans.position, User.CacheTrans.rotation);
       
		HomingBullet bullet = effect.GetComponent<HomingBullet>();
		// If the effect has no HomingBullet, nothing is counted or launched.
		if (bullet != null)
		{
			
			shoot_num++;
			
			float ang = 30;
		
			// Adds a random pitch between -15 and 0 degrees about the bullet's right axis, and a
			// random yaw between -30 and 30 degrees about its up axis.
			bullet.CachedTransform.localRotation = bullet.CachedTransform.localRotation * Quaternion.AngleAxis(Random.Range(-ang * 0.5f, 0), bullet.CachedTransform.right) * Quaternion.AngleAxis(Random.Range(-ang, ang), bullet.CachedTransform.up);
			bullet.CachedTransform.position = User.CacheTrans.position;
            // Every bullet starts at the user's position, raised to a fixed height of 1.5.
            bullet.CachedTransform.SetY(1.5f);
			bullet.target = pos;
			
			bullet.OnCollidedEvent = (hit_obj => {

				// The count goes down on a hit as well as on self-destroy, so each launched bullet
				// releases its count through one of these two paths.
				shoot_num--;
                StageObjectBase stage_obj = hit_obj.GetComponent<StageObjectBase>();

				var operation = CreateSkillDamageOperation(stage_obj, attackPower, attr_attackpower, GetAttribute());
				stage_obj.Operator.ExecuteOperations(operation);

				Singleton<EffectManager>.I.DestroyEffect(effect);
			});

			bullet.OnSelfDestroy = (() => {
				shoot_num--;
				
				Singleton<EffectManager>.I.DestroyEffect(effect);
			});

			bullet.Launch();
		}
	}

	// フッキングエフェクトなどがDestroyEffectされぬままで終了した場合はUnloadGameEffectsで対応できぬため
	void OnDestroy() {
		if(Singleton<EffectManager>.I != null) {
	    	Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH, false);
		}
	}
}
