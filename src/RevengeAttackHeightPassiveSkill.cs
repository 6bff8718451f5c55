/*
 * Reuses the inherited Rate as an HP-fraction threshold and returns a flat damage_rate when HP is
 * at or below it, or 0 when above.
 */
using UnityEngine;

/// <summary>
/// 逆襲力上昇スキル
/// </summary>
public class RevengeAttackHeightPassiveSkill : RevengeAttackPassiveSkill
{
    [SerializeField]
    float damage_rate = 1.0f;

    override public float CalcDamageRate(int current_hp, int max_hp)
    {
        float current_hp_rate = (float)current_hp / (float)max_hp;

        //hp残量によって倍率計算
        if (current_hp_rate > Rate)
        {
            return 0;
        }
        return damage_rate;
    }


    public float Damage_Rate
    {
        get
        {
            return damage_rate;
        }

        set
        {
            damage_rate = value;
        }
    }



    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        // Converts percentages to fractions: rate 50 and rate2 30 make 0.5 the value returned at
        // 30% HP or lower.
        damage_rate = skill.rate / 100.0f;
        Rate = skill.rate2 / 100.0f;
    }
}
