/*
 * Applies the defence buff with the skill's rate and the move buff with its rate2; tagged as a
 * defence status-up.
 */
using System;

[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
public class DefMoveDifferentPassiveSkill : DifferentRatePassiveSkillBase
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
			return typeof(MoveBuffPassiveSkill);
		}
	}
}
