/*
 * Charge-wait variant of the blade skill. Each shot locks pulling for one second while the charge
 * gauge refills. The hit shows a fire-arrow effect instead of the explosion, and each enemy given
 * to GiveDamage takes eight delayed hits from its own coroutine.
 */
using UnityEngine;
using System.Collections;

public class SlingSkill_BladeFireArrow : SlingSkill_Blade
{
    EffectBase effect;
    readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/BladeFireArrow";
    /// <summary>
    /// Cleared by ShootLimitTIme for the cooldown and returned by IsPullEnable.
    /// </summary>
    bool is_enable_shoot = true;

    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; } }
    public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }

    /// @override
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";} } 

    public override bool IsPullEnable()
    {
        return is_enable_shoot;
    }

    protected override void LoadEffect()
    {
        // Preloads the arrow effect before the base skill loads its own effects.
        Singleton<EffectManager>.I.LoadEffect(EFFECT_PATH, 5);
        base.LoadEffect();
    }

    public override void Shoot(ICurve curve, int? randomSeed)
    {
        // Started before base.Shoot, so pulling is already disabled when the bullet launches.
        StartCoroutine(ShootLimitTIme());
        base.Shoot(curve, randomSeed);
    }

    IEnumerator ShootLimitTIme()
    {
        is_enable_shoot = false;
        float time = 0.0f;
        // Fills the gauge over one second of frame time, so it reads about 0.5 after 0.5 s. The
        // final call sets it full just before pulling is allowed again.
        while ( time < 1) {
            UpdateChargeGauge(time / 1.0f, false);
            time += Time.deltaTime;
            yield return null;
        }
        UpdateChargeGauge(1.0f);
        is_enable_shoot = true;
    }

    /// <summary>
    /// Replaces the explosion effect and sound with the arrow effect only; the field keeps the
    /// latest instance.
    /// </summary>
    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        //  エフェクト作成
        effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, hit_pos);
    }

    protected override void GiveDamage(System.Collections.Generic.IEnumerable<StageObjectBase> hitEnemies)
    {
        foreach ( StageObjectBase target in hitEnemies ) {
            StartCoroutine(DamageImpl(target));
        }
    }

    IEnumerator DamageImpl(StageObjectBase enemy)
    {
        // Raised before the first wait, so DontFinishSlingSkill stays true for the whole sequence,
        // about 0.02 + 8 × 0.15 = 1.22 s.
        dcn++;
        yield return new WaitForSeconds(0.02f);
        int attackPower = Mathf.RoundToInt(GetAttackPower()); // 攻撃力
        int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower()); // 属性攻撃力
        var damage = CreateSkillDamageOperation(
                                    enemy,
                                    attackPower, attr_attackpower,
                                    this.GetAttribute()); // 属性
        // The operation is built once and reapplied on each of 8 ticks. A tick is skipped for a
        // null or dead enemy, but its 0.15 s is still waited out.
        for ( int i = 0; i < 8; ++i ) {
            if ( enemy != null && !enemy.IsDead ) {
                Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);
                enemy.Operator.ExecuteOperations(damage);
            }
            yield return new WaitForSeconds(0.15f);
        }
        dcn--;
    }

    void OnDestroy()
    {
        // Unloads only while the EffectManager singleton still exists.
        if( Singleton<EffectManager>.I != null )
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH);
    }
}
