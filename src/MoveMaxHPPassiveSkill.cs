/*
 * Applies the move buff and then the max HP increase, flagged only as raising HP, without the
 * party attribute.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.HP)]
public class MoveMaxHPPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(MoveBuffPassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}
