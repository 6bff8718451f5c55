/*
 * Party skill that applies the attack buff and then the max HP increase, flagged for both attack
 * and HP.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack | StatusUp.Type.HP)]
[PartyPassiveSkill]
public class AtkMaxHPPartyPassiveSkill : MixedPassiveSkillBase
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
