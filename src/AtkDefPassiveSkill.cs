/*
 * Applies the attack buff and then the defence buff, flagged for both stats but without the party
 * attribute.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack | StatusUp.Type.Defence)]
public class AtkDefPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(AttackBuffPassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}
