/// <summary>
/// Rarity keys of the bundled combo rates and skill points.
/// </summary>
public static class ComboType
{
	/// <summary>
	/// One entry covers the weapon at every rarity: rates are looked up at the highest key at or
	/// below the weapon's rarity, and this key is below them all.
	/// </summary>
	public const int MAX = (int)RARITY_TYPE.UNKNOWN;
}
