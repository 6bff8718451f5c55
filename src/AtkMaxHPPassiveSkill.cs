/*
 * Applies the attack buff and then the max HP increase, flagged for attack and HP but not marked
 * as a party skill.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack | StatusUp.Type.HP)]
public class AtkMaxHPPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(AttackBuffPassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}
