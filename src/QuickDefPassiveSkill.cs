/*
 * Applies the quick-move skill and then the defence buff, flagged only as raising defence, without
 * the party attribute.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.Defence)]
public class QuickDefPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(QuickMovePassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}
