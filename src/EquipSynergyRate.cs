/*
 * Shows a synergy percentage for a material, with colour tweens and up or down arrows chosen by
 * the sign of the rate, and type icons for a weapon or an equipment kind. SetSynergyRate sets the
 * text, tweens, arrows and material icon in one pass. SetType decides which of the two type icons
 * is visible and forwards to SetWeaponType or SetEquipmentType.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipSynergyRate : MonoBehaviour {

	#region SerializeField
	[SerializeField]
	private PrefabLocator _iconMaterial;
	[SerializeField]
	private TextMesh m_TextSynergyValue;
	[SerializeField]
	private List<TextMeshColorTween> m_SynergyColorTweenList;

	[SerializeField]
	private PrefabLocator _iconWeaponType;

	[SerializeField]
	private PrefabLocator _iconEquipmentType;

	[SerializeField]
	private PrefabLocator m_iconUp;
	[SerializeField]
	private PrefabLocator m_iconDown;

	[SerializeField]
	private Color m_BlinkUpColor;
	[SerializeField]
	private Color m_BlinkDownColor;
	[SerializeField]
	private Color m_BlinkFromColor;

	#endregion signatures

	#region properties

	/// <summary>
	/// Each access resolves the instance through its locator; the three properties do the same for
	/// the material, weapon-type and equipment-type icons.
	/// </summary>
	IconMaterial m_IconMaterial
	{
		get
		{
			return _iconMaterial.GetInstance<IconMaterial>();
		}
	}

	IconWeaponType m_IconWeaponType
	{
		get
		{
			return _iconWeaponType.GetInstance<IconWeaponType>();
		}
	}

	IconEquipmentType m_IconEquipmentType
	{
		get
		{
			return _iconEquipmentType.GetInstance<IconEquipmentType>();
		}
	}

	#endregion properties

	/// <summary>
	/// シンクロ率
	/// </summary>
	public void SetSynergyRate(int materialId, int rate)
	{
		// The sign of the rate picks the look. Positive tweens toward m_BlinkUpColor and shows the
		// up arrow, negative tweens toward m_BlinkDownColor and shows the down arrow. Zero stops
		// the tweens, returns the text to m_BlinkFromColor and hides both arrows. For example rate
		// -5 shows "-5%" with the down arrow.
		Debug.Log ("[EquipSynergyRate:g]" + materialId + "    rate=" + rate);
		// 数字
		m_TextSynergyValue.text = rate.ToString () + "%";

		if (m_SynergyColorTweenList.Count > 0) {
			foreach(var synergy_color_tween in m_SynergyColorTweenList)
			{
				// At zero the target colour is reset before stopping, and each tween's TextMesh
				// colour is also written directly.
				if (rate == 0) {
					// 最初にセットされている色に戻し、アニメ停止
					synergy_color_tween.toColor = m_BlinkFromColor;
					synergy_color_tween.Stop();
					// テキスト色を直書きでとめる
					var tm = synergy_color_tween.GetComponent<TextMesh>();
					if(tm != null)
					{
						tm.color = m_BlinkFromColor;
					}
				} else if (rate > 0) {
					// 上昇アニメ再生
					synergy_color_tween.toColor = m_BlinkUpColor;
					synergy_color_tween.Play();
				} else {
					// 下降アニメ再生
					synergy_color_tween.toColor = m_BlinkDownColor;
					synergy_color_tween.Play();
				}
			}
		}

		if (rate == 0) {
			m_iconUp.gameObject.SetActive (false);
			m_iconDown.gameObject.SetActive (false);
		} else {
			// 上矢印アイコン
			m_iconUp.gameObject.SetActive (rate > 0);
			// 下矢印アイコン
			m_iconDown.gameObject.SetActive (rate < 0);
		}

		// アイコン
		switch (materialId) {
		// Material ids 0 and 99 hide the material icon; any other id shows the icon and sets it
		// from the id.
		case 0:
		case 99:
			m_IconMaterial.gameObject.SetActive (false);
			break;
		default:
			m_IconMaterial.gameObject.SetActive (true);
			m_IconMaterial.SetMaterialIcon(materialId);
			break;
		}
	}

	// 装備品のタイプアイコンをセットする
	public void SetType(WeaponParameter.TYPE weaponType=WeaponParameter.TYPE.NONE, EQUIPMENT_TYPE equipmentType=EQUIPMENT_TYPE.UNKNOWN)
	{
		// A weapon type takes precedence: when both a weapon type and an equipment type are given,
		// only the weapon icon shows. With both left at their defaults, NONE and UNKNOWN, both
		// icons are hidden.
		bool isWeapon = ! (WeaponParameter.TYPE.NONE == weaponType);
		bool isEquipment = !(EQUIPMENT_TYPE.UNKNOWN == equipmentType);

		// 装備じゃないやつならアイコンを両方隠す
		if (!isWeapon && !isEquipment) {
			m_IconWeaponType.gameObject.SetActive (false);
			m_IconEquipmentType.gameObject.SetActive (false);
			Debug.Log ("[EquipSyn:g]no equip");
			return;
		}

		m_IconWeaponType.gameObject.SetActive (isWeapon);
		m_IconEquipmentType.gameObject.SetActive (isWeapon ? false : isEquipment);

		if (isWeapon) {
			SetWeaponType (weaponType);
		} else if (isEquipment) {
			SetEquipmentType (equipmentType);
		}
	}

	/// <summary>
	/// 武器のタイプのアイコンをセットする
	/// </summary>
	public void SetWeaponType( WeaponParameter.TYPE type )
	{
		m_IconWeaponType.SetWeaponIconIndex ( type );
	}

	/// <summary>
	/// 装備用アイコンをセットする
	/// </summary>
	public void SetEquipmentType( EQUIPMENT_TYPE type )
	{
		m_IconEquipmentType.SetEquipmentIconIndex ( type );
	}

}
