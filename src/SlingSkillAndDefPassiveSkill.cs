/*
 * Applies the sling skill buff and then the defence buff, flagged only for defence, without the
 * party attribute.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Defence)]
public class SlingSkillAndDefPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}
