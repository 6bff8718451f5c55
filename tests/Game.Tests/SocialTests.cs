using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;
using static UiTests;

/// Friends, mail, the profile, presents, serial codes and the event tower, from the screens' own
/// buttons after the game's login (the player is the server's first user, invite code PLAYER1).
public class SocialTests
{
	static readonly HttpClient otherDevice = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

	/// A request of another device's user (its session kept), as that device's game sends it.
	static string Other(string api, params string[] fields)
	{
		var form = new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2).ToDictionary(i => fields[2 * i], i => fields[2 * i + 1]));
		return otherDevice.PostAsync("http://" + Environment.GetEnvironmentVariable("GAME_API_HOST") + "/ajax" + api, form).Result.Content.ReadAsStringAsync().Result;
	}

	static T Answer<T>(string api) where T : BaseModel<T>, new()
	{
		T answer = null;
		Singleton<HTTPRequest2>.I.RequestAPI<T>(api, m => answer = m);
		Until(() => answer != null);
		return answer;
	}

	static void Tap(EX2D_Button button) { button.OnButtonPressedCallBack(); Step(); }
	static void Step(int frames = 30) { for (int i = 0; i < frames; i++) { Engine.Step(); System.Threading.Thread.Sleep(1); } }

	/// The present box: one present received by its own button (5 gems), then the rest at once.
	static void Presents()
	{
		LogIn();
		Menu_Present box = Open<Menu_Present>();
		Until(() => Shown<ListItemPresent>(box).Length == 3, 5);
		ListItemPresent gems = Shown<ListItemPresent>(box).Single(p => Plain(Field<TextMesh>(p, "textMessage").text) == "Welcomegift");
		Assert.EndsWith("x5", Field<TextMesh>(gems, "textPresentDescription").text);
		Tap(Field<EX2D_Button>(gems, "buttonReceive"));
		Until(() => Shown<ListItemPresent>(box).Length == 2, 5);
		Assert.Equal(55, Answer<UserMyExtModel>("/user/myext").myExt.gold);

		Tap(Field<EX2D_Button>(box, "buttonReceiveAll"));
		Until(() => Shown<ListItemPresent>(box).Length == 0, 5);
		Assert.Equal(58, Answer<UserMyExtModel>("/user/myext").myExt.gold);
		Assert.Equal(5100, Answer<UserMyModel>("/user/my").my.money);
	}

	[Fact]
	public void PresentsAreReceivedOneByOneAndAllAtOnce() { Isolated.Run(typeof(SocialTests), nameof(Presents)); }
}
