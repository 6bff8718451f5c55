/*
 * Drives a thrown-bullet sling skill. While the sling is ready, each frame rebuilds a power-scaled
 * bounce curve along the user's facing and keeps the pulling effect chasing the primary hand.
 * Shoot tweens a bullet effect along that curve over THROWING_TIME. The first frame the bullet's
 * small sphere touches a living friend or enemy, that kind gets splash there, the other kind gets
 * splash at the curve end, and the flight stops; if nothing is touched, completion splashes both
 * kinds at the end. The dcn counter keeps DontFinishSlingSkill true until every kind is handled,
 * and subclasses replace damage, power, targeting and effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class SlingSkill_Blade : SlingSkillBase
{
	/// <summary>
	/// Seconds the iTween takes to drive t from 0 to 1 along the curve.
	/// </summary>
	private const float THROWING_TIME = 0.35f;
	/// <summary>
	/// Apex height and reach at full sling power; the reach is measured forward from the firing
	/// point, and the target end is pinned to TARGET_HEIGHT.
	/// </summary>
	private const float MAX_HEIGHT = 1.5f;
	private const float MIN_RANGE = 1.0f;
	private const float MAX_RANGE = 12.0f;
	private const float TARGET_HEIGHT = 0.25f;

	/// <summary>
	/// Rebuilt every ready frame by DrawCurveAndPull; Curve returns it, and Shoot receives a curve
	/// it casts to BounceCurve.
	/// </summary>
	BounceCurve _curve;
	/// <summary>
	/// End point of the last shot's curve, used only to place the splash gizmo.
	/// </summary>
	Vector3 _lastTarget;

	
	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS					; } }
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE	; } }

	
	/// ------------------------------------------------ property.

	protected virtual float	BULLET_ATTACK_RADIUS	{ get { return 0.4f; } }
	
	protected virtual float	SPLASH_ATTACK_RADIUS	{ get { return 2.5f; } }


	/// @override
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }
	
	protected virtual string EFFECT_BULLET_PATH
	{
		get { return "Effects/bullet/new_bullet/bullet_01"; }
	}


	/// @override
	public override ICurve Curve { get { return _curve; } }


	/// @override
	public override bool DontFinishSlingSkill { get { return this.dcn >= 1; } }


	/// @override
	public override void Pull()
	{
		// Pulling starts only when the sling is ready; the Chaser then makes the pulling effect
		// follow the primary hand.
		if (IsReadyToShoot) {
			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		}
	}

	/// ----------------------------------------------- virtual function.

	protected virtual void CreateHitGroundEffect(Vector3 hit_pos)
	{
		// Default ground hit: an explosion effect at the point plus the explosion sound.
		User.Effect.BladeBulletExplosionEffect(hit_pos);
		User.Sound.BladeSlingExplosionSound();
	}

	/// <summary>
	/// Rounds the attack and attribute-attack powers once, then builds and runs a separate damage
	/// operation for each enemy in the list.
	/// </summary>
	protected virtual void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
	{
		int attackPower = Mathf.RoundToInt(GetAttackPower());
		int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
		foreach (StageObjectBase enemy in hitEnemies ) {
			Operation damage = CreateSkillDamageOperation(
				enemy,
				attackPower, attr_attackpower,
				this.GetAttribute()
			);
			enemy.Operator.ExecuteOperations(damage);
		}
	}
	/// <summary>
	/// Empty by default, so friends hit by this skill get nothing unless a subclass overrides it.
	/// </summary>
	protected virtual void GivePower(IEnumerable<StageObjectBase> hitFriend)
	{
	}

	/// <summary>
	/// Only living enemies count as damage targets.
	/// </summary>
	protected virtual bool JudgeTarget(StageObjectBase character)
	{
		return character.IsEnemy && !character.IsDead;
	}

	/// <summary>
	/// Only living players of type FRIEND count as power targets.
	/// </summary>
	protected virtual bool JudgeTargetFriend(StageObjectBase character)
	{
		return( character.PlayerType == PLAYER_TYPE.FRIEND && !character.IsDead );
	}

	protected virtual EffectBase CreateShootBall(Vector3 pos)
	{
		return Singleton<EffectManager>.I.CreateEffect(EFFECT_BULLET_PATH, pos);
	}

	/// ---------------------------------------------- override function.

	protected int dcn;
	/// @override
	public override void Shoot(ICurve curve, int? randomSeed)
	{
		// Raised once per target kind here; each hit branch and each end-of-flight branch below
		// lowers it once.
		this.dcn += 2;
		bool isHitEnemies = false;
		bool isHitFriend = false;

		// カーブ取得
		var bounceCurve = (BounceCurve)curve;
		// エフェクト生成
		var effect = CreateShootBall(bounceCurve.Evaluate(0.0f));
		// 弾取得
		var bullet = effect.GetComponent<SlingSkillBullet>();
		// 大砲ボール
		var bulletTransform = bullet.transform;
		// Friends within splash radius of the curve end receive power at launch, before the bullet
		// flies.
		var splashFriends = GetHitFriends(bounceCurve, SPLASH_ATTACK_RADIUS);
		this.GivePower(splashFriends);
		// iTween.ValueToプロパティ
		var iTweenProp = new Hashtable();
		iTweenProp["name"] = "shoot";			// 識別名
		iTweenProp["from"] = 0.0f;				// 開始値
		iTweenProp["to"] = 1.0f;				// 終了値
		iTweenProp["id"] = "bullet"+bullet.gameObject.name;		// 識別ID
		iTweenProp["time"] = THROWING_TIME;		// 時間
		// Runs each tween frame with t rising linearly from 0 to 1 and moves the bullet to that
		// point on the curve.
		iTweenProp["onupdate"] = new Action<float>(t => {
			// 位置を更新する
			bulletTransform.position = bounceCurve.Evaluate(t);

			// ヒット判定用の球
			var sphere = new Sphere(bulletTransform.position, BULLET_ATTACK_RADIUS);

			// Touch tests use the 0.4 bullet radius around the bullet; once something is touched,
			// the splash queries switch to the 2.5 splash radius.
			IEnumerable<StageObjectBase> hitFriends = StageObjectUtils.StageObjectsIntersectsWith(sphere)
				.Where(obj => this.JudgeTargetFriend(obj));
			IEnumerable<StageObjectBase> hitEnemies = StageObjectUtils.StageObjectsIntersectsWith(sphere)
				.Where(obj => this.JudgeTarget(obj));
			// A friend touch re-centres the friend query on the bullet's current t, so every
			// friend within splash radius there gets power.
			if ( hitFriends.Count() > 0 ) {
				isHitFriend = true;
				hitFriends = GetHitFriends(bounceCurve, SPLASH_ATTACK_RADIUS, t);
				CreateHitGroundEffect(bulletTransform.position);
				this.GivePower(hitFriends);
				this.dcn--;
			}
			// The same applies to enemies: the splash is centred at the touch point, so for
			// example a touch at t = 0.6 damages enemies around the 60 % point of the tween.
			if ( hitEnemies.Count() > 0 ) {
				isHitEnemies = true;
				hitEnemies = GetHitEnemies(bounceCurve, SPLASH_ATTACK_RADIUS, t);
				CreateHitGroundEffect(bulletTransform.position);
				GiveDamage(hitEnemies);
				this.dcn--;
			}
			// Trace: Shoot raised dcn to 2; an enemy touch lowers it to 1, the missing friend
			// splash lowers it to 0, and DontFinishSlingSkill turns false.
			if ( hitEnemies.Count() > 0 || hitFriends.Count() > 0 ) {
				// oncomplete will not run once the tween stops, so kinds not hit in flight get
				// splash at the curve end here.
				if ( isHitFriend == false ) {
					this.GivePower(GetHitFriends(bounceCurve, SPLASH_ATTACK_RADIUS));
					this.dcn--;
				}
				if ( isHitEnemies == false ) {
					GiveDamage(GetHitEnemies(bounceCurve, SPLASH_ATTACK_RADIUS));
					this.dcn--;
				}
				// 弾削除
				if ( effect ) {
					Singleton<EffectManager>.I.DestroyEffect(effect);
					effect = null;
				}
				iTween.Stop(bullet.gameObject);
			}
		});
		iTweenProp["easetype"] = iTween.EaseType.linear;
		// Runs only after an untouched flight, so both flags are still false: both kinds get
		// splash at the curve end, dcn drops by 2 and the ground effect plays.
		iTweenProp["oncomplete"] = new Action(() => {
			// 弾丸が還る寸前のヒット判定用の円の演出.
			if( isHitFriend == false ) {
				IEnumerable<StageObjectBase> hit_friends = GetHitFriends(bounceCurve, SPLASH_ATTACK_RADIUS);
				this.GivePower(hit_friends);
				this.dcn--;
			}
			if ( isHitEnemies == false ) {
				IEnumerable<StageObjectBase> hit_enemies = GetHitEnemies(bounceCurve, SPLASH_ATTACK_RADIUS);
				GiveDamage(hit_enemies);
				this.dcn--;
			}
			if ( isHitEnemies == false || isHitFriend == false ) {
				CreateHitGroundEffect(bulletTransform.position);
				// 弾削除
				if ( effect ) {
					Singleton<EffectManager>.I.DestroyEffect(effect);
					effect = null;
				}
			}
		});
		// Starts the tween on the bullet's GameObject; the "id" built from its name pairs the
		// tween with this bullet.
		iTween.ValueTo(bullet.gameObject, iTweenProp);

		// 次回に向けて座標を保存
		_lastTarget = bounceCurve.Evaluate(1.0f);
	}

	/// <summary>
	/// Default t = 1 centres the sphere on the curve end; the in-flight branches pass the current t
	/// instead.
	/// </summary>
	IEnumerable<StageObjectBase> GetHitEnemies(BounceCurve bounceCurve, float radius, float t = 1.0f)
	{
		// ヒット判定用の球
		var sphere = new Sphere(bounceCurve.Evaluate(t), radius);
		IEnumerable<StageObjectBase> hitEnemies = StageObjectUtils.StageObjectsIntersectsWith(sphere)
				.Where(obj => this.JudgeTarget(obj));
		return hitEnemies;
	}

	IEnumerable<StageObjectBase> GetHitFriends(BounceCurve bounceCurve, float radius, float t = 1.0f)
	{
		// ヒット判定用の球
		var sphere = new Sphere(bounceCurve.Evaluate(t), radius);
		IEnumerable<StageObjectBase> hitFriends = StageObjectUtils.StageObjectsIntersectsWith(sphere)
				.Where(obj => this.JudgeTargetFriend(obj));
		return hitFriends;
	}


	public override void Cancel()
	{
		User.Effect.BladePulling.End();
	}

	public override void Finish()
	{
		Cancel();
	}

	//------------

	protected virtual void Update()
	{
		// Polled every frame, so the aim curve follows movement and power changes until the sling
		// stops being ready.
		this.DrawCurveAndPull(IsReadyToShoot);
	}

	protected void DrawCurveAndPull(bool isEnable)
	{
		if (isEnable) {
			// カーブ仮更新
			var p1 = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MIN_RANGE;
			// Example: with Sling.Power 0.5, p2 lies 6 units ahead at height 0.25 and the apex
			// height is 0.75.
			var p2 = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MAX_RANGE  * User.Sling.Power ;
			p2.y = TARGET_HEIGHT;
			_curve = new BounceCurve(p1, p2, MAX_HEIGHT * User.Sling.Power, 1, 0f );
			// 引っ張り処理
			User.Effect.BladePulling.Begin();
			User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
		} else {
			// When the sling is not ready, the pulling effect is ended every frame.
			this.Cancel();
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		// The y scale of 0 flattens the unit wire sphere into a disc of splash radius lying at the
		// last target.
		Gizmos.matrix = Matrix4x4.TRS(_lastTarget, Quaternion.identity, new Vector3(SPLASH_ATTACK_RADIUS, 0, SPLASH_ATTACK_RADIUS));
		Gizmos.DrawWireSphere(Vector3.zero, 1.0f);
	}

}
