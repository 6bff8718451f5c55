/*
 * Applies the quick-move skill and then the attack buff, flagged only for attack, without the
 * party attribute.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack)]
public class QuickAtkPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(QuickMovePassiveSkill),
				typeof(AttackBuffPassiveSkill)
			};
		}
	}
}
