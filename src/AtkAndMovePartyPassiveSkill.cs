/*
 * Party skill that applies the move buff and then the attack buff, tagged only as raising attack.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Attack)]
public class AtkAndMovePartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(MoveBuffPassiveSkill),
				typeof(AttackBuffPassiveSkill)
			};
		}
	}
}
