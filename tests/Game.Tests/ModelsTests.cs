using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

/// The models' requests through HTTPRequest2 against the API server stand-in.
[Collection("engine")]
public class ModelsTests : IDisposable
{
	readonly GameServer.ApiServer server;

	public ModelsTests()
	{
		Engine.Reset();
		server = GameServer.ApiServer.Start();
		new GameObject("HTTP").AddComponent<HTTP>();
		new GameObject("HTTPRequest2").AddComponent<HTTPRequest2>();
		new GameObject("CookieManager").AddComponent<CookieManager>();
		new GameObject("LocalCacheManager").AddComponent<LocalCacheManager>();
	}

	public void Dispose()
	{
		server.Dispose();
		Engine.Reset();
	}

	static T Answer<T>(string api, params string[] fields) where T : BaseModel<T>, new()
	{
		T answer = null;
		HTTPRequest2.I.RequestAPI<T>(api, HTTP.MakePostParams2(fields), m => answer = m);
		var clock = Stopwatch.StartNew();
		while (answer == null && clock.Elapsed < TimeSpan.FromSeconds(20)) { Engine.Step(); Thread.Sleep(1); }
		Assert.NotNull(answer);
		return answer;
	}

	[Fact]
	public void ARequestFillsItsModelFromTheServersAnswerAndTheCache()
	{
		LoginModel login = Answer<LoginModel>("/user/login");
		Assert.False(login.IsError());
		Assert.Equal("Player", login.my.name);

		CharaModels charas = Answer<CharaModels>("/chara/list");
		Assert.Equal("w_0001", charas.charas[0].weapon.model);
		Assert.Equal("Player", LocalCacheManager.I.UserChara.GetClone().charas[0].name);
		Assert.True(LocalCacheManager.I.ServerDate.CurrentUnixTime() > 0);
	}

	[Fact]
	public void AnErrorAnswerReachesTheRequesterAsTheGamesErrorCode()
	{
		Answer<LoginModel>("/user/login");
		FriendSearchModel search = Answer<FriendSearchModel>("/friend/search", "code", "NOBODY");
		Assert.True(search.IsError());
		Assert.Equal(ErrorCode.ERR_FRIEND_NOT_EXIST_INVITE_CODE, search.GetErrorCode());
		Assert.Equal("No user has this invite code.", search.GetErrorMessage());
		Assert.True(search.IsErrorHarmless());
	}

	[Fact]
	public void NoServerGivesTheUnconnectedError()
	{
		server.Dispose();
		UserMyModel my = Answer<UserMyModel>("/user/my");
		Assert.Equal(ErrorCode.ERR_UNCONNECTED, my.GetErrorCode());
	}
}
