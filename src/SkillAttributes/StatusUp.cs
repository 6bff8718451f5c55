namespace SkillAttributes
{
	/// <summary>
	/// Names the stats (attack, HP, defence) that a passive skill raises by its rate.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class StatusUp : System.Attribute
	{
		[System.Flags]
		public enum Type
		{
			None = 0,
			Attack = 1 << 0,
			HP = 1 << 1,
			Defence = 1 << 2,
		}

		readonly Type types;

		public StatusUp(Type types)
		{
			this.types = types;
		}

		public bool IsEffective(Type type)
		{
			return (types & type) != 0;
		}
	}
}
