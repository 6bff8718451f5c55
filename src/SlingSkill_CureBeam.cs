/*
 * Fires a healing projectile straight along the user's forward direction at 14 units per second
 * for up to 4 s. When it touches a living friend or enemy other than the user, every living friend
 * or enemy within 1.5 of the hit point is healed. Shoot builds the bullet and runs BulletImpl on
 * the bullet's component with a callback that spawns the ground effect, heals and destroys the
 * bullet. If nothing is hit before time runs out, the coroutine destroys the effect itself. Pull
 * and Update keep the blade-pulling effect chasing the user's primary hand while the skill is
 * ready and end it otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class SlingSkill_CureBeam : SlingSkillBase
{
	private readonly string LANCE_EFFECT_PATH    = "Effects/Sling_Skill/prefab/CureMissileBase";
	private readonly string CURE_EFFECT_PATH     = "Effects/Sling_Skill/prefab/sacredGround_05";
	private const float ROAD_TIME = 4f;
	private const float BALL_RADIUS   = 0.5f;
	private const float SPLASH_HEAL_RADIUS = 1.5f;
	private const float SPEED = 14f;

	public override SKILL_LAUNCH_TYPE LaunchType
	{
		get
		{
			return SKILL_LAUNCH_TYPE.CONTINUOUS;
		}
	}

	public override SKILL_EFFECT_TYPE EffectType
	{
		get
		{
			return SKILL_EFFECT_TYPE.RECOVER;
		}
	}

	public override string EFFECT_WORLD_PATH
	{
		get
		{
			return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";
		}
	}

	protected override void LoadEffect()
	{
		Singleton<EffectManager>.I.LoadEffect(LANCE_EFFECT_PATH, 5);
		Singleton<EffectManager>.I.LoadEffect(CURE_EFFECT_PATH, 5);
	}

	public override ICurve Curve
	{
		get { return null; }
	}
	public override bool DontFinishSlingSkill
	{
		get { return false; }
	}

	public override bool ShowEndPoint
	{
		get { return false; }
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
		EffectBase effect = Singleton<EffectManager>.I.CreateEffect(LANCE_EFFECT_PATH);
		SlingSkillBullet bullet = effect.GetComponent<SlingSkillBullet>();
		Transform trans = bullet.transform;
		Vector3 dir = User.CacheTrans.forward;
		trans.position = User.CacheTrans.position;
		// Sets the bullet's height to half the y of the user's max bounds.
		trans.SetY(User.GetMaxBounds().y * 0.5f);
		trans.localRotation = User.CacheTrans.localRotation;
		

		//---------

		bullet.StartCoroutine(BulletImpl(trans, dir, effect,
			(obj, hit_pos) =>
			{
				// The heal effect is placed on the ground (y = 0) under the hit point.
				Vector3 heal_pos = new Vector3(hit_pos.x, 0f, hit_pos.z);
				Singleton<EffectManager>.I.CreateEffect(CURE_EFFECT_PATH, heal_pos);

				var splashSphere = new Sphere(hit_pos, SPLASH_HEAL_RADIUS);
				// Unlike the bullet's own hit test, this filter does not exclude the user, so a
				// user inside the 1.5 radius is healed too.
				var hitCharas = splashSphere.StageObjectsIntersectsWith().Where(o => (o.IsEnemy || o.IsFriend) && !o.IsDead);
				var rate = (float)User.WeaponControl.Parameter.Skills[0].rate;
				foreach (var stageObj in hitCharas)
				{
					var chara = stageObj.GetComponent<CharacterBase>();
					// Objects without a CharacterBase, or whose character is dead, are skipped.
					if (chara == null || chara.IsDead)
					{
						continue;
					}
					// Each character recovers round(MaxHP × rate), so characters with different
					// max HP gain different amounts.
					var operation = chara.CreateRecoverOperation(Mathf.RoundToInt(chara.Status.MaxHP * rate));
					chara.Operator.ExecuteOperations(operation);
				}

				// effect is set to null here; the coroutine ends right after OnHit returns, so it
				// does not destroy the same effect a second time.
				Singleton<EffectManager>.I.DestroyEffect(effect);
				effect = null;

				bullet.Clear();
			}));

		bullet.Clear();
	}
	// TIPS : 有効時間中は飛び続け、衝突時に回復
	private IEnumerator BulletImpl(Transform trans, Vector3 dir, EffectBase effect, System.Action<CharacterBase, Vector3> OnHit)
	{
		float time = 0f;

		// Flight is bounded by summed frame time rather than distance: about 4 × 14 = 56 units in
		// total, or about 0.23 units per frame at 60 fps, checked each frame with a 0.5 radius
		// sphere.
		while (time < ROAD_TIME)
		{
			trans.position += dir * Time.deltaTime * SPEED;
			var sphere = new Sphere(trans.position, BALL_RADIUS);
			var hit_objects = sphere
				.StageObjectsIntersectsWith()
				.Where(o =>
				{
					var chara = o.GetComponent<CharacterBase>();
					if (chara == null)
					{
						return false;
					}
					// Excluding the user's own id keeps the bullet from hitting the shooter right
					// after spawning inside it.
					if (chara.Id == User.Id)
					{
						return false;
					}
					if (chara.IsDead)
					{
						return false;
					}
					return o.IsEnemy || o.IsFriend;
				});

			// The filtered query is enumerated for Count and again for First; only the first match
			// is passed to OnHit.
			if (hit_objects.Count() > 0)
			{
				Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Cure);
				OnHit(hit_objects.First().GetComponent<CharacterBase>(), trans.position);
				yield break;
			}

			time += Time.deltaTime;
			yield return null;
		}
		// Reached only after 4 s with no hit; the hit path has already ended at yield break.
		if (effect != null)
		{
			Singleton<EffectManager>.I.DestroyEffect(effect);
		}
	}

	public override void Cancel()
	{
		User.Effect.BladePulling.End();
	}

	public override void Finish()
	{
		Cancel();
	}

	private void Update()
	{
		// Each frame repeats Pull's start-and-retarget while ready; otherwise Cancel ends the
		// pulling effect.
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

	private void OnDestroy()
	{
		// Checks that the manager still exists before unloading the two effects loaded by
		// LoadEffect.
		if (Singleton<EffectManager>.I != null)
		{
			Singleton<EffectManager>.I.UnloadEffect(LANCE_EFFECT_PATH, false);
			Singleton<EffectManager>.I.UnloadEffect(CURE_EFFECT_PATH, false);
		}
	}
}
