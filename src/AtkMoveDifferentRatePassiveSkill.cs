/*
 * Applies the attack buff with the skill's rate and the move buff with its rate2; tagged as an
 * attack status-up.
 */
using System;

[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
public class AtkMoveDifferentRatePassiveSkill : DifferentRatePassiveSkillBase
{
	public override Type FirstType
	{
		get
		{
			return typeof(AttackBuffPassiveSkill);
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
