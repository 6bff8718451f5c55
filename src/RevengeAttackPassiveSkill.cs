/*
 * Stores skill.rate as Rate and returns an extra damage multiplier that grows as HP falls below
 * 30%, reaching Rate/100 at 0 HP.
 */
using UnityEngine;

/// <summary>
/// 逆襲力上昇スキル
/// </summary>
public class RevengeAttackPassiveSkill : PassiveSkillBase
{
    [SerializeField]
    float rate = 1.0f;

    virtual public float CalcDamageRate(int current_hp, int max_hp)
    {
        float current_hp_rate = (float)current_hp / (float)max_hp;

        //hp残量によって倍率計算
        if (current_hp_rate > 0.3f)
        {
            return 0;
        }
        // Example: with Rate 60 at 15/100 HP, the result is (1 − 0.45) × 0.6 = 0.33; at exactly
        // 30% HP it is 0.
        return (1 - (current_hp_rate * 3)) * (Rate / 100f);
    }


    public float Rate
    {
        get
        {
            return rate;
        }

        set
        {
            rate = value;
        }
    }



    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        Rate = skill.rate;
    }
}
