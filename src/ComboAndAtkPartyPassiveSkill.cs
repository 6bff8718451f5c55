using SkillAttributes;

/// <summary>
/// Has the PartyPassiveSkill attribute, like the other party skills here.
/// </summary>
[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Attack)]
public class ComboAndAtkPartyPassiveSkill : MixedPassiveSkillBase
{
	/// <summary>
	/// Combo rate boost first, then attack, one shared skill rate.
	/// </summary>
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
