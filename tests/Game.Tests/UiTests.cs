using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// The UI scene's menus, opened through GUIManager as the game opens them, after the game's own
/// login against the API server stand-in.
public class UiTests
{
	static readonly List<string> faults = new List<string>();

	/// The UI scene as the host builds it, logged in through the game's login call.
	static void LogIn()
	{
		GameServer.ApiServer.Start();
		Host.Register();
		Engine.LoadScene("UIScene");
		Engine.Step();
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) faults.Add(text); });
		ErrorCode? login = null;
		Singleton<LoginManager>.I.Login(e => login = e);
		Until(() => login != null);
		Assert.Equal(ErrorCode.ERR_NONE, login);
	}

	static void Until(Func<bool> done, int seconds = 20)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed < TimeSpan.FromSeconds(seconds)) { Engine.Step(); Thread.Sleep(1); }
	}

	/// Opens the menu with OpenPanel (its requests first, then shown) and waits until it is open.
	static T Open<T>() where T : EX2D_GUIController
	{
		T menu = GUIManager.GetMenu<T>();
		Assert.NotNull(menu);
		faults.Clear();
		menu.OpenPanel();
		Until(() => menu.CurrentState == EX2D_GUIController.State.Opened, 5);
		for (int i = 0; i < 10; i++) Engine.Step();
		Console.WriteLine("[ui] " + typeof(T).Name + " " + menu.CurrentState + " faults " + faults.Count + (faults.Count > 0 ? ": " + string.Join(" | ", faults.Select(f => string.Join(" < ", f.Split('\n').Where(l => l.Contains("/src/")).Select(l => l.Trim().Replace("/work/wt-ui/src/", "")).Take(4))).Distinct().Take(3)) : ""));
		return menu;
	}

	static void Scratch()
	{
		LogIn();
		Open<Menu_Home>(); Open<Menu_Quest>(); Open<Menu_Equipment>(); Open<Menu_EquipmentList>(); Open<Menu_EquipmentDetail>();
		Open<Menu_EquipmentChange>(); Open<Menu_ElementEquip>(); Open<Menu_Kyoka>(); Open<Menu_Shinka>(); Open<Menu_Disintegration>();
		Open<Menu_GouseiMain>(); Open<Menu_Recipe>(); Open<Menu_Gacha>(); Open<Menu_Shop>(); Open<Menu_Friend>(); Open<Menu_Present>();
		Open<Menu_LoginBonus>(); Open<Menu_EventTowerList>(); Open<Menu_Config>();
	}

	[Fact]
	public void ScratchRun() { Isolated.Run(typeof(UiTests), nameof(Scratch)); }
}
