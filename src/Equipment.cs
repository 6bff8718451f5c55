namespace Battle.Cirno.Equipment
{
	/// <summary>
	/// Equipment kinds as the server numbers them.
	/// </summary>
	public static class Equipment
	{
		public static class Weapon
		{
			/// <summary>
			/// The weapon types, in the same order as WeaponType.
			/// </summary>
			public enum Type
			{
				Blade,
				Hammer,
				Lance,
				Rod,
				Glove,
			}
		}
	}
}
