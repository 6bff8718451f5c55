/*
 * Party skill that applies the combo rate buff and then the sling skill buff, with no status-up
 * tag.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
public class ComboAndSlingSkillPartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(SlingSkillBuffPassiveSkill)
			};
		}
	}
}
