/*
 * Apply stores the rate over 100 as a threshold, and IsEnableHpRate holds while hp/max_hp is at
 * least that threshold, so 30 means 30%.
 */
using UnityEngine;

public class GutsPassiveSkill : PassiveSkillBase
{
	[SerializeField]
	private float rate;

	public bool IsEnableHpRate(int hp, int max_hp)
	{
		float hpRate = (float)hp / (float)max_hp;
		return this.rate <= hpRate;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		rate = (float)skill.rate / 100f;
	}
}
