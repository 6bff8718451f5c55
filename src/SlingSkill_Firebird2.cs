/*
 * Charge-wait damage skill that launches a bird prefab as a bullet. Shoot spawns the bird, sets
 * its collision callback to apply skill damage, and drives it with an iTween value from 0 to
 * ROAD_TIME. During the first INTERVAL_TIME seconds of the newest shot, shoot_lock blocks pulling
 * while the charge gauge refills. shoot_num keeps the skill from finishing while any bird is still
 * alive, and Update switches the blade-pulling effect each frame.
 */
using UnityEngine;
using System.Collections;

public class SlingSkill_Firebird2 : SlingSkillBase
{
    private const float INTERVAL_TIME = 1.5f;
	private const float ROAD_TIME = 3.5f;
	private const float TARGET_HEIGHT = 0.25f;
	private const float SPLASH_ATTACK_RADIUS = 2.5f;
    /// <summary>
    /// Because SPEED is zero, the onupdate step keeps the bird at its start point for the whole
    /// flight.
    /// </summary>
    private const float SPEED = 0.0f;
	
	private Object bird_prefab;
	private int shoot_num = 0;
    private bool shoot_lock = false;
    /// <summary>
    /// Each Shoot raises this counter and its callbacks capture the value, so only the latest shot
    /// changes the lock and the gauge.
    /// </summary>
    private int shoot_serial;
    private readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/fire_bird_2";

	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; } }	// 攻撃の仕方
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }				// 効果の内容
	
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_fire_01"; } }
	protected virtual string EFFECT_BULLET_PATH { get { return "Effects/bullet/new_bullet/bullet_fire";} }
	
	public override bool PrepareAssets()
	{
		// bird
		bird_prefab = AssetMap.GetAsset("Bird");
		// Returns false when the asset map has no "Bird" entry.
		if( null == bird_prefab )
			return false;

		return true;
	}

	public override void UnprepareAssets()
	{
	}
	
	/// <summary>
	/// Replaces any prefab from PrepareAssets with the one loaded from EFFECT_PATH.
	/// </summary>
	protected override void	LoadEffect()
	{
                // bird
                bird_prefab = Resources.Load(EFFECT_PATH);
        }

	/// <summary>
	/// Stays true from the increment in Shoot until each bird's oncomplete decrements it.
	/// </summary>
	public override bool DontFinishSlingSkill { get { return shoot_num > 0; } }
	public override ICurve	Curve { get { return null; } }	// 曲線（放物線、ベジェ、null)
	public override bool ShowEndPoint { get { return false; } }	// 着弾位置の表示の有無
	
	public override void 	Pull()
	{ 
		if (IsReadyToShoot)
		{
			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		}
	}
    public override bool IsPullEnable()
    {
        return !shoot_lock;
    }
	public override void	Shoot(ICurve curve, int? randomSeed)
	{
		shoot_num++;
		shoot_lock = true;
		var serial = ++shoot_serial;
		
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Phenix_Fly);
		
		GameObject effect = Instantiate(bird_prefab) as GameObject;
	    var chenge_shader = Shader.Find("Custom/UnlitRarefy");

	         foreach (SkinnedMeshRenderer smr in effect.transform.GetComponentsInChildren<SkinnedMeshRenderer>())
	         {
	             foreach (Material mat in smr.sharedMaterials)
	             {
	                 if (mat == null)  continue;
	                 if(mat.shader == null)  continue;
					if(mat.shader.name == "Custom/UnlitRarefy") mat.shader = chenge_shader;
	             }
	         }
	
		var bullet = effect.GetComponent<SlingSkillBullet>();
		bullet.OnCollidedEvent = delegate(StageObjectBase obj)
		{
			Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Phenix_Hit);
			// Each collision builds one damage operation from the rounded attack and attribute
			// powers.
			int attack = Mathf.RoundToInt(GetAttackPower());
			int attr = Mathf.RoundToInt (GetAttrAttackPower ());
			{
                Operation operation = CreateSkillDamageOperation(obj, attack, attr, GetAttribute(), null);
				obj.Operator.ExecuteOperations (new[]{operation});
			}

			bullet.Clear();
				return;
		};

		var bulletTransform = bullet.transform;
		var origin_pos = User.CacheTrans.position;
		// The Y position is zeroed so the bird starts at ground level under the user.
		origin_pos = new Vector3 (origin_pos.x, 0.0f, origin_pos.z);
		var dir_xz = User.CacheTrans.forward;
		bulletTransform.position = origin_pos;
		bulletTransform.localRotation = User.CacheTrans.localRotation;
		{
			var h = new Hashtable();
			h["name"] = "shoot";
			h["from"] = 0.0f;
			h["to"] = ROAD_TIME;
			h["time"] = ROAD_TIME;
			h["onupdate"] = (System.Action<float>)(t =>
			{
				bulletTransform.position = origin_pos + dir_xz * t * SPEED;
                // For example, at t=0.75 the gauge shows 0.5 and the lock holds. From t=1.5 the
                // lock opens, and the gauge passes 1 until t=3.5.
                if (serial == shoot_serial) shoot_lock = t < INTERVAL_TIME;
                if (serial == shoot_serial) UpdateChargeGauge(t/INTERVAL_TIME, false);
				return;
			});
			h["easetype"] = iTween.EaseType.linear;
			h["oncomplete"] = (System.Action)delegate()
			{
				// Runs after ROAD_TIME. An older shot finishing here leaves a newer shot's lock
				// untouched.
				shoot_num--;
                if (serial == shoot_serial) shoot_lock = false;
				GameObject.Destroy(effect);
				bullet.Clear();
				return;};
			iTween.ValueTo(bullet.gameObject,h);
		}
	}
	
	public override void	Cancel()
	{
		User.Effect.BladePulling.End();
	}
	
	/// <summary>
	/// Finishing only ends the pulling effect, through Cancel.
	/// </summary>
	public override void	Finish()
	{
		Cancel();
	}
	
		private void Update()
	{
		// While ready, the pulling effect is kept on and made to follow the primary hand.
		// Otherwise it is ended.
		if ( IsReadyToShoot )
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
