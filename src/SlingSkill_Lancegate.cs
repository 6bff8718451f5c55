/*
 * A throw-object sling skill using the lance gate effect. Its damage step starts one coroutine per
 * hit enemy, and each coroutine strikes that enemy up to three times with pauses in between.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlingSkill_Lancegate : SlingSkill_ThrowObject
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}

	protected override string EFFECT_PATH
	{
		get { return "Effects/Sling_Skill/prefab/Lance_gate"; }
	}

	protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
	{
		foreach (StageObjectBase enemy in hitEnemies)
		{
			StartCoroutine(DamageImpl(enemy));
		}
	}

	/// <summary>
	/// Attack values are read once, after the 0.02 s delay, and the same operation is reused for
	/// every strike. The second and third strikes are skipped if the enemy is destroyed or dies
	/// during the 0.5 s waits.
	/// </summary>
	IEnumerator DamageImpl(StageObjectBase enemy)
	{
		yield return new WaitForSeconds(0.02f);
		int attackPower = Mathf.RoundToInt(GetAttackPower());

		int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());

		Operation damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower,GetAttribute());
		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);

		enemy.Operator.ExecuteOperations(damage);
		yield return new WaitForSeconds(0.5f);
		if (null == enemy || enemy.IsDead)
		{
			yield break;
		}
		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);

		enemy.Operator.ExecuteOperations(damage);
		yield return new WaitForSeconds(0.5f);
		if (null == enemy || enemy.IsDead)
		{
			yield break;
		}
		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);

		enemy.Operator.ExecuteOperations(damage);
		yield return new WaitForSeconds(0.8f);
	}
}
