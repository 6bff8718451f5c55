/*
 * Applies the combo-rate buff with the skill's rate and the quick-move skill with its rate2, with
 * no status-up tag.
 */
using System;

public class ComboAndQuickDifferentPassiveSkill : DifferentRatePassiveSkillBase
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
			return typeof(QuickMovePassiveSkill);
		}
	}
}
