/*
 * Applies the move buff and then the attack buff, flagged only as raising attack, without the
 * party attribute.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack)]
public class MoveAtkPassiveSkill : MixedPassiveSkillBase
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
