/*
 * Applies guts with the skill's rate, then applies the revenge attack skill with a model whose
 * rate is set from rate2.
 */
using System;

public class USSavageStancePassiveSkill : DifferentRatePassiveSkillBase
{
	public override Type FirstType
	{
		get
		{
			return typeof(GutsPassiveSkill);
		}
	}

	public override Type SecondType
	{
		get
		{
			return typeof(RevengeAttackPassiveSkill);
		}
	}
}
