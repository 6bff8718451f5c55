namespace SkillAttributes
{
	/// <summary>
	/// Names the equipment stats a passive skill raises, as flags (for example Attack | Defence).
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class StatusUp : System.Attribute
	{
		[System.Flags]
		public enum Type
		{
			None = 0,
			Attack = 1,
			HP = 2,
			Defence = 4,
		}

		readonly Type type;

		public StatusUp(Type type)
		{
			this.type = type;
		}

		public bool IsEffective(Type type)
		{
			return (this.type & type) != 0;
		}
	}
}
