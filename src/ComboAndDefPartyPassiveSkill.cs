/*
 * Party skill that applies the combo rate buff and then the defence buff, flagged only as raising
 * defence.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.Defence)]
[PartyPassiveSkill]
public class ComboAndDefPartyPassiveSkill : MixedPassiveSkillBase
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
