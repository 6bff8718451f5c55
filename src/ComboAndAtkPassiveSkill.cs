/*
 * Applies the combo rate buff and then the attack buff, flagged only for attack, without the party
 * attribute.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack)]
public class ComboAndAtkPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(AttackBuffPassiveSkill)
			};
		}
	}
}
