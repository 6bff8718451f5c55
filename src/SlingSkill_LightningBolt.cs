/*
 * A throw-object skill that, on ground impact, starts a coroutine striking COUNT lightning bolts
 * at random points around the hit. Each bolt damages targets in a small sphere after a further 0.3
 * s delay. dcn is raised for the whole bolt sequence and lowered when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SlingSkill_LightningBolt : SlingSkill_ThrowObject
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}

	protected override string EFFECT_PATH
	{
		get { return "Effects/Sling_Skill/prefab/lightningBoltBase"; }
	}

	protected override float SPLASH_ATTACK_RADIUS
	{
		get { return 0.5f; }
	}

	const int COUNT = 4;

	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		StartCoroutine(EffectImpl(hit_pos));
	}

	IEnumerator EffectImpl(Vector3 hit_pos)
	{
		++dcn;

		for (int i = 0; i < COUNT; ++i) {
			Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.SKill_Lightning);
			EffectBase effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH);

			// Each bolt lands within ±1.5 on X and Z of the impact. The effect keeps its own
			// height, while the damage sphere sits at Y 0 with radius SPLASH_ATTACK_RADIUS (0.5).
			Vector3 target_pos = hit_pos + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0, UnityEngine.Random.Range(-1.5f, 1.5f));
			effect.CacheTrans.position = new Vector3(target_pos.x, effect.CacheTrans.position.y, target_pos.z);

			Sphere splasheSphere = new Sphere(new Vector3(target_pos.x, 0.0f, target_pos.z), SPLASH_ATTACK_RADIUS);

			// JudgeTarget runs only when DamageImpl enumerates this query 0.3 s later, so the
			// filter applies at that moment rather than now.
			IEnumerable<StageObjectBase> hitEnemies = StageObjectUtils.StageObjectsIntersectsWith(splasheSphere).Where((obj) => {
				return JudgeTarget(obj);
			});

			GiveDamage(hitEnemies);

			// There is a 0.6 s wait after every bolt, including the last, so dcn is released about
			// 2.4 s after the first bolt.
			yield return new WaitForSeconds(0.6f);
		}
		--dcn;
	}
	
	protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
	{
		StartCoroutine(DamageImpl(hitEnemies));
	}
	
	IEnumerator DamageImpl(IEnumerable<StageObjectBase> hitEnemies)
	{
		yield return new WaitForSeconds(0.3f);
		int attackPower = Mathf.RoundToInt(GetAttackPower());

		int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
		foreach (StageObjectBase enemy in hitEnemies)
		{
			Operation damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower,GetAttribute());
			enemy.Operator.ExecuteOperations(damage);
		}
	}
}
