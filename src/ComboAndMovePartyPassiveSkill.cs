/*
 * Party skill that applies the combo rate buff and then the move buff, with no status-up
 * attribute.
 */
using SkillAttributes;

[PartyPassiveSkill]
public class ComboAndMovePartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(ComboRateBuffPassiveSkill),
				typeof(MoveBuffPassiveSkill)
			};
		}
	}
}
