/*
 * Arrow-up skill family: each enemy hit gets its own coroutine that strikes STEP_NUM times. Each
 * strike spawns EFFECT_PATH near the first enemy hit, waits EFFECT_TO_DAMAGE_WAIT_SEC, plays any
 * sounds that are set and runs one damage operation. Subclasses change only paths, sounds and
 * delay.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class SlingSkill_ArrowUpBase : SlingSkill_ThrowObject
{
	public override string EFFECT_WORLD_PATH
	{
		get { return string.Empty; }
	}

    protected override string EFFECT_PATH { get { return string.Empty; } }

    protected virtual string BATTLE_SE_PATH { get { return string.Empty; } }

    protected virtual string SKILL_SE_PATH { get { return string.Empty; } }

    protected virtual int STEP_NUM { get { return 3; } }

    protected virtual float EFFECT_TO_DAMAGE_WAIT_SEC { get { return 0.2f; } }

    protected override void GiveDamage(System.Collections.Generic.IEnumerable<StageObjectBase> hitEnemies)
    {
        if (hitEnemies.Count() == 0)
            return;

        // Every strike, for every enemy, is placed around the first enemy's position.
        var hit_pos = hitEnemies.First().transform.position;

        foreach (var enemy in hitEnemies)
        {
            StartCoroutine(DamageImpl(enemy, hit_pos));
        }
    }

    /// <summary>
    /// Left empty so no separate ground-hit effect appears.
    /// </summary>
    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
    }

    protected virtual IEnumerator DamageImpl(StageObjectBase enemy, Vector3 hit_pos)
    {
        int attackPower = Mathf.RoundToInt(GetAttackPower());
        int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());

        // Built once and reused, so each strike deals the same damage.
        var damageOp = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute());

        int step = 0;

        while (step < STEP_NUM)
        {
            // Stops early once the enemy is destroyed or dead.
            if (enemy == null || enemy.IsDead)
                break;

            // Waiting on the step makes strikes sequential, so three steps at 0.2 s take a little
            // over 0.6 s.
            yield return StartCoroutine(StepDamage(enemy, hit_pos, damageOp));

            ++step;
        }

        yield return null;
    }

    protected virtual IEnumerator StepDamage(StageObjectBase enemy, Vector3 hit_pos, Operation damageOp)
    {
        var offset = new Vector3(Random.Range(-1.5f, 1.5f), 0, Random.Range(-1.5f, 1.5f));

        Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, hit_pos + offset);
        yield return new WaitForSeconds(EFFECT_TO_DAMAGE_WAIT_SEC);

        if (!string.IsNullOrEmpty(BATTLE_SE_PATH)) Singleton<Sounds>.I.PlayBattleSE(BATTLE_SE_PATH);
        if (!string.IsNullOrEmpty(SKILL_SE_PATH)) Singleton<Sounds>.I.PlaySkillSE(SKILL_SE_PATH);
        enemy.Operator.ExecuteOperations(damageOp);
        yield return null;
    }
}
