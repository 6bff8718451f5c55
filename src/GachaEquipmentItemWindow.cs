/*
 * Fills a gacha equipment detail panel from an equipment model and an optional skill.
 * SetAdEquipment first chooses the equipment-type or weapon-type icon, then sets the parameter
 * icon, value text and blink color for the slot, and then writes the wrapped name, the material
 * icon and the skill row. Children found by name are searched for on first use and cached.
 * Instances behind a PrefabLocator are fetched on every access.
 */
using UnityEngine;

public class GachaEquipmentItemWindow : MonoBehaviour
{
	[SerializeField] private TextMesh textEquipmentName;
	[SerializeField] private IconEquipmentType iconEquipmentType;
	[SerializeField] private IconWeaponType iconWeaponType;

	[SerializeField]
	private PrefabLocator _parameterIconTextLocator;

	[SerializeField]
	private PrefabLocator _skillIconTextLocator;

	private TextMeshHelper _textSkillDescription;
	private IconMaterial _iconMaterial;

	[SerializeField] private Color colorWeaponParameterText;
	[SerializeField] private Color colorHeadParameterText;
	[SerializeField] private Color colorBodyParameterText;

	private EquipmentStatusIconText parameterIconText {
		get {
			return _parameterIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}

	private EquipmentStatusIconText skillIconText {
		get {
			return _skillIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}

	/// <summary>
	/// Found by a recursive search for a child named "TextSkillDescription" and cached; if the
	/// search yields null, it runs again on the next access.
	/// </summary>
	private TextMeshHelper textSkillDescription {
		get {
			if (_textSkillDescription == null) {
				_textSkillDescription = UITransformHelper.FindRecursively<TextMeshHelper> (this.transform, "TextSkillDescription");
			}
			return _textSkillDescription;
		}
	}

	private IconMaterial iconMaterial {
		get {
			if (_iconMaterial == null) {
				_iconMaterial = UITransformHelper.FindRecursively<IconMaterial>(this.transform, "IconMaterial");
			}
			return _iconMaterial;
		}
	}

	public void SetAdEquipment(EquipmentModel adEquipment, SkillModel skillModel, EQUIPMENT_TYPE equipmentType)
	{
		// For any type other than WEAPON, HEAD or BODY the method returns here and leaves the
		// whole panel unchanged.
		switch (equipmentType) {
		case EQUIPMENT_TYPE.WEAPON:
			iconEquipmentType.gameObject.SetActive (false);
			iconWeaponType.gameObject.SetActive (true);
			// The weapon icon index comes from the equipment's model name, not from equipmentType.
			iconWeaponType.SetWeaponIconIndex (WeaponParameter.GetWeaponTypeByName (adEquipment.model));
			break;
		case EQUIPMENT_TYPE.HEAD: 
		case EQUIPMENT_TYPE.BODY: 
			iconEquipmentType.gameObject.SetActive (true);
			iconEquipmentType.SetEquipmentIconIndex (equipmentType);
			iconWeaponType.gameObject.SetActive (false);
			break;
		default:
			return;
		}

		// WEAPON shows ATK, HEAD shows HP and BODY shows DEF, each with the equipment's maxValue
		// and the serialized blink color for that slot.
		switch (equipmentType) {
		case EQUIPMENT_TYPE.WEAPON:
			parameterIconText.SetIconIndex(StatusIconIndex.ATK);
			parameterIconText.SetText (adEquipment.maxValue.ToString (), false);
			parameterIconText.blinkFromColor = colorWeaponParameterText;
			break;
		case EQUIPMENT_TYPE.HEAD:
			parameterIconText.SetIconIndex(StatusIconIndex.HP);
			parameterIconText.SetText (adEquipment.maxValue.ToString (), false);
			parameterIconText.blinkFromColor = colorHeadParameterText;
			break;
		case EQUIPMENT_TYPE.BODY:
			parameterIconText.SetIconIndex(StatusIconIndex.DEF);
			parameterIconText.SetText (adEquipment.maxValue.ToString (), false);
			parameterIconText.blinkFromColor = colorBodyParameterText;
			break;
		default:
			return;
		}
		parameterIconText.StopBlink (false, false);

		// Expects the name TextMesh to carry a TextWordWrapper, and writes the wrapped result
		// straight into the text.
		var textWordWrapper = textEquipmentName.GetComponent<TextWordWrapper> ();
		textEquipmentName.text = textWordWrapper.WrapText (adEquipment.name);

		iconMaterial.SetMaterialIcon ((int)adEquipment.GetMaterialType ());

		// With no skill only the skill row is hidden; the description text is not touched in this
		// branch.
		if (skillModel != null) {
			skillIconText.gameObject.SetActive (true);
			skillIconText.SetIconIndex (StatusIconIndex.SKILL);
			skillIconText.SetText (skillModel.name, false);
			// A fixed color in code, not one of the serialized colors, is used for the skill text
			// blink.
			skillIconText.blinkFromColor = new Color (1f, 0.64f, 0f, 1f);

			textSkillDescription.SetText (GameString.DecodeString (skillModel.description));
		} else {
			skillIconText.gameObject.SetActive (false);
		}
	}
}
