/*
 * A sling skill that fires a lance sliding along the ground in the user's facing direction. When
 * the lance hits a stage object it explodes and damages every living enemy within
 * SPLASH_ATTACK_RADIUS of that object. shoot_num counts lances in flight, and DontFinishSlingSkill
 * reports true while it is above zero, so the skill stays active until each lance has collided or
 * run out its travel time. While the skill is ready, Pull and Update keep the pulling effect
 * chasing the user's primary hand; otherwise Update calls Cancel, which ends it. LoadEffect loads
 * the two effect paths and OnDestroy unloads them.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class SlingSkill_Lancebirst : SlingSkillBase
{
	readonly string BIGBANG_EFFECT_PATH = "Effects/Sling_Skill/prefab/Lance_BigBang";
	readonly string LANCE_EFFECT_PATH = "Effects/Sling_Skill/prefab/Throw_Lance";

	const float ROAD_TIME = 3.0f;
	const float MAX_HEIGHT = 1.5f;
	const float MIN_RANGE = 1.0f;
	const float MAX_RANGE = 12.0f;
	const float TARGET_HEIGHT = 0.25f;
	const float SPLASH_ATTACK_RADIUS = 2.5f;
	const float SPEED = 14.0f;

	/// <summary>
	/// Lances still in flight. Shoot increments it; the collision handler or the tween's completion
	/// callback decrements it.
	/// </summary>
	int shoot_num;

	public override SKILL_LAUNCH_TYPE LaunchType
	{
		get { return SKILL_LAUNCH_TYPE.CONTINUOUS; }
	}

	public override SKILL_EFFECT_TYPE EffectType
	{
		get { return SKILL_EFFECT_TYPE.DAMAGE; }
	}

	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}
	protected override void LoadEffect()
	{
		Singleton<EffectManager>.I.LoadEffect(BIGBANG_EFFECT_PATH, 5);
		Singleton<EffectManager>.I.LoadEffect(LANCE_EFFECT_PATH, 5);
	}

	public override ICurve Curve
	{
		get { return null; }
	}

	public override bool DontFinishSlingSkill
	{
		get
		{
			return (0 < shoot_num);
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
		if (IsReadyToShoot)
		{
			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		}
	}

	public override void Shoot(ICurve curve, int? randomSeed)
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Burst);
		++shoot_num;
		EffectBase effect = Singleton<EffectManager>.I.CreateEffect(LANCE_EFFECT_PATH);
		SlingSkillBullet bullet = effect.GetComponent<SlingSkillBullet>();
		// The travel tween is stopped first, so the lance no longer moves. The explosion and the
		// splash sphere are centred on the struck object, not on the lance.
		bullet.OnCollidedEvent = delegate(StageObjectBase obj) {
			iTween.Stop(bullet.gameObject);
			Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_BombExpose);
			Singleton<EffectManager>.I.CreateEffect(BIGBANG_EFFECT_PATH, obj.CacheTrans.position, Quaternion.identity);
			int attackPower = Mathf.RoundToInt(GetAttackPower());
			int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
			
			Sphere splasheSphere = new Sphere(obj.CacheTrans.position, SPLASH_ATTACK_RADIUS);
			
			// Only enemies that are not dead take damage. Each gets one operation built from the
			// rounded attack values, e.g. an attack power of 12.6 becomes 13.
			var splashedTargets = StageObjectUtils.StageObjectsIntersectsWith(splasheSphere).Where((o) => {
				return (o.IsEnemy && !o.IsDead);
			});
			foreach (StageObjectBase enemy in splashedTargets) {
				Operation splashDamage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower,GetAttribute());
				enemy.Operator.ExecuteOperations(splashDamage);
			}
			
			Singleton<EffectManager>.I.DestroyEffect(effect);
			effect = null;
			bullet.Clear();
			--shoot_num;
		};
		// The facing direction is flattened onto the XZ plane and normalized, so the lance travels
		// horizontally at full SPEED even if the user is tilted.
		Transform bulletTransform = bullet.transform;
		Vector3 dir_xz = User.CacheTrans.forward;
		dir_xz = new Vector3(dir_xz.x, 0.0f, dir_xz.z);
		dir_xz = dir_xz.normalized;
		bulletTransform.position = User.CacheTrans.position;
		bulletTransform.localRotation = User.CacheTrans.localRotation;
		Hashtable args = new Hashtable();
		args["from"] = 0.0f;
		args["to"] = ROAD_TIME;
		args["time"] = ROAD_TIME;
		// The tween drives t from 0 to ROAD_TIME over ROAD_TIME seconds, and t is used only for
		// the gauge fraction. Movement uses Time.deltaTime, so with no hit the lance covers about
		// 14 × 3 = 42 units.
		args["onupdate"] = (System.Action<float>)((float t) => {
			UpdateChargeGauge(t / ROAD_TIME, false);
			bulletTransform.position += dir_xz * Time.deltaTime * SPEED;
		});
		// Runs when the lance travels its full time without a hit: the gauge is reset, the counter
		// is released and the lance effect is destroyed.
		args["oncomplete"] = (System.Action)(() => {
			UpdateChargeGauge(0.0f, false);
			--shoot_num;
			Singleton<EffectManager>.I.DestroyEffect(effect);
		});
		iTween.ValueTo(bullet.gameObject, args);
		bullet.Clear();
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
	/// Runs every frame, so the pulling effect keeps following the primary hand while the skill is
	/// ready and is ended as soon as it is not.
	/// </summary>
	private void Update()
	{
		if(IsReadyToShoot){
			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		} else {
			Cancel();
		}
	}
	
	private void OnDestroy()
	{
		if (null != Singleton<EffectManager>.I)
		{
			Singleton<EffectManager>.I.UnloadEffect(BIGBANG_EFFECT_PATH, false);
			Singleton<EffectManager>.I.UnloadEffect(LANCE_EFFECT_PATH, false);
		}
	}
}
