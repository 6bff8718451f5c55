/*
 * Applies the combo-rate buff with the skill's rate and the max HP increase with its rate2; tagged
 * as a mixed status-up, none first and HP second.
 */
using System;

[SkillAttributes.MixedStatusUP(SkillAttributes.StatusUp.Type.None, SkillAttributes.StatusUp.Type.HP)]
public class ComboAndMaxHPDifferentPassiveSkill : DifferentRatePassiveSkillBase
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
			return typeof(MaxHPIncreasePassiveSkill);
		}
	}
}
