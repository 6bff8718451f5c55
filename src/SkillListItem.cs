/*
 * A single row in a skill list: it shows an equipment type icon and the skill name, and passes its
 * skill to the callback when its button is pressed.
 */
using System;
using UnityEngine;

public class SkillListItem : MonoBehaviour
{
    [SerializeField]
    [AutoSetAttribute]
	PrefabLocator iconLocator;
    [SerializeField]
    [AutoSetAttribute]
    TextMesh skillNameLabel;
    [SerializeField]
    EX2D_Button button;
    
    Action onSelect;

	/// <summary>
	/// Looked up through the locator on every access.
	/// </summary>
	IconEquipmentType icon { get { return iconLocator.GetInstance<IconEquipmentType>(); } }

	public void Initialize( EQUIPMENT_TYPE equipmentType, SkillModel skill, Action<SkillModel> onSelectCallback )
	{
		icon.SetEquipmentIconIndex( equipmentType );
		skillNameLabel.text = skill.name;
		// The lambda captures skill, so each row reports its own model.
		this.button.SetOnPressedDelegate( (b) =>
		{
			onSelectCallback( skill );
		} );
	}
}
