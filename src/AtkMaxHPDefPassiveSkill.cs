/*
 * Applies the attack buff, the max HP increase and the defence buff in that order, the same mix as
 * the party skill but without the party attribute.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack | StatusUp.Type.HP | StatusUp.Type.Defence)]
public class AtkMaxHPDefPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(AttackBuffPassiveSkill),
				typeof(MaxHPIncreasePassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}
