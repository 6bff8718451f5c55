namespace SkillAttributes
{
	/// <summary>
	/// Limits a passive skill's status bonus to equipment of one material.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public class MaterialTypeLimitation : System.Attribute
	{
		/// <summary>
		/// Compared as an int with the equipment's material number (see MATERIAL_TYPE).
		/// </summary>
		public enum Type
		{
			Wood = 1,
			Bone = 2,
			Iron = 3,
			Crystal = 4,
			Darklight = 5,
		}

		readonly Type type;

		public MaterialTypeLimitation(Type type)
		{
			this.type = type;
		}

		public bool IsEffective(int material)
		{
			return (int)type == material;
		}
	}
}
