/*
 * Applies the combo rate buff and then the max HP increase, flagged only for HP, without the party
 * attribute.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.HP)]
public class ComboAndMaxHPPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}
