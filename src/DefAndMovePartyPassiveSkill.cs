/*
 * Party skill that applies the move buff before the defence buff, flagged only as raising defence.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Defence)]
[PartyPassiveSkill]
public class DefAndMovePartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(MoveBuffPassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}
