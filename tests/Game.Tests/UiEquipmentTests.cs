using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UiTests;

/// The equipment job's screens, opened through GUIManager after the game's login against the API
/// server stand-in.
public class UiEquipmentTests
{
	static void Dump(Component menu)
	{
		foreach (var g in Shown<MonoBehaviour>(menu).Where(c => c.GetType().Name.StartsWith("ListItem")).GroupBy(c => c.GetType().Name)) Console.WriteLine("[dump] " + menu.GetType().Name + " " + g.Key + " x" + g.Count());
		foreach (var t in Shown<TextMesh>(menu).Where(t => !string.IsNullOrEmpty(t.text))) Console.WriteLine("[dump] " + menu.GetType().Name + " text " + t.name + " = " + t.text.Replace("\n", " "));
	}

	static void Probe()
	{
		LogIn();
		Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.ELEMENT_EQUIP);
		Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.COMPO);
		var list = Open<Menu_EquipmentList>();
		var equipment = Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments[0];
		GUIManager.GetMenu<Menu_EquipmentDetail>().SetEquipmentInfo(list, equipment, true, true, true);
		Dump(Open<Menu_EquipmentDetail>());
		GUIManager.GetMenu<Menu_EquipmentChange>().SelectedCharacterID = Singleton<LocalCacheManager>.I.UserChara.GetClone().charas[0].charaId;
		Dump(Open<Menu_EquipmentChange>());
		Dump(Open<Menu_ElementEquip>());
		Dump(Open<Menu_Kyoka>());
		Dump(Open<Menu_Shinka>());
		Dump(Open<Menu_Disintegration>());
		Dump(Open<Menu_Recipe>());
	}

	[Fact]
	public void ProbeAll() { Isolated.Run(typeof(UiEquipmentTests), nameof(Probe)); }
}
