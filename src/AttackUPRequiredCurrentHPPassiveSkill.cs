using UnityEngine;

/// <summary>
/// Raises the owner's damage while its HP is at or above a share of its max HP.
/// </summary>
public class AttackUPRequiredCurrentHPPassiveSkill : PassiveSkillBase
{
    [SerializeField]
    private float rate;

    [SerializeField]
    private float damageMultiplier;

    public float DamageMultiplier { get { return damageMultiplier; } }

    /// <summary>True when HP / max HP is at least the rate, e.g. rate 0.8 with 90 of 100 HP.</summary>
    public bool IsEnableHpRate(int hp, int max_hp)
    {
        return rate <= (float)hp / (float)max_hp;
    }

    public override void Apply(Player target, SkillModel skill)
    {
        rate = skill.rate2 / 100f;
        damageMultiplier = (float)skill.rate / 100f;
    }
}
