using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// The UI scene started from the host, logged in against the API server stand-in; screens are
/// opened through GUIManager the game's own way (GetMenu, OpenPanel) and the routes each asked
/// the server for are read from the server's log.
public class UiScene
{
	public readonly List<string> Requests = new List<string>();

	public UiScene()
	{
		Host.Run(600);
		GameServerStart.Server.Log = line => { lock (Requests) Requests.Add(line); };
		Singleton<LoginManager>.I.Login();
		RunUntil(() => Singleton<LoginManager>.I.Logined);
	}

	public void RunUntil(Func<bool> done, int maxFrames = 1200)
	{
		for (int i = 0; i < maxFrames && !done(); i++) Host.Step();
		Assert.True(done());
	}

	public T Open<T>(Action<T> prepare = null) where T : EX2D_GUIController
	{
		lock (Requests) Requests.Clear();
		T menu = GUIManager.GetMenu<T>();
		Assert.NotNull(menu);
		if (prepare != null) prepare(menu);
		menu.OpenPanel();
		RunUntil(() => menu.CurrentState == EX2D_GUIController.State.Opened);
		return menu;
	}

	public bool Requested(string route)
	{
		lock (Requests) return Requests.Any(r => r.StartsWith("[GameServer] " + route + " -> ok"));
	}
}

[CollectionDefinition("UI")]
public class UiCollection : ICollectionFixture<UiScene> { }
