/*
 * Applies the max HP increase and then the defence buff, flagged for HP and defence but not marked
 * as a party skill.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.HP | StatusUp.Type.Defence)]
public class MaxHPDefPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(MaxHPIncreasePassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}
