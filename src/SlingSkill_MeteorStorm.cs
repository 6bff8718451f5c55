/*
 * A blade-type skill that spawns a meteor effect at the hit point. It damages each hit enemy up to
 * eight times, 0.15 s apart, through one coroutine per enemy, and heals each hit friend once by a
 * fraction of their maximum HP. dcn is held for as long as each enemy's damage coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class SlingSkill_MeteorStorm : SlingSkill_Blade
{
	readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/fire_Meteor_big";

	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}

	protected override void LoadEffect()
	{
		Singleton<EffectManager>.I.LoadEffect(EFFECT_PATH, 5);
		base.LoadEffect();
	}

	EffectBase effect;

	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		// The field holds only the latest effect; each new hit replaces it.
		effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, hit_pos);
	}
	
	protected override void GiveDamage(System.Collections.Generic.IEnumerable<StageObjectBase> hitEnemies)
	{
		foreach (StageObjectBase enemy in hitEnemies)
		{
			StartCoroutine(DamageImpl(enemy));
		}
	}
	
	protected override void GivePower(System.Collections.Generic.IEnumerable<StageObjectBase> hitFriends)
	{
		foreach (StageObjectBase friend in hitFriends)
		{
			StartCoroutine(PowerImpl(friend));
		}
	}
	
	IEnumerator PowerImpl(StageObjectBase friend)
	{
		yield return new WaitForSeconds(0.02f);

		CharacterBase chara = friend.GetComponent<CharacterBase>();
		// The heal fraction comes from the weapon parameter's first skill entry, e.g. rate 0.1 on
		// 500 max HP heals 50.
		float rate = (float)User.WeaponControl.Parameter.Skills[0].rate;
		RecoverOperation recover = chara.CreateRecoverOperation(Mathf.RoundToInt(chara.Status.MaxHP * rate));
		chara.Operator.ExecuteOperations(recover);
	}
	
	IEnumerator DamageImpl(StageObjectBase enemy)
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Metor);
		++dcn;
		yield return new WaitForSeconds(0.02f);
		int attackPower = Mathf.RoundToInt(GetAttackPower());

		int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
		Operation damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower,GetAttribute());
		
		// The operation is built once before the loop. The loop stops early when the enemy is
		// destroyed or dead, so at most 8 hits land over about 1.2 s.
		for (int i = 0; i < 8; ++i)
		{
			if (null == enemy || enemy.IsDead)
			{
				break;
			}	
			enemy.Operator.ExecuteOperations(damage);
			yield return new WaitForSeconds(0.15f);
		}
		--dcn;
	}

	private void OnDestroy()
	{
		if (null != Singleton<EffectManager>.I)
		{
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH, false);
		}
	}
}
