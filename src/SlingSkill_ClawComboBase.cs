/*
 * Throws an object with the base ThrowObject behaviour, but its ground hit only raises dcn and
 * lowers it again 1.6 seconds later through the user's delayed callback. Damage runs as a
 * coroutine. If any enemies were hit, there are four rounds 0.3 seconds apart. Each round spawns a
 * claw effect with a random roll at the first enemy's position, damages every live enemy and plays
 * the claw sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SlingSkill_ClawComboBase : SlingSkill_ThrowObject
{
	const int ATTACK_TIME = 4;
	
	public override string EFFECT_WORLD_PATH { get {return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }}
	
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/ClawComboBase"; } }
		
	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		++dcn;
		
		User.InvokeAfterCoroutine(new WaitForSeconds(1.6f), () => {
			--dcn;
		});
	}
	
	protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
	{
		StartCoroutine(DamageImpl(hitEnemies));
	}
	
	IEnumerator DamageImpl(IEnumerable<StageObjectBase> hitEnemies)
	{
		// The enemy sequence is enumerated again here, in First, and in every round. A lazily
		// evaluated query would therefore be re-run each time.
		if (hitEnemies.Count() == 0) { yield break; }
		
		// The position is taken once, so all four claw effects appear at the same spot even if
		// that enemy moves.
		var hit_pos = hitEnemies.First().transform.position;
		
		for (int i = 0; i < ATTACK_TIME; i++)
		{
			var eff = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, hit_pos, 
				Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.forward));
			
			var attackPower = Mathf.RoundToInt(GetAttackPower());
			var attar_attackPower = Mathf.RoundToInt(GetAttrAttackPower());
			
			foreach (var enemy in hitEnemies)
			{
				// A dead or missing enemy is skipped this round; the enemies after it in the
				// sequence still take damage.
				if (enemy == null || enemy.IsDead) { continue; }
				
				var damage = CreateSkillDamageOperation(enemy, attackPower, attar_attackPower, GetAttribute());
				
				enemy.Operator.ExecuteOperations(damage);
			}
			Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Claw);
			
			yield return new WaitForSeconds(0.3f);
		}
	}
}
