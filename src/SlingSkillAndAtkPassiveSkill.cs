/*
 * Applies the sling skill buff and then the attack buff, flagged only for attack, without the
 * party attribute.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack)]
public class SlingSkillAndAtkPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(AttackBuffPassiveSkill)
			};
		}
	}
}
