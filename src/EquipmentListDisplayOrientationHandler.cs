/*
 * Swaps a GachaEquipmentListDisplay's stand step definitions between a portrait list and a
 * landscape list, then refreshes its items. The display is fetched once in Initialize, which also
 * applies the manager's current mode, and each later change reapplies the matching list.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof(GachaEquipmentListDisplay) )]
public class EquipmentListDisplayOrientationHandler : OrientationHandler {
	
	[SerializeField]
	private List<GachaDisplayStandStepDefinition>	portraitStandStepDefaultDefinitions;	  //	縦のスタンドステップデフォルト設定リスト
	
	[SerializeField]
	private List<GachaDisplayStandStepDefinition>	landscapeStandStepDefaultDefinitions;	  //	横のスタンドステップデフォルト設定リスト
	
	private GachaEquipmentListDisplay  m_equipmentListDisplay;

	protected override void Initialize() {
		m_equipmentListDisplay = GetComponent<GachaEquipmentListDisplay>();
		if(m_equipmentListDisplay == null){ return;}
		
		SetStandStepDefinitions( Singleton<OrientationManager>.I.CurrentMode );
	}

	protected override void OnChangedOrientation( OrientationManager.Orientation orientation ) {
		SetStandStepDefinitions(orientation);
	}
	
	/// <summary>
	/// Reads m_equipmentListDisplay, so Initialize must have found the component first.
	/// </summary>
	private void SetStandStepDefinitions( OrientationManager.Orientation orientation ){
		switch(orientation)
		{
			case OrientationManager.Orientation.PORTRAIT:	//	縦
				m_equipmentListDisplay.SetStandStepDefinitions(portraitStandStepDefaultDefinitions);
				break;
			case OrientationManager.Orientation.LANDSCAPE:	//	横向
				m_equipmentListDisplay.SetStandStepDefinitions(landscapeStandStepDefaultDefinitions);
				break;
		}
		// This runs even for an orientation that matches neither case, and then it refreshes with
		// the definitions set before.
		m_equipmentListDisplay.UpdateListItems();
	}

}
