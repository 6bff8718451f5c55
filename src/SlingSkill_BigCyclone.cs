/*
 * Cyclone sling skill: a tornado effect appears at a random offset from where the thrown object
 * lands. After one second it hits everything JudgeTarget accepts within 3.5 units, ten times at
 * 0.4 s intervals. GiveDamage is left empty, so all damage comes from these ticks. dcn counts
 * cyclones still running and blocks pulling while nonzero, and a parallel coroutine fills the
 * charge gauge over four seconds.
 */
using System.Linq;
using System.Collections;
using UnityEngine;

public class SlingSkill_BigCyclone : SlingSkill_ThrowObject
{
    const int COUNT = 10;
    const float DAMAGE_INTERVAL = 0.4f;

	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}

    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/Cyclone"; } }

    protected override float SPLASH_ATTACK_RADIUS { get { return 3.5f; } }

    public override bool IsPullEnable()
    {
        return dcn == 0;
    }

    public override SKILL_LAUNCH_TYPE LaunchType
    {
        get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; }
    }

    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        StartCoroutine(EffectImpl(hit_pos));
    }

    private IEnumerator EffectImpl(Vector3 hit_pos)
    {
        ++dcn;

        this.StartCoroutine(UpdateGauge());

        var effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH);
        var target_pos = hit_pos + new Vector3(Random.Range(-1.5f, 1.5f), 0, Random.Range(-1.5f, 1.5f));

        // Keeps the effect's own height and moves only x and z to the jittered point.
        effect.CacheTrans.position = new Vector3(
            target_pos.x,
            effect.CacheTrans.position.y,
            target_pos.z);

        yield return new WaitForSeconds(1.0f);

        // Ticks land at 1.0, 1.4 … 4.6 s, and the loop ends after the last 0.4 s wait, at 5.0 s.
        for (int i = 0; i < COUNT; i++)
        {
            Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Tornado);

            // The sphere sits at height zero under the landing point.
            var sphere = new Sphere(new Vector3(target_pos.x, 0, target_pos.z), SPLASH_ATTACK_RADIUS);

            var hitEnemies = StageObjectUtils.StageObjectsIntersectsWith(sphere).Where(obj => JudgeTarget(obj));

            DamageImpl(hitEnemies, sphere.center);

            yield return new WaitForSeconds(DAMAGE_INTERVAL);
        }

        // Sets the gauge full after the last tick; by then UpdateGauge has already stopped near
        // the four-second mark.
        --dcn;

        this.UpdateChargeGauge(1f);
    }

    IEnumerator UpdateGauge()
    {
        float timer = 0;
        float max_time = 4.0F;

        while (timer < max_time)
        {
            timer += Time.deltaTime;
            this.UpdateChargeGauge(timer / max_time);

            yield return null;
        }
    }

    protected override void GiveDamage(System.Collections.Generic.IEnumerable<StageObjectBase> hitEnemies)
    {
    }

    private void DamageImpl(System.Collections.Generic.IEnumerable<StageObjectBase> hitEnemies, Vector3 center)
    {
        // Powers are recomputed on every tick, so buff changes during the cyclone take effect.
        int attackPower = Mathf.RoundToInt(GetAttackPower());
        int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());

        foreach (var enemy in hitEnemies)
        {
            //Monster,Gimmick
            Operation damageOp;

	        if(enemy is Monster)
	        {
	            damageOp = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute());
                
                var directDamageOp = damageOp as DirectDamageOperation;

                // Knockback points from the enemy toward the centre, pulling monsters inward for
                // 0.5 s at an initial speed of 5.
                directDamageOp.KnockBackParameter.Direction = (center - enemy.transform.position).normalized;
                directDamageOp.KnockBackParameter.Duration = 0.5f;
                directDamageOp.KnockBackParameter.InitialSpeed = 5f;

                enemy.Operator.ExecuteOperations(damageOp);
	        }
            else if (enemy is StageGimmickBase)
            {		    
			    // Gimmicks take damage without knockback; other object types in the hit set are
			    // skipped.
			    damageOp = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute());

                enemy.Operator.ExecuteOperations(damageOp);
            }

        }
    }
}
