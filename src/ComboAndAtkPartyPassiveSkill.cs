using SkillAttributes;

/// <summary>
/// Has no PartyPassiveSkill attribute, unlike the other party skills here.
/// </summary>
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
