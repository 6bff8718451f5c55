/*
 * Applies the sling skill buff with the skill's rate and the move buff with its rate2, with no
 * status-up tag.
 */
using System;

public class SlingSkillAndMoveDifferentRatePassiveSkill : DifferentRatePassiveSkillBase
{
	public override Type FirstType
	{
		get
		{
			return typeof(SlingSkillBuffPassiveSkill);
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
