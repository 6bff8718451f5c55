/*
 * Party skill that applies the quick-move skill before the defence buff, flagged only as raising
 * defence.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Defence)]
public class DefAndQuickPartyPassiveSkill : MixedPassiveSkillBase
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
