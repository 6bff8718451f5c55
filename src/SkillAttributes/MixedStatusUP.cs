namespace SkillAttributes
{
	/// <summary>
	/// Names the stats raised by a two-rate skill: the first uses the skill's rate, the second its
	/// rate2 (see DifferentRatePassiveSkillBase).
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class MixedStatusUP : System.Attribute
	{
		readonly StatusUp.Type first;
		readonly StatusUp.Type second;

		public MixedStatusUP(StatusUp.Type first, StatusUp.Type second)
		{
			this.first = first;
			this.second = second;
		}

		public bool IsEffective(StatusUp.Type type)
		{
			return ((first | second) & type) != 0;
		}

		public bool IsSecondType(StatusUp.Type type)
		{
			return (second & type) != 0;
		}
	}
}
