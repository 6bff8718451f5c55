/*
 * Applies the defence buff with the skill's rate and the max HP increase with its rate2; tagged as
 * a mixed status-up, defence first and HP second.
 */
using System;

[SkillAttributes.MixedStatusUP(SkillAttributes.StatusUp.Type.Defence, SkillAttributes.StatusUp.Type.HP)]
public class DefMaxHPDifferentPassiveSkill : DifferentRatePassiveSkillBase
{
	public override Type FirstType
	{
		get
		{
			return typeof(DefenceBuffPassiveSkill);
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
