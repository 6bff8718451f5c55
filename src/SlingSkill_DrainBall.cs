/*
 * Thrown drain skill that damages every living enemy hit and, half a second later, heals each
 * living friendly character by a fraction of the total direct damage dealt. GiveDamage hands the
 * hit list to the DamageImpl coroutine, and the virtual CURE_RATE sets the heal fraction for
 * subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ドレインボールスキルの実装
/// 敵にダメージを与えつつと自身を回復させます
/// </summary>
public class SlingSkill_DrainBall : SlingSkill_ThrowObject
{
    /// <summary>
    /// Fraction of summed direct damage turned into healing; dealing 1,000 damage heals 10.
    /// </summary>
    protected virtual float CURE_RATE
    {
        get { return 0.01f; }
    }

    public override string EFFECT_WORLD_PATH
    {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
    }
    protected override string EFFECT_PATH
    {
        get { return "Effects/Sling_Skill/prefab/Drain_attack"; }
    }

    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        EffectBase effect_base = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, hit_pos);
    }

    /// <summary>
    /// 効果の時間差分岐処理
    /// </summary>
    /// <param name="hitEnemies"> 攻撃対象となったオブジェクトリスト </param>
    protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
    {
        StartCoroutine(DamageImpl(hitEnemies));
    }
    /// <summary>
    /// 効果の時間差実装処理
    /// </summary>
    /// <param name="hitEnemies"> 攻撃対象となったオブジェクトリスト </param>
    private IEnumerator DamageImpl(IEnumerable<StageObjectBase> hitEnemies) 
    {
        int attackPower = Mathf.RoundToInt(GetAttackPower());
        int attar_attackPower = Mathf.RoundToInt(GetAttrAttackPower());
        // Only results that are DirectDamageOperation add to this total; other operation types
        // still hit but do not feed the heal.
        Int64 total_damage = 0;
        foreach (StageObjectBase enemy in hitEnemies)
        {
            if (enemy == null || enemy.IsDead)
            {
                continue;
            }

            Operation operation = CreateSkillDamageOperation(enemy, attackPower , attar_attackPower, GetAttribute());
            enemy.Operator.ExecuteOperations(new[] { operation });

            DirectDamageOperation damage = operation as DirectDamageOperation;
            if(damage != null)
                total_damage += damage.Damage;
        }

        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Claw);

        // The heal follows the damage after a 0.5 s delay.
        yield return new WaitForSeconds(0.5f);

        //与えたダメージ量から回復量を算出して回復する
        if (total_damage > 0)
        {
            // Convert.ToInt64 rounds to the nearest integer, and the result is capped at
            // DamageUtils.MAX_DAMAGE. For example, 12,345 × 0.01 = 123.45 heals 123, while 40 ×
            // 0.01 = 0.4 rounds to 0.
            int recover = (int)Math.Min( Convert.ToInt64(total_damage * (double)CURE_RATE), DamageUtils.MAX_DAMAGE );

            // Every living friendly character among the non-reserve characters receives the same
            // heal amount.
            foreach (CharacterBase player in StageObjectUtils.Friends<CharacterBase>(StageObjectManager.I.NonReserveCharacters))
            {
                if (player.IsDead) continue;

                player.Operator.ExecuteOperations(new[] { player.CreateRecoverOperation(recover) });
            }
        }

        yield return null;

    }
}
