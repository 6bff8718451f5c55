using UnityEngine;

/// <summary>
/// レアリティアイコン.
/// </summary>
public class UIRarityIcon : ToggleImage {
	/// <summary>
	/// レアリティを元にしてアイコン設定.
	/// </summary>
	/// <param name="rarity">Rarity.</param>
	public void SetRarityIconIndex(RARITY_TYPE rarity)
	{
		// The rarity is mapped through ItemModel rather than cast, so the image order need not
		// follow the enum.
		SetIndex(ItemModel.GetRarityIndex(rarity));
	}
}
