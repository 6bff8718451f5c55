/*
 * Party skill that applies the attack buff, the max HP increase and the defence buff in that
 * order; its StatusUp flags cover all three stats.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack | StatusUp.Type.HP | StatusUp.Type.Defence)]
[PartyPassiveSkill]
public class AtkMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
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
