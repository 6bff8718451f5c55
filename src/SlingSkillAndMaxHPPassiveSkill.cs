/*
 * Applies the sling skill buff and then the max HP increase, flagged only for HP, without the
 * party attribute.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.HP)]
public class SlingSkillAndMaxHPPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}
