/*
 * Extends the blade skill with a one-second cooldown after each shot and a multi-hit attack. Each
 * enemy reported hit takes the same damage operation eight times, 0.15 seconds apart, while a
 * ground effect plays at the hit point. Shoot starts the cooldown, which IsPullEnable and Update
 * read to block pulling and to fill the charge gauge.
 */
using UnityEngine;
using System.Collections;

public class SlingSkill_ShiningArrow : SlingSkill_Blade
{
    private EffectBase effect;
    protected readonly float DESTROY_TIME = 1.0f;
    private readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/Shining_arrow";
    private bool is_enable_shoot = true;
    private float ShootStartTime;

    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }

    public override bool IsPullEnable()
    {
        return is_enable_shoot;
    }

    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; } }

    protected override void LoadEffect()
    {
        EffectManager.I.LoadEffect(EFFECT_PATH, 5);
        base.LoadEffect();
    }

	public override void Shoot(ICurve curve, int? randomSeed)
	{
        // The cooldown starts before the base shot, so pulling is blocked from the moment of
        // firing.
        StartCoroutine(ShootLimitTIme());
        base.Shoot(curve, randomSeed);
    }

    private IEnumerator ShootLimitTIme()
    {
        is_enable_shoot = false;
        ShootStartTime = Time.time;
        yield return new WaitForSeconds(DESTROY_TIME);
        is_enable_shoot = true;
    }

    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        dcn++;
        effect = EffectManager.I.CreateEffect(EFFECT_PATH, hit_pos);
        // 1.22 seconds equals the damage sequence length, 0.02 plus eight waits of 0.15.
        User.InvokeAfterCoroutine(new WaitForSeconds(1.22f), () => { dcn--; });
    }

    protected override void GiveDamage(System.Collections.Generic.IEnumerable<StageObjectBase> hitEnemies)
    {
        // Unity's bool test on this component is false once it is destroyed, and then no damage
        // coroutines are started.
        if (!this)
        {
            return;
        }

        foreach (var enemy in hitEnemies)
        {
            StartCoroutine(DamageImpl(enemy));
        }
    }

    private IEnumerator DamageImpl(StageObjectBase enemy)
    {
        dcn++;
        yield return new WaitForSeconds(0.02f);
        int attackPower = Mathf.RoundToInt(GetAttackPower());
        int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
        // The operation is built once after the short delay and reused for all eight hits. The cut
        // sound plays even after the enemy has died.
        var damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute(), null);
        for (int i = 0; i < 8; i++)
        {
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);
            if (enemy != null && enemy.IsDead == false)
            {
                enemy.Operator.ExecuteOperations(damage);
            }
            yield return new WaitForSeconds(0.15f);
        }
        dcn--;
    }

    void Update()
    {
        DrawCurveAndPull(is_enable_shoot);
        if (!is_enable_shoot)
        {
            // The gauge fills linearly over the cooldown: 0.4 seconds after a shot it reads 0.4,
            // and it stays at 1 once shooting is re-enabled.
            UpdateChargeGauge((Time.time - ShootStartTime) / DESTROY_TIME);
        }
        else
        {
            UpdateChargeGauge(1.0f);
        }
    }

    void OnDestroy()
    {
        if (EffectManager.I != null)
        {
            EffectManager.I.UnloadEffect(EFFECT_PATH);
        }
    }
}
