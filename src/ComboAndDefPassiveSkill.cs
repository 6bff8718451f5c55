/*
 * Applies the combo rate buff and then the defence buff, flagged only for defence and not marked
 * as a party skill.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.Defence)]
public class ComboAndDefPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}
