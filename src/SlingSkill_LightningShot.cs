/*
 * A lance-derived skill that fires an instant lightning shot. It sphere-casts forward along the
 * ground from the weapon tip and damages every live enemy hit, at full or half power depending on
 * how long the pull lasted. It also plays a trail effect that is destroyed when its tween ends.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using Linear = System.Linq.Enumerable;


public class SlingSkill_LightningShot : SlingSkill_Lance
{
	protected override string EFFECT_PATH
	{
		get { return "Effects/Sling_Skill/prefab/lightningBolt_Shot"; }
	}

	public override void Shoot(ICurve curve, int? randomSeed)
	{
		Cancel();
		
		EffectBase laser = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH);
		
		Transform weaponCache = User.WeaponControl.Weapon.transform;
		Transform laserCache = laser.transform;

		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.SKill_Lightning);
		
		// A pull held at least STRONG_LASER_TIME gives the strong shot: radius 1.0 and full power.
		// Otherwise the radius is 0.5 and power is halved, e.g. attack 30 becomes 15.
		bool strongLaser = Time.time - _pullingStartTime >= STRONG_LASER_TIME;
		
		if (User.WeaponControl.TopLocator)
		{
			laserCache.position = User.WeaponControl.TopLocator.position;
		}
		else
		{
			laserCache.position = weaponCache.position;
		}
		laserCache.rotation = User.transform.rotation;
		
		float radius = 1.0f;
		if (!strongLaser)
		{
			radius = 0.25f * 2f;
		}
		// The cast starts from the laser position with Y set to 0. It has no length limit and
		// follows the laser's forward direction, which was copied from the user's rotation.
		var hits = Physics.SphereCastAll((laserCache.position).YReplacedBy(0.0f), radius, laserCache.forward, float.PositiveInfinity, AIUtil.PLAYER_LAYER_MASK);
		var enemies = hits.Select((h) => h.collider.gameObject).Components<StageObjectBase>().Alive().Enemies();
		int attackPower = Mathf.RoundToInt(GetAttackPower() * ((strongLaser) ? (1.0f) : (0.5f)));
		int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower() * ((strongLaser) ? (1.0f) : (0.5f)));
		foreach (StageObjectBase enemy in enemies.ToArray())
		{
			Operation damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower,GetAttribute());
			enemy.Operator.ExecuteOperations(damage);
		}
		
		Vector3 startpos = laserCache.position;
		
		Hashtable argsPos = new Hashtable();
		Vector3 forward = User.CacheTrans.forward;
		forward = new Vector3(forward.x, 0.0f, forward.z);
		forward = forward.normalized;
		// The tween serves only to time the effect's lifetime: its update callback is empty and
		// TRAIL_END_WIDTH is the duration.
		argsPos["from"] = Vector3.zero;
		argsPos["to"] = forward * 30.0f;
		argsPos["time"] = TRAIL_END_WIDTH;
		argsPos["onupdate"] = (System.Action<Vector3>)((val) => {
		});
		argsPos["oncomplete"] = (System.Action)(() => {
			Singleton<EffectManager>.I.DestroyEffect(laser);
		});
		iTween.ValueTo(laser.gameObject, argsPos);
	}
}
