/*
 * Applies the combo-rate buff with the skill's rate and the attack buff with its rate2; tagged as
 * a mixed status-up, none first and attack second.
 */
using System;

[SkillAttributes.MixedStatusUP(SkillAttributes.StatusUp.Type.None, SkillAttributes.StatusUp.Type.Attack)]
public class ComboAndAtkDifferentRatePassiveSkill : DifferentRatePassiveSkillBase
{
	public override Type FirstType
	{
		get
		{
			return typeof(ComboRateBuffPassiveSkill);
		}
	}

	public override Type SecondType
	{
		get
		{
			return typeof(AttackBuffPassiveSkill);
		}
	}
}
