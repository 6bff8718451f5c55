/// <summary>
/// Fixed values of the game's rules that screens compare against.
/// </summary>
public static class Consts
{
	public static class ItemLogicDefinition
	{
		public static class ItemRarity
		{
			/// <summary>
			/// The lowest rarity an item counts as rare from.
			/// </summary>
			public const RARITY_TYPE RARE = RARITY_TYPE.A;
		}
	}
}
