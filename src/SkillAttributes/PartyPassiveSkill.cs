namespace SkillAttributes
{
	/// <summary>
	/// Marks a passive skill that is applied to every player on the stage instead of its owner
	/// alone (see PassiveSkillUtils.ApplyPassiveSkill).
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class PartyPassiveSkill : System.Attribute
	{
	}
}
