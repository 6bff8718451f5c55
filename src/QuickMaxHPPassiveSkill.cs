/*
 * Applies the quick-move skill and then the max HP increase, flagged only as raising HP, without
 * the party attribute.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.HP)]
public class QuickMaxHPPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(QuickMovePassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}
