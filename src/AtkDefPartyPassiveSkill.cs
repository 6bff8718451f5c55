/*
 * Party skill that applies the attack buff and then the defence buff, with both stats flagged in a
 * single StatusUp value.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Attack | StatusUp.Type.Defence)]
public class AtkDefPartyPassiveSkill : MixedPassiveSkillBase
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
