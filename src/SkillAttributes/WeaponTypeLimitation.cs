namespace SkillAttributes
{
	/// <summary>
	/// Limits a passive skill's status bonus to one weapon type.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public class WeaponTypeLimitation : System.Attribute
	{
		readonly WeaponParameter.TYPE type;

		public WeaponTypeLimitation(WeaponParameter.TYPE type)
		{
			this.type = type;
		}

		public bool IsEffective(WeaponParameter.TYPE weapon)
		{
			return type == weapon;
		}
	}
}
