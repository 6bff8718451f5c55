/*
 * Party skill that applies the regeneration skill and then the skill point regenerator skill, with
 * no status-up tag.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
public class HPAndSPRegenePartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(RegenerationPassiveSkill),
				typeof(SkillPointRegeneratorPassiveSkill)
			};
		}
	}
}
