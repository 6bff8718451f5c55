/*
 * Fills a character status panel with the character's name, ATK/HP/DEF values after passive skills
 * are applied, an optional synergy row and the first skill of each equipped weapon, head and body
 * part. Init blanks the skill labels and hides the synergy row. SetCharacterInfo then fills
 * everything from a CharaModel. SetOnPressDelegate wires the skill button separately. The icon
 * widgets come from PrefabLocator instances, fetched through GetInstance each time a property is
 * read.
 */
using UnityEngine;

public class EquipmentCharacterStatusWindow : MonoBehaviour {

	//-----------------------------------------------------------------------------
	//	Components
	//-----------------------------------------------------------------------------
	[SerializeField] PrefabLocator _atkIconTextLocatorLocator;
	EquipmentStatusIconText atkIconText { get { return _atkIconTextLocatorLocator.GetInstance<EquipmentStatusIconText>();} }

	[SerializeField] PrefabLocator _hpIconTextLocatorLocator;
	EquipmentStatusIconText hpIconText { get { return _hpIconTextLocatorLocator.GetInstance<EquipmentStatusIconText>();} }

	[SerializeField] PrefabLocator _defIconTextLocatorLocator;
	EquipmentStatusIconText defIconText { get { return _defIconTextLocatorLocator.GetInstance<EquipmentStatusIconText>();} }

	// synergy
	[SerializeField] PrefabLocator _iconMaterialLocator;
	IconMaterial iconMaterial { get { return _iconMaterialLocator.GetInstance<IconMaterial>(); } }

	// skill
	[SerializeField] TextMesh textCharacterName;
	[SerializeField] TextMesh textWeaponSkillName;
	[SerializeField] TextMesh textHeadSkillName;
	[SerializeField] TextMesh textBodySkillName;

	[SerializeField] GameObject synergyPart;
	[SerializeField] TextMesh textSynergyValue;

	[SerializeField] EX2D_Button buttonSkill;

	//-----------------------------------------------------------------------------
	//	Methods
	//-----------------------------------------------------------------------------

	public void Init() {
		// skill
		textWeaponSkillName.text = string.Empty;
		textHeadSkillName.text = string.Empty;
		textBodySkillName.text = string.Empty;

		// synergy
		synergyPart.SetActive(false);
	}

	/// <summary>
	/// The stat values are those returned by PassiveSkillUtils.ApplyPassiveSkill for this character
	/// together with the friends array, not the raw model values.
	/// </summary>
	public void SetCharacterInfo(CharaModel charaModel, CharaModel[] friends, int totalCost, int maxCost) {

		// name
		textCharacterName.text = charaModel.name;

		PassiveSkillUtils.SkillAppliedStatus appliedStatus = PassiveSkillUtils.ApplyPassiveSkill(charaModel, friends, 0);

		// status
		atkIconText.SetIconIndex( StatusIconIndex.ATK );
		atkIconText.SetText( appliedStatus.atk.ToString(), false );
		
		hpIconText.SetIconIndex( StatusIconIndex.HP );
		hpIconText.SetText( appliedStatus.hp.ToString(), false );

		defIconText.SetIconIndex( StatusIconIndex.DEF );
		defIconText.SetText( appliedStatus.def.ToString(), false );

		// synergy
		if( charaModel.synergy.count > 0 ) {
			synergyPart.SetActive(true);
			iconMaterial.SetMaterialIcon( charaModel.synergy.material );
			textSynergyValue.text = charaModel.synergy.upRate.ToString();
		} else {
			synergyPart.SetActive(false);
		}

		// skill
		string noneString = GameString.GetString(Message.Common_msg.GACHA_SKILL_NONE);

		// Only the first skill of each part is shown. A null or empty skill list falls back to the
		// localized "none" text. For example, a head with skills [A, B] shows A, and a body with
		// no list shows the none string.
		if( charaModel.weapon.skills != null && charaModel.weapon.skills.Count > 0 ) {
			var skill = charaModel.weapon.skills[0];
			textWeaponSkillName.text = skill.name;
		} else {
			textWeaponSkillName.text = noneString;
		}

		if( charaModel.head.skills != null && charaModel.head.skills.Count > 0 ) {
			var skill = charaModel.head.skills[0];
			textHeadSkillName.text = skill.name;
		} else {
			textHeadSkillName.text = noneString;
		}

		if( charaModel.body.skills != null && charaModel.body.skills.Count > 0 ) {
			var skill = charaModel.body.skills[0];
			textBodySkillName.text = skill.name;
		} else {
			textBodySkillName.text = noneString;
		}

	}

	/// <summary>
	/// Wires the skill button only when both the button and the callback exist; otherwise the
	/// button keeps whatever press handler it already had. The press is forwarded with the pressed
	/// button.
	/// </summary>
	public void SetOnPressDelegate( System.Action<EX2D_Button> onPress ) {

		if( buttonSkill != null && onPress != null ) {

			buttonSkill.SetOnPressedDelegate( btn => {
				onPress(btn);
			});

		}

	}
}
