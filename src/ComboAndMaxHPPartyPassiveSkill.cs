/*
 * Party skill that applies the combo rate buff and then the max HP increase, flagged only as
 * raising HP.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.HP)]
[PartyPassiveSkill]
public class ComboAndMaxHPPartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}
