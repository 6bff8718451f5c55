/*
 * Runs the same straight ground shot as SlingSkill_RoadBase and adds a cooldown display. Each
 * Shoot starts a coroutine that clears is_enable_shoot for LIMIT_TIME and records the start time,
 * and Update fills the charge gauge from that time rather than from the travel tween. Collision
 * damage, the shot counter that keeps the sling skill alive, and the iTween-driven movement work
 * as in the road base.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// スキル: ダブルスラッシュ
/// </summary>
public class SlingSkill_RoadHeightBase : SlingSkillBase{
	virtual public string SkillLaunchSE
	{
		get{ return string.Empty; }
	}
	
	virtual public string SkillHitSE
	{
		get{ return Singleton<Sounds>.I.SkillSE.Skill_Icicle_edge; }
	}
	
	private const float ROAD_TIME = 1.7f;
	private const float MAX_HEIGHT = 1.5f;
	private const float SPLASH_ATTACK_RADIUS = 2.5f;
	private const float SPEED = 12.0f; 
	private const float SHOOT_INTERVAL = 0.3f;
	private const float LIMIT_TIME = 0.7f;
	
	private const int CACHE_NUM = 8;
	
	protected float _shootTime = 0;
	 
	private float ShootStartTime;

	EffectBase snowstrom;
	
	private int shoot_num = 0;
	
	bool is_enable_shoot = true;
	
	override public SKILL_LAUNCH_TYPE LaunchType
	{
		get{ return SKILL_LAUNCH_TYPE.CHARGE_WAIT; }
	}
	
	override public SKILL_EFFECT_TYPE EffectType
	{
		get{ return SKILL_EFFECT_TYPE.DAMAGE; }
	}
	
	/// <summary>
	/// スキルに使われるエフェクト群のパス
	/// </summary>
	override public string EFFECT_WORLD_PATH {
		get{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// スキルに使われるエフェクトのパス
	/// </summary>
	virtual protected string EFFECT_PATH {
		get{
			return string.Empty;
		}
	}
	override protected void LoadEffect ()
	{
		Singleton<EffectManager>.I.LoadEffect (EFFECT_PATH, CACHE_NUM);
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
	
	public override bool ShowEndPoint
	{
		get
		{
			return false;
		}
	}
	/// <summary>
	/// Shoot starts this by name, so renaming the method without changing that string stops the
	/// cooldown from running.
	/// </summary>
	IEnumerator ShootLimitTIme()
	{
		is_enable_shoot = false;
		ShootStartTime = Time.time;
		
		// A Shoot within 0.7 s starts a second coroutine that resets ShootStartTime, but the first
		// coroutine still sets is_enable_shoot back to true 0.7 s after the first shot.
		yield return new WaitForSeconds ( LIMIT_TIME);
		is_enable_shoot = true;
		yield break;
	}
	
	public override void Shoot (ICurve curve, int? randomSeed)
	{
		StartCoroutine("ShootLimitTIme");
		
		shoot_num += 1;
		
		var go = Singleton<EffectManager>.I.CreateEffect( EFFECT_PATH );
		if( SkillLaunchSE != string.Empty ){
			Singleton<Sounds> .I .PlaySkillSE (SkillLaunchSE);
		}
		var bullet = go.GetComponent<SlingSkillBullet>();
		
		bullet.OnCollidedEvent = target => {
			var attack_power = Mathf.RoundToInt(GetAttackPower());
			var attr_attack_power = Mathf.RoundToInt(GetAttrAttackPower());
			
			var op = CreateSkillDamageOperation(target, attack_power, attr_attack_power, GetAttribute());
			// Only a non-null, living target receives the damage, and the bullet is cleared after
			// every reported hit either way.
			if (target != null && !target.IsDead) {
				target.Operator.ExecuteOperations(op); 
			}
			bullet.Clear();
		};
		
		// 実際の移動処理
		var bulletTransform = bullet.transform;
		Vector3 origin_pos = (User.CacheTrans.position);
		origin_pos = new Vector3(origin_pos.x,0,origin_pos.z);
		Vector3 dir_xz = (User.CacheTrans.forward);
		bulletTransform.position = origin_pos;
		
		var args = new Hashtable();
		var old_se_play_time = 0f;
		args["name"] = "shoot";
		args["from"] = 0f;
		args["to"] = ROAD_TIME;
		args["time"] = ROAD_TIME;
		args["onupdate"] = new System.Action<float>(t =>
		                                            {
			// Here t is the elapsed seconds, so the bullet ends 1.7 × 12 = 20.4 units along the
			// user's forward, and there is no gauge update here because Update drives the gauge.
			bulletTransform.position = origin_pos + dir_xz * t * SPEED;
			if( t - old_se_play_time >= 0.29f ){
				old_se_play_time = t;
				if( SkillHitSE != string.Empty ){
					Singleton<Sounds>.I.PlaySkillSE ( SkillHitSE );
				}
			}
		});
		args["easetype"] = iTween.EaseType.linear;
		args["oncomplete"] = new System.Action(() =>
		                                       {
			// Lowering the counter lets DontFinishSlingSkill turn false once every shot in flight
			// has finished.
			shoot_num -= 1;
			go.Stop();
			Singleton<EffectManager>.I.DestroyEffect(go);
			bullet.Clear();
		});
		iTween.ValueTo(bullet.gameObject, args);
	}

	public override void Finish ()
	{
		Cancel ();
	}
	
	/// <summary>
	/// Runs every frame, so 0.35 s after a shot the gauge shows 0.35 / 0.7 = 0.5, and outside the
	/// cooldown it is held at 1.
	/// </summary>
	private void Update(){
		if( !is_enable_shoot ){
			UpdateChargeGauge( ( Time.time - ShootStartTime ) / LIMIT_TIME, false );
		}else{
			UpdateChargeGauge( 1, false);
		}
	}
}
