using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UiTests;

/// The equipment job's screens, opened through GUIManager after the game's login against the API
/// server stand-in.
public class UiEquipmentTests
{
	static void Probe()
	{
		LogIn();
		var list = Open<Menu_EquipmentList>();
		var equipment = Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments[0];
		GUIManager.GetMenu<Menu_EquipmentDetail>().SetEquipmentInfo(list, equipment, true, true, true);
		Open<Menu_EquipmentDetail>();
		GUIManager.GetMenu<Menu_EquipmentChange>().SelectedCharacterID = Singleton<LocalCacheManager>.I.UserChara.GetClone().charas[0].charaId;
		Open<Menu_EquipmentChange>();
		Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.ELEMENT_EQUIP);
		Open<Menu_ElementEquip>();
		Open<Menu_Kyoka>();
		Open<Menu_Shinka>();
		Open<Menu_Disintegration>();
		Open<Menu_Recipe>();
	}

	[Fact]
	public void ProbeAll() { Isolated.Run(typeof(UiEquipmentTests), nameof(Probe)); }
}
