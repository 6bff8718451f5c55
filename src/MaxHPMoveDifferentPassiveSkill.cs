/*
 * Applies the max HP increase with the skill's rate and the move buff with its rate2; tagged as an
 * HP status-up.
 */
using System;

[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
public class MaxHPMoveDifferentPassiveSkill : DifferentRatePassiveSkillBase
{
	public override Type FirstType
	{
		get
		{
			return typeof(MaxHPIncreasePassiveSkill);
		}
	}

	public override Type SecondType
	{
		get
		{
			return typeof(MoveBuffPassiveSkill);
		}
	}
}
