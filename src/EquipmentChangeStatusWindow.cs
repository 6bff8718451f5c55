/*
 * Shows the selected character's cost, attack, HP, defense and synergy on the equipment change
 * screen. It compares the current stats with the stats after trying on a selected piece. The
 * "before" values come from PassiveSkillUtils applied against the other characters. The "after"
 * values come from a CharacterStatusCalculator loaded with the current equipment, with the
 * selected piece swapped into its slot. Each stat's colour shows whether it rose, fell or stayed
 * the same. The cost blinks when it goes over the limit.
 */
using UnityEngine;

/// <summary>
/// 除装備画面の右スクリーンのウィンドウを制御するクラス
/// </summary>
public class EquipmentChangeStatusWindow : MonoBehaviour
{

	[SerializeField]
	private PrefabLocator _costIconTextLocator;

	private EquipmentStatusIconText costIconText {
		get{ return _costIconTextLocator.GetInstance<EquipmentStatusIconText>(); }
	}

	[SerializeField]
	private PrefabLocator _atkIconTextLocatorLocator;

	private EquipmentStatusIconText atkIconText {
		get{ return _atkIconTextLocatorLocator.GetInstance<EquipmentStatusIconText>(); }
	}

	[SerializeField]
	private PrefabLocator _hpIconTextLocatorLocator;

	private EquipmentStatusIconText hpIconText {
		get{ return _hpIconTextLocatorLocator.GetInstance<EquipmentStatusIconText>(); }
	}

	[SerializeField]
	private PrefabLocator _defIconTextLocatorLocator;

	private EquipmentStatusIconText defIconText{
		get{ return _defIconTextLocatorLocator.GetInstance<EquipmentStatusIconText>(); }
	}

	[SerializeField]
	private Color				colorCostOver = Color.red;
	[SerializeField]
	private Color				colorParameterUp = Color.green;
	[SerializeField]
	private Color				colorParameterDown = Color.red;

	[SerializeField]
	private PrefabLocator _iconMaterialLocator;

	private IconMaterial iconMaterial {
		get{ return _iconMaterialLocator.GetInstance<IconMaterial>(); }
	}

	[SerializeField]
	private GameObject			synergyPart;
	[SerializeField]
	private TextMesh			textSynergyValue;
	[SerializeField]
	private GameObject			noSynergyPart;
	[SerializeField]
	private TextMeshColorTween[]textColorTweens;

	public void Init() {
		synergyPart.SetActive(false);
		noSynergyPart.SetActive(false);
	}

	/// <summary>
	/// キャラ選択情報を元に、ステータス値を設定する
	/// </summary>
	/// <param name="selectedEquipment"></param>
	/// <param name="currentEquipedWeapon"></param>
	/// <param name="currentEquipedHead"></param>
	/// <param name="currentEquipedBody"></param>
	/// <param name="charaModel"></param>
	public void SetEquipmentInfo(
		EquipmentModel selectedEquipment,
		EquipmentModel currentEquipedWeapon,
		EquipmentModel currentEquipedHead,
		EquipmentModel currentEquipedBody,
		CharaModel charaModel,
		CharaModels charaModels,
		int currentCost,
		int maxCost,
		EquipmentsModel equipmentsModel
	) {

		MATERIAL_TYPE beforeSynergyMaterial = (MATERIAL_TYPE)charaModel.synergy.material;
		// The other characters are passed with this character removed by charaId, whereas the
		// calculator context below receives the full list.
		PassiveSkillUtils.SkillAppliedStatus beforeAppliedStatus = PassiveSkillUtils.ApplyPassiveSkill(charaModel, charaModels.charas.FindAll(x => x.charaId != charaModel.charaId).ToArray());

		var calculator = new CharacterStatusCalculator();
		calculator.SetSynergyRateList(equipmentsModel.synergyRate);
		calculator.SetSynergyTable(equipmentsModel.synergyCombinations);
		calculator.SetContext(new CharacterStatusContext(charaModel, currentEquipedWeapon, currentEquipedHead, currentEquipedBody, charaModels.charas.ToArray()));
		// With no selection, or a type outside the three slots, the calculator keeps the current
		// equipment, so the "after" values describe the current setup.
		if (selectedEquipment != null) {
			switch (selectedEquipment.GetEquipmentType ()) {
			case EQUIPMENT_TYPE.WEAPON:
				calculator.ChangeWeapon (selectedEquipment);
				break;
			case EQUIPMENT_TYPE.HEAD:
				calculator.ChangeHead (selectedEquipment);
				break;
			case EQUIPMENT_TYPE.BODY:
				calculator.ChangeBody (selectedEquipment);
				break;
			default:
				
				break;
			}
		}
		int calculatedAtk = calculator.atk;
		int calculatedHp = calculator.hp;
		int calculatedDef = calculator.def;
		MATERIAL_TYPE calculatedSynergyMaterial = (MATERIAL_TYPE)calculator.synergyMaterial;
		int calculatedSynergyRate = calculator.synergyRate;

		SetCost(currentCost, maxCost);
		SetParameters(beforeAppliedStatus.atk, beforeAppliedStatus.hp, beforeAppliedStatus.def, calculatedAtk, calculatedHp, calculatedDef);
		SetSynergy(calculatedSynergyRate, calculatedSynergyMaterial, calculatedSynergyRate);
	}

	/// <summary>
	/// The text reads "current/max". The cost blinks between white and colorCostOver only when
	/// current is strictly above max, so 55/50 blinks and 50/50 does not.
	/// </summary>
	private void SetCost(int currentCost, int maxCost) {

		costIconText.SetIconIndex(StatusIconIndex.COST);
		costIconText.SetText(currentCost.ToString() + "/" + maxCost);
		costIconText.blinkFromColor = Color.white;
		costIconText.blinkToColor = colorCostOver;

		if(currentCost > maxCost) {
			costIconText.StartBlink(false, false);
		} else {
			costIconText.StopBlink(false, false);
		}
	}

	/// <summary>
	/// 選択したキャラの諸パラメータを設定
	/// </summary>
	private void SetParameters(
		int beforeAtk
		, int beforeHp
		, int beforeDef
		, int afterAtk
		, int afterHp
		, int afterDef
	) {
		SetParameterIconText(atkIconText, StatusIconIndex.ATK, beforeAtk, afterAtk);
		SetParameterIconText(hpIconText, StatusIconIndex.HP, beforeHp, afterHp);
		SetParameterIconText(defIconText, StatusIconIndex.DEF, beforeDef, afterDef);
	}

	/// <summary>
	/// The colour shows the direction of change. Attack going from 100 to 120 gets
	/// colorParameterUp, 120 to 100 gets colorParameterDown, and an equal value stays white. Only
	/// the new value is shown as text.
	/// </summary>
	private void SetParameterIconText(EquipmentStatusIconText iconText, StatusIconIndex iconIndex, int before, int after) {
		if(before < after) {
			iconText.blinkFromColor = colorParameterUp;
		} else if(before > after) {
			iconText.blinkFromColor = colorParameterDown;
		} else {
			iconText.blinkFromColor = Color.white;
		}

		iconText.SetIconIndex(iconIndex);
		iconText.SetText("" + after);
		iconText.StopBlink();
	}

	/// <summary>
	/// シナジー情報を設定
	/// </summary>
	private void SetSynergy(int beforeSynergyRate, MATERIAL_TYPE afterSynergyMaterial, int afterSynergyRate) {
		int diff = afterSynergyRate - beforeSynergyRate;
		// A rate of zero or below shows the no-synergy panel instead of the material icon and
		// value.
		if(afterSynergyRate > 0) {
			synergyPart.SetActive(true);
			noSynergyPart.SetActive(false);

			iconMaterial.SetMaterialIcon((int)afterSynergyMaterial);

			textSynergyValue.text = afterSynergyRate.ToString();
		} else {
			synergyPart.SetActive(false);
			noSynergyPart.SetActive(true);
		}

		// The text colour tweens play only when the after rate is strictly greater than the before
		// rate; otherwise they are stopped.
		EnableSynergyColorTweens(diff > 0);
	}

	private void EnableSynergyColorTweens(bool enable) {
		foreach(var colorTween in textColorTweens) {
			if(enable) {
				colorTween.Play();
			} else {
				colorTween.Stop();
			}
		}
	}
}
