using UnityEngine;

/// <summary>
/// 表示ON,OFF可能なレアリティアイコン用の汎用モジュール.
/// </summary>
public class UIRarityIconToggle : MonoBehaviour
{
	[SerializeField]
	PrefabLocator m_IconOn;				//!< ON時の表示物.
	[SerializeField]
	PrefabLocator m_IconOff;			//!< OFF時の表示物.

	/// <summary>
	/// ON/OFF状態を外部から設定する.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetEnable( bool enable )
	{
		// Exactly one of the two icons is active at a time.
		m_IconOn.gameObject . SetActive( enable );
		m_IconOff.gameObject.SetActive( !enable );
	}

	/// <summary>
	/// アイコンのレアリティを設定.
	/// </summary>
	/// <param name="rarity">Rarity.</param>
	public void SetRarity( RARITY_TYPE rarity )
	{
		// The rarity is set on both the on and off instances, so toggling later shows a matching
		// icon.
		UIRarityIcon rarityIconOn = m_IconOn.GetInstance<UIRarityIcon>();
		rarityIconOn.SetRarityIconIndex( rarity );
		UIRarityIcon rarityIconOff = m_IconOff.GetInstance<UIRarityIcon>();
		rarityIconOff.SetRarityIconIndex( rarity );
	}
}
