using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// The models' requests through HTTPRequest2 against the API server stand-in, and the login from
/// the title. Each body runs in a process of its own, on a device of its own.
public class ModelsTests
{
	static void FreshDevice()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(dir)) Directory.Delete(dir, true); };
	}

	/// The network managers on a fresh device, with the API server stand-in.
	static void Network()
	{
		FreshDevice();
		GameServer.ApiServer.Start();
		foreach (string name in new[] { "HTTP", "HTTPRequest2", "CookieManager", "LocalCacheManager" })
			new GameObject(name).AddComponent(Placeholder.GameType(name));
	}

	/// Runs the host's frames until done, for at most 30 seconds.
	static void Until(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed < TimeSpan.FromSeconds(30)) { Host.Step(); Thread.Sleep(1); }
		Assert.True(done());
	}

	static T Answer<T>(string api, params string[] fields) where T : BaseModel<T>, new()
	{
		T answer = null;
		HTTPRequest2.I.RequestAPI<T>(api, HTTP.MakePostParams2(fields), m => answer = m);
		Until(() => answer != null);
		return answer;
	}

	/// A request fills its model from the server's answer, and the caches from it; an error answer
	/// gives the game's error code.
	static void RoundTrip()
	{
		Network();

		LoginModel login = Answer<LoginModel>("/user/login");
		Assert.False(login.IsError());
		Assert.Equal("Player", login.my.name);

		CharaModels charas = Answer<CharaModels>("/chara/list");
		Assert.Equal("w_0001", charas.charas[0].weapon.model);
		Assert.Equal("Player", LocalCacheManager.I.UserChara.GetClone().charas[0].name);
		Assert.True(LocalCacheManager.I.ServerDate.CurrentUnixTime() > 0);

		FriendSearchModel search = Answer<FriendSearchModel>("/friend/search", "code", "NOBODY");
		Assert.Equal(ErrorCode.ERR_FRIEND_NOT_EXIST_INVITE_CODE, search.GetErrorCode());
		Assert.Equal("No user has this invite code.", search.GetErrorMessage());
		Assert.True(search.IsErrorHarmless());
	}

	[Fact]
	public void ARequestFillsItsModelFromTheServersAnswerOrItsErrorCode()
	{
		Isolated.Run(typeof(ModelsTests), nameof(RoundTrip));
	}

	/// The host's run: the title finds the device registered, the player declines the account
	/// transfer question, and the title logs in and keeps the user's data.
	static void HostLogsIn()
	{
		FreshDevice();
		Host.Run(60);
		Until(() => LoginManager.I.Logined);
		LocalCacheManager cache = LocalCacheManager.I;
		Assert.Equal("Player", cache.My.GetClone().my.name);
		Assert.Equal("PLAYER1", cache.MyExt.GetClone().myExt.inviteCode);
		Assert.Equal("Player", cache.UserChara.GetClone().charas[0].name);
		Assert.Equal(21, cache.Equipments.GetClone().equipments.Count);
		Assert.Equal("Potion", cache.Items.GetClone().items[0].name);
	}

	[Fact]
	public void TheHostRunLogsInFromTheTitleAndLoadsTheUsersData()
	{
		Isolated.Run(typeof(ModelsTests), nameof(HostLogsIn));
	}

	/// A login that reaches no server takes the title's error path: the error dialog, then the
	/// title asks again.
	static void LoginWithoutServer()
	{
		FreshDevice();
		GameServer.ApiServer server = GameServer.ApiServer.Start();
		Host.Run(60);
		server.Dispose();
		var asked = new List<string>();
		Until(() =>
		{
			Dialog dialog = Dialog.sInstance;
			string text = dialog != null && dialog.gameObject.activeInHierarchy ? dialog.transform.Find("Description").GetComponent<TextMesh>().text.Trim() : null;
			if (text != null && (asked.Count == 0 || asked[asked.Count - 1] != text)) asked.Add(text);
			return asked.Count >= 3;
		});
		Assert.Equal(new[] { "ADVANCED_INFO_0003", "ERR_UNCONNECTED", "ADVANCED_INFO_0003" }, asked);
		Assert.False(LoginManager.I.Logined);
	}

	[Fact]
	public void ALoginWithoutServerShowsTheErrorAndReturnsToTheTitle()
	{
		Isolated.Run(typeof(ModelsTests), nameof(LoginWithoutServer));
	}
}
