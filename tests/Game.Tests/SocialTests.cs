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
	static string Other(string api, params string[] fields) { return On(otherDevice, api, fields); }

	/// A device of its own, whose game registers its user under that name.
	static HttpClient Device(string name)
	{
		var device = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
		On(device, "/user/create", "name", name);
		return device;
	}

	static string On(HttpClient device, string api, params string[] fields)
	{
		var form = new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2).ToDictionary(i => fields[2 * i], i => fields[2 * i + 1]));
		return device.PostAsync("http://" + Environment.GetEnvironmentVariable("GAME_API_HOST") + "/ajax" + api, form).Result.Content.ReadAsStringAsync().Result;
	}

	static T Answer<T>(string api, params string[] fields) where T : BaseModel<T>, new()
	{
		T answer = null;
		Singleton<HTTPRequest2>.I.RequestAPI<T>(api, HTTP.MakePostParams2(fields), m => answer = m);
		Until(() => answer != null);
		return answer;
	}

	static void Tap(EX2D_Button button) { UiTests.Tap(button); Step(); }
	static void Tap(EX2D_GUIController menu, string name) { UiTests.Tap(menu, name); Step(); }
	/// Taps the button of that name that the screen holds.
	static void Press(Component menu, string name) { Tap(UiTests.Button(menu, name)); }
	static void Step(int frames = 30) { for (int i = 0; i < frames; i++) { Engine.Step(); System.Threading.Thread.Sleep(1); } }

	/// Types the text into the keyboard the field opens.
	static void Type(EX2D_Button field, string text) { iPhoneKeyboard.NextText = text; Tap(field); }

	/// Answers the open common dialog with its button.
	static void Answer(Func<Dialog, EX2D_Button> button)
	{
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 5);
		Tap(button(dialog));
	}

	/// The age check the first message or comment asks for: born in May 1990, confirmed.
	static void GiveAge()
	{
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 5);
		Transform block = Field<GameObject>(dialog, "AgeInputBlock").transform;
		Type(block.Find("AgeY").GetComponent<EX2D_Button>(), "1990");
		Type(block.Find("AgeM").GetComponent<EX2D_Button>(), "5");
		Answer(d => d.ButtonYes);
		Answer(d => d.ButtonYes);
	}

	/// Another registered user, who follows the player, is found by the invite code typed in the
	/// pub's search; the player follows back (mutual), mails them (an empty message is refused)
	/// and unfollows.
	static void FriendByCode()
	{
		LogIn();
		Other("/user/create", "name", "Rival");
		Other("/friend/follow", "id", "1");
		Menu_Pub pub = Open<Menu_Pub>();
		Tap(pub, "ButtonSearchFriend");
		Type(GUIManager.GetMenu<Dialog>().KeyboardInput, "PLAYER4");
		Answer(d => d.ButtonYesEx);
		Menu_FriendSearch search = GUIManager.GetMenu<Menu_FriendSearch>();
		Until(() => Shown<ListItemFriend>(search).Length == 1);
		ListItemFriend found = Assert.Single(Shown<ListItemFriend>(search));
		Assert.Equal("Rival", Field<TextMesh>(found, "textFriendName").text);

		Tap(Field<EX2D_Button>(found, "buttonSelect"));
		Menu_FriendDetail detail = GUIManager.GetMenu<Menu_FriendDetail>();
		Until(() => detail.CurrentState == EX2D_GUIController.State.Opened, 5);
		Tap(Field<EX2D_Button>(detail, "buttonFollow"));
		Until(() => Field<EX2D_Button>(detail, "buttonSendMessage").gameObject.activeSelf, 5);
		Assert.Contains("\"followStatus\":2", Other("/friend/followerlist"));

		Tap(Field<EX2D_Button>(detail, "buttonSendMessage"));
		GiveAge();
		Menu_ChatRoom mail = GUIManager.GetMenu<Menu_ChatRoom>();
		Until(() => mail.CurrentState == EX2D_GUIController.State.Opened);
		Assert.Equal(EX2D_GUIController.State.Closed, detail.CurrentState);
		Assert.Equal("Rival", Field<TextMesh>(mail, "m_TextFriendName").text); // the friend's name, not the player's
		var field = Field<Keyboard>(mail, "m_KeyboardMessage").GetComponent<EX2D_Button>();
		Type(field, "  ");
		Tap(mail, "ButtonSend");
		Assert.DoesNotContain("\"body\"", Other("/message/list", "toUserId", "1"));
		Type(field, "Hi Rival");
		Tap(mail, "ButtonSend");
		Until(() => Shown<ListItemMessageBalloon>(mail).Length == 1, 5);
		Assert.Contains("\"body\":\"Hi Rival\"", Other("/message/list", "toUserId", "1"));

		mail.OnEscape();
		Until(() => search.CurrentState == EX2D_GUIController.State.Opened, 5);
		Step(); // the list shown again is made anew
		Tap(Field<EX2D_Button>(Assert.Single(Shown<ListItemFriend>(search)), "buttonSelect"));
		Until(() => detail.CurrentState == EX2D_GUIController.State.Opened, 5);
		Tap(Field<EX2D_Button>(detail, "buttonUnfollow"));
		Until(() => Field<EX2D_Button>(detail, "buttonFollow").gameObject.activeSelf, 5);
		Assert.Contains("\"followStatus\":1", Other("/friend/list"));
	}

	[Fact]
	public void AFriendFoundByAnotherUsersCodeIsFollowedMailedAndUnfollowed() { Isolated.Run(typeof(SocialTests), nameof(FriendByCode)); }

	/// The pub's lists, with users of other devices: one the player follows, one following the
	/// player and one both. The following and the follower lists show just theirs, and a row opens
	/// that user's detail; the mutual list, after the age check, shows the one both, whose row opens
	/// the mail with them.
	static void PubLists()
	{
		LogIn();
		Device("Followed");
		On(Device("Follower"), "/friend/follow", "id", "1");
		On(Device("Mutual"), "/friend/follow", "id", "1");
		Answer<FollowModel>("/friend/follow", "id", "4");
		Answer<FollowModel>("/friend/follow", "id", "6");
		Menu_Pub pub = Open<Menu_Pub>();
		Func<Component, string[]> names = list => Shown<ListItemFriend>(list).Select(f => Field<TextMesh>(f, "textFriendName").text).OrderBy(n => n).ToArray();
		foreach (var (button, list, shown, row) in new (string, Menu_FriendListBase, string[], string)[] {
			("ButtonFriendList", GUIManager.GetMenu<Menu_FriendFollowingList>(), new[] { "Followed", "Mutual" }, "Followed"),
			("ButtonFollowerList", GUIManager.GetMenu<Menu_FriendFollowerList>(), new[] { "Follower", "Mutual" }, "Follower") })
		{
			Tap(pub, button);
			Until(() => list.CurrentState == EX2D_GUIController.State.Opened && names(list).Length > 0, 10);
			Assert.Equal(shown, names(list));
			Tap(Field<EX2D_Button>(Shown<ListItemFriend>(list).Single(f => Field<TextMesh>(f, "textFriendName").text == row), "buttonSelect"));
			Menu_FriendDetail detail = GUIManager.GetMenu<Menu_FriendDetail>();
			Until(() => detail.CurrentState == EX2D_GUIController.State.Opened, 5);
			Assert.Equal(row, Field<TextMesh>(detail, "textCharacterName").text);
			detail.OnEscape();
			Until(() => detail.CurrentState == EX2D_GUIController.State.Closed, 5);
			list.OnEscape();
			Until(() => pub.CurrentState == EX2D_GUIController.State.Opened, 10);
		}
		Tap(pub, "ButtonMessage");
		GiveAge();
		var mutual = GUIManager.GetMenu<Menu_FriendMutualList>();
		Until(() => mutual.CurrentState == EX2D_GUIController.State.Opened && names(mutual).Length > 0, 10);
		Assert.Equal(new[] { "Mutual" }, names(mutual));
		Tap(Field<EX2D_Button>(Shown<ListItemFriend>(mutual).Single(), "buttonSelect"));
		Menu_ChatRoom mail = GUIManager.GetMenu<Menu_ChatRoom>();
		Until(() => mail.CurrentState == EX2D_GUIController.State.Opened, 10);
		Assert.Equal("Mutual", Field<TextMesh>(mail, "m_TextFriendName").text);
	}

	[Fact]
	public void ThePubsListsShowTheFollowedTheFollowersAndTheMutual() { Isolated.Run(typeof(SocialTests), nameof(PubLists)); }

	/// A friend on the quest map: past the co-op lesson, a user of another device whom the player
	/// follows stands on the map; its touch opens its detail and the dialog of its gift (5 gems),
	/// which waits in the present box, once.
	static void MapFriend()
	{
		Menu_Home home = AtHome();
		Device("Friend");
		Answer<FollowModel>("/friend/follow", "id", "4");
		UiTests.Tap(Field<GameObject>(home, "m_ButtonQuest").GetComponent<EX2D_Button>());
		Menu_Quest quest = GUIManager.GetMenu<Menu_Quest>();
		Until(() => quest.CurrentState == EX2D_GUIController.State.Opened && quest.CurrentPage == Menu_Quest.Page.DUNGEONSELECTMAP, 30);
		Assert.True(Field<ListItemCharacterConfirm>(quest, "m_FriendLocator").gameObject.activeInHierarchy);
		Tap(quest, "MapFriend");
		Menu_MapFriend gift = GUIManager.GetMenu<Menu_MapFriend>();
		Until(() => gift.CurrentState == EX2D_GUIController.State.Opened, 10);
		Assert.Equal("Friend", Field<TextMesh>(GUIManager.GetMenu<Menu_FriendDetail>(), "textCharacterName").text);
		Assert.True(Field<Transform>(gift, "m_ItemGrp").gameObject.activeSelf && Field<exSprite>(gift, "m_RewardIconOther").gameObject.activeSelf); // the gift's gems shown
		Until(() => Answer<PresentsModel>("/present/list").presents.Any(p => p.text == "Friend's gift"), 10);
		Tap(gift, "ButtonOK");
		Until(() => gift.CurrentState == EX2D_GUIController.State.Closed, 10);
		Assert.Single(Answer<PresentsModel>("/present/list").presents, p => p.text == "Friend's gift");
	}

	[Fact]
	public void AFollowedFriendOnTheQuestMapGivesItsGift() { Isolated.Run(typeof(SocialTests), nameof(MapFriend)); }

	/// The pub: the comment field, after the age check, changes the profile comment (a backslash
	/// read back as typed, by the API's requests and the HTTP helper's); the invitation
	/// screen opens over it with the invites left and the code, and on closing the pub keeps the code.
	static void Pub()
	{
		LogIn();
		Menu_Pub pub = Open<Menu_Pub>();
		Type(pub.transform.Find("KeyboardMessage").GetComponent<EX2D_Button>(), "");
		GiveAge();
		Until(() => iPhoneKeyboard.NextText == null, 5); // the age given, the comment's keyboard opens on the first text
		Type(pub.transform.Find("KeyboardMessage").GetComponent<EX2D_Button>(), "Looking for friends \\o/");
		Answer(d => d.ButtonYes);
		Until(() => Answer<UserMyModel>("/user/my").my.appeal != "");
		Answer(d => d.ButtonOK); // the change told
		Assert.Equal("Looking for friends \\o/", Answer<UserMyModel>("/user/my").my.appeal);
		Assert.Equal("Looking for friends \\o/", Field<TextMesh>(pub, "appealComment").text);
		UserMyModel read = null;
		HTTP.RequestJson<UserMyModel>("/ajax/user/my", false, null, null, (www, m) => read = m, null);
		Until(() => read != null);
		Assert.Equal("Looking for friends \\o/", read?.my.appeal);

		Tap(pub, "ButtonInvitation");
		Menu_Invitation invite = GUIManager.GetMenu<Menu_Invitation>();
		Until(() => invite.CurrentState == EX2D_GUIController.State.Opened, 5);
		Assert.Equal("5", invite.leftCountText.text);
		invite.OnEscape();
		Until(() => invite.CurrentState == EX2D_GUIController.State.Closed, 5);
		Assert.Equal("PLAYER1", Field<TextMesh>(pub, "inviteCode").text);
	}

	[Fact]
	public void ThePubChangesTheProfileCommentAndOpensTheInvitation() { Isolated.Run(typeof(SocialTests), nameof(Pub)); }

	/// Serial codes, from the header's settings: the campaign picked from the server's list, a
	/// wrong code is refused (109), the campaign's code is accepted and its present waits in the
	/// box, and a second time it is refused (110).
	static void Serial()
	{
		AtHome();
		Press(GUIManager.GetMenu<Menu_Header>(), "MenuOpenButton");
		Press(GUIManager.GetMenu<Menu_Header>(), "OtherButton");
		Menu_Config config = GUIManager.GetMenu<Menu_Config>();
		Until(() => config.CurrentState == EX2D_GUIController.State.Opened, 5);
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		foreach (var (code, refusal) in new[] { ("WRONG", ErrorCode.SERIAL_CODE_IS_INVALID), ("WELCOME", ErrorCode.ERR_NONE), ("WELCOME", ErrorCode.SERIAL_CODE_IS_ALREADY_USED) })
		{
			Press(config, "ButtonSerial");
			Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 5);
			Press(dialog, "ButtonSelection"); // the campaign's list opens
			Press(Field<EX2D_Select>(dialog, "SelectionBlock"), "SelectItem_1");
			Type(dialog.KeyboardInput, code);
			Answer(d => d.ButtonYesEx);
			Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 5);
			if (refusal != ErrorCode.ERR_NONE) Assert.Equal(((int)refusal).ToString(), Field<TextMesh>(dialog, "m_ErrorCode").text);
			Assert.Equal(code == "WELCOME" ? 1 : 0, Answer<PresentsModel>("/present/list").presents.Count(p => p.text == "Welcome campaign"));
			Answer(d => d.ButtonOK);
		}
	}

	[Fact]
	public void ASerialCodeIsAcceptedAndAWrongOneRefused() { Isolated.Run(typeof(SocialTests), nameof(Serial)); }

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

	/// Facebook's login: at Home the header's stamina asks a player not signed in to log in; the
	/// dialog's login button asks the sign-in, which answers not signed in, as the game's dialog says;
	/// once it is closed, the header's achievements open Google Play Games' dialog, whose close leaves
	/// Home under the login dialog asked again.
	static void FacebookLogin()
	{
		AtHome();
		Press(GUIManager.GetMenu<Menu_Header>(), "StaminaButton");
		Menu_FacebookLoginDialog login = GUIManager.GetMenu<Menu_FacebookLoginDialog>();
		Until(() => login.CurrentState == EX2D_GUIController.State.Opened, 5);
		Press(login, "buttonFacebookLogin");
		Func<string> said = () => Plain(Field<TextMesh>(GUIManager.GetMenu<Dialog>(), "Description").text);
		Until(() => said() == "FailedtologinFacebook.", 5);
		Assert.Equal("FailedtologinFacebook.", said());
		Assert.False(FacebookService.IsLoggedIn);
		// The failed login's OK and the dialog's cancel lead back to Home, whose header's
		// achievements then ask to sign in to Google Play Games.
		Answer(d => d.ButtonOK);
		Press(login, "buttonCancel");
		Press(GUIManager.GetMenu<Menu_Header>(), "MenuOpenButton");
		Press(GUIManager.GetMenu<Menu_Header>(), "JissekiButton");
		Menu_GooglePlayGamesDialog google = GUIManager.GetMenu<Menu_GooglePlayGamesDialog>();
		Until(() => google.CurrentState == EX2D_GUIController.State.Opened, 5);
		Assert.Equal(EX2D_GUIController.State.Opened, google.CurrentState);
		// Its close leaves Home on the GUI stack: asked again, Facebook's dialog holds Home's touches
		// until it is cancelled.
		Tap(Field<EX2D_Button>(google, "buttonClose"));
		Until(() => google.CurrentState == EX2D_GUIController.State.Closed, 5);
		Press(GUIManager.GetMenu<Menu_Header>(), "StaminaButton");
		Until(() => login.CurrentState == EX2D_GUIController.State.Opened, 5);
		Assert.False(GUIManager.GetMenu<Menu_Home>().ControllerEnabled);
		Press(login, "buttonCancel");
		Until(() => GUIManager.GetMenu<Menu_Home>().ControllerEnabled, 5);
		Assert.True(GUIManager.GetMenu<Menu_Home>().ControllerEnabled);
	}

	[Fact]
	public void FacebooksLoginAnswersNotSignedIn() { Isolated.Run(typeof(SocialTests), nameof(FacebookLogin)); }

	/// A first clear's gift: the quest's first battle, started from the quest menu and won by the
	/// player's shots, ends with the result the server answers; its gift (10 gems) goes with the
	/// player from the result back to the quest menu, which shows it; its OK, once the town has loaded behind it, leaves the menu on the
	/// town's balloons under the dungeon's title, whose back key returns to the map. The gift waits in the present box (the
	/// header's, at Home), where it is received.
	static void FirstClearGift()
	{
		Menu_Home home = AtHome();
		Answer<TutorialFlagModel>("/user/updatetutorialflag", "flag", ((1 << 12) - 1).ToString()); // a player past every lesson
		UiTests.Tap(BattleTests.ToPartyConfirmation(home), "ButtonQuestStart");
		BattleTests.Play(() => false);
		UiTests.Tap(Field<GameObject>(BattleTests.Result(), "button").GetComponent<EX2D_Button>());
		Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_GiftItem>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
		var giftMenu = GUIManager.GetMenu<Menu_GiftItem>();
		RewardModel gift = Field<SceneSettingModel>(giftMenu, "m_SettingModel").Reward;
		Assert.Equal(RewardModel.TYPE.GEM, gift.Type);
		Assert.Equal(10, gift.Gem);
		Menu_Quest quest = GUIManager.GetMenu<Menu_Quest>();
		Until(() => quest.CurrentPage == Menu_Quest.Page.BALLOON_SELECT, 60); // the player waits for the town to load behind the gift
		UiTests.Tap(giftMenu, "ButtonOK");
		QuestCaption title = Field<QuestCaption>(quest, "m_QuestTitle");
		Until(() => quest.ControllerEnabled && title.gameObject.activeInHierarchy, 60);
		Assert.Equal(Menu_Quest.Page.BALLOON_SELECT, quest.CurrentPage);
		Assert.Single(Shown<ListItemQuestBalloon>(quest));
		Assert.True(title.gameObject.activeInHierarchy);
		Assert.Equal("Forest", title.Text.text);
		Back();
		Until(() => quest.CurrentPage == Menu_Quest.Page.DUNGEONSELECTMAP, 10);
		Assert.Equal(Menu_Quest.Page.DUNGEONSELECTMAP, quest.CurrentPage);
		Assert.Equal(50, Answer<UserMyExtModel>("/user/myext").myExt.gold);
		Press(GUIManager.GetMenu<Menu_Footer>(), "ButtonHome");
		Until(() => GUIManager.GetMenu<Menu_Home>().CurrentState == EX2D_GUIController.State.Opened, 10);
		Press(GUIManager.GetMenu<Menu_Header>(), "MenuOpenButton");
		Press(GUIManager.GetMenu<Menu_Header>(), "MailButton");
		Menu_Present box = GUIManager.GetMenu<Menu_Present>();
		Until(() => Shown<ListItemPresent>(box).Length == 4, 5);
		Tap(Field<EX2D_Button>(Shown<ListItemPresent>(box).Single(p => Plain(Field<TextMesh>(p, "textMessage").text) == "Firstcleargift"), "buttonReceive"));
		Until(() => Shown<ListItemPresent>(box).Length == 3, 5);
		Assert.Equal(60, Answer<UserMyExtModel>("/user/myext").myExt.gold);
	}

	[Fact]
	public void AFirstClearLeavesAGift() { Isolated.Run(typeof(SocialTests), nameof(FirstClearGift), 300); }

	/// From the quest menu's tower button (shown while the event is held) to floor 1's first turn: its
	/// quest button lists the rescuers, a friend is picked and the party confirmed; setUp is given the
	/// floor's parameter index as the battle scene loads, before the battle is set up from it. Returns
	/// the exceptions logged from the login on.
	static System.Collections.Generic.List<string> ToTowerFloor(Action<ParameterIndex> setUp = null)
	{
		LogIn();
		var faults = new System.Collections.Generic.List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) faults.Add(text); });
		// A player past the beginners' quest lessons.
		Answer<TutorialFlagModel>("/user/updatetutorialflag", "flag", ((int)TUTORIAL_FLAG.QUEST).ToString());
		Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.QUEST);
		Menu_Quest quest = Open<Menu_Quest>();
		Assert.True(Field<GameObject>(quest, "m_EventTowerButton").activeSelf);
		Press(quest, "EventTowerStart");
		Menu_EventTowerList tower = GUIManager.GetMenu<Menu_EventTowerList>();
		Until(() => Shown<ListItemEventTowerStage>(tower).Length == 2);
		Tap(Field<EX2D_Button>(Shown<ListItemEventTowerStage>(tower).Single(f => Plain(Field<TextMeshHelper>(f, "textButtonQuest").text) == "StartingF:1"), "buttonQuest"));
		Menu_FriendEventRescuerList rescuers = GUIManager.GetMenu<Menu_FriendEventRescuerList>();
		Until(() => Shown<ListItemFriend>(rescuers).Length == 2);
		Tap(Field<EX2D_Button>(Shown<ListItemFriend>(rescuers).Single(f => Field<TextMesh>(f, "textFriendName").text == "Friend2"), "buttonSelect"));
		Menu_CharacterOrderSelect order = GUIManager.GetMenu<Menu_CharacterOrderSelect>();
		Until(() => order.CurrentState == EX2D_GUIController.State.Opened, 5);
		UiTests.Tap(Field<EX2D_Button>(order, "buttonReady"));
		Until(() => Application.loadedLevelName == "Battle", 60);
		setUp?.Invoke(DataTransferManager.I.ParameterIndex);
		Until(() => BattleManager.I != null && BattleManager.I.State != null && BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		return faults;
	}

	/// The floor's battle won by shots, until its result has played; returns the result screen.
	static Menu_ResultInGame WinTowerFloor()
	{
		BattleTests.Play(() => false);
		Until(() => TowerResult() != null, 30);
		Assert.True(SceneManager.I.m_IsCleared);
		var result = GUIManager.GetMenu<Menu_ResultInGame>(false);
		// The area points move from those the run had before the floor down to those it has left; the floor's first clear
		// shows the event's reward (5 gems), closed by its button, as is a level up's detail dialog.
		var seen = new System.Collections.Generic.List<string>();
		Menu_EventReward reward = GUIManager.GetMenu<Menu_EventReward>(false);
		Menu_LevelUpDetailDialog levelUp = GUIManager.GetMenu<Menu_LevelUpDetailDialog>(false);
		string rewarded = null;
		bool leveled = false;
		Until(() =>
		{
			seen.Add(Points(result));
			if (!leveled && levelUp.CurrentState == EX2D_GUIController.State.Opened) { leveled = true; UiTests.Tap(Field<EX2D_Button>(levelUp, "forwardButton")); }
			if (rewarded == null && reward.CurrentState == EX2D_GUIController.State.Opened) { rewarded = Plain(Field<TextMesh>(reward, "gemText").text); UiTests.Tap(Field<EX2D_Button>(reward, "closeButton")); }
			return Field<bool>(result, "isFinishResultAnim") && Points(result) == TowerResult().continuousPoint.currentTurn + "/30";
		}, 60);
		Assert.Equal("x5", rewarded);
		Assert.Equal(TowerResult().continuousPoint.previousTurn + "/30", seen.First(t => t != null));
		Assert.Equal(TowerResult().continuousPoint.currentTurn + "/30", Points(result));
		Assert.True(TowerResult().continuousPoint.currentTurn < TowerResult().continuousPoint.previousTurn);
		return result;
	}

	static QuestResultModel TowerResult() { return Field<QuestResultModel>(BattleManager.I.State.GetState(BATTLE_STATE.BATTLE_END), "m_QuestResult"); }

	static string Label(Menu_ResultInGame result, string button)
	{
		GameObject shown = Field<GameObject>(result, button);
		return shown.activeSelf ? Plain(shown.GetComponentInChildren<TextMesh>().text) : null;
	}

	/// The event tower: floor 1's battle, its quest (101) in tower mode with the rescuer in the party,
	/// is won by shots; its result names the tower and shows the run's area points counting down and, floor 1 being a
	/// boss floor, offers floor 2 and a break; floor 2's battle, which the result's button starts,
	/// won, its result shows the points counting down again and ends the run: its OK leads Home. Each
	/// floor's first clear gave the event's reward, which is the user's.
	static void Tower()
	{
		var faults = ToTowerFloor();
		// The floor's quest, fought as a tower battle.
		Assert.Equal(("101", "Tower 1"), (DataTransferManager.I.QuestInfo.QuestId, BattleManager.I.BattleData.QuestName));
		Assert.IsType<State_Battle_BattleEnd_Tower>(BattleManager.I.State.GetState(BATTLE_STATE.BATTLE_END));
		// The friend follows the user's three characters in the party, as its rescuer.
		Assert.Equal(new[] { "Player", "Player", "Player", "Friend2" }, DataTransferManager.I.BattleData.deck.Select(c => c.name));
		Assert.Equal(new[] { false, false, false, true }, BattleManager.I.PlayerParamList.Select(p => p.IsRescuer));
		// Won by shots: the boss floor's result offers the next floor and a break; its button starts the next floor.
		var result = WinTowerFloor();
		Assert.Equal(("Tower", 102), (Field<TextMesh>(result, "dungeonNameText").text, TowerResult().nextStageId));
		Assert.Equal(("Proceed", "Takeabreak"), (Label(result, "button"), Label(result, "buttonNo")));
		int left = TowerResult().continuousPoint.currentTurn;
		Tap(Field<GameObject>(result, "button").GetComponent<EX2D_Button>());
		Until(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN && DataTransferManager.I.QuestInfo.QuestId == "102", 60);
		Assert.Equal(("102", "Tower 2"), (DataTransferManager.I.QuestInfo.QuestId, BattleManager.I.BattleData.QuestName));
		Assert.IsType<State_Battle_BattleEnd_Tower>(BattleManager.I.State.GetState(BATTLE_STATE.BATTLE_END));
		// The last floor, won: the run's points go on down from those floor 1 left, and its result only ends the run.
		result = WinTowerFloor();
		Assert.Equal((left, 0), (TowerResult().continuousPoint.previousTurn, TowerResult().nextStageId));
		Assert.Equal(("OK", null), (Label(result, "button"), Label(result, "buttonNo")));
		Tap(Field<GameObject>(result, "button").GetComponent<EX2D_Button>());
		Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_Home>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.Equal(EX2D_GUIController.State.Opened, GUIManager.GetMenu<Menu_Home>(false).CurrentState);
		Assert.Null(SerializeHelper.Deserialize<CheckBattleExistSaveModel>(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA));
		// Each floor's event reward is the user's.
		Assert.Equal(60, Answer<UserMyExtModel>("/user/myext").myExt.gold);
		Assert.Empty(faults);
	}

	[Fact]
	public void ATowerRunIsClimbedToItsLastFloor() { Isolated.Run(typeof(SocialTests), nameof(Tower), 400); }

	/// A boss floor's break: the result's "Take a break", confirmed, leads Home with the run's save
	/// (the next floor's, written at the result) cleared.
	static void TowerBreak()
	{
		ToTowerFloor();
		var result = WinTowerFloor();
		Assert.NotNull(SerializeHelper.Deserialize<CheckBattleExistSaveModel>(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA));
		Tap(Field<GameObject>(result, "buttonNo").GetComponent<EX2D_Button>());
		Answer(d => d.ButtonYes);
		Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_Home>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.Equal(EX2D_GUIController.State.Opened, GUIManager.GetMenu<Menu_Home>(false).CurrentState);
		Assert.Null(SerializeHelper.Deserialize<CheckBattleExistSaveModel>(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA));
	}

	[Fact]
	public void ATowerBossFloorsBreakLeadsHome() { Isolated.Run(typeof(SocialTests), nameof(TowerBreak), 300); }

	/// The area points the screen's turn counter shows (left/most), or null while it has none.
	static string Points(Component screen)
	{
		return screen.GetComponentInChildren<EventAreaPointUI>()?.GetComponentsInChildren<TextMesh>().Select(t => Plain(t.text)).FirstOrDefault(t => t.Contains("/"));
	}

	/// The area points an area point dialog shows once it is open.
	static string DialogPoints(Menu_AreaPointContinueDialog dialog)
	{
		Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.Equal(EX2D_GUIController.State.Opened, dialog.CurrentState);
		return Points(dialog);
	}

	/// A floor's retire: the face's retire button shows the area point retire dialog with the run's
	/// points and the tower's name; retiring, confirmed, counts them down to none and ends the floor, lost, at Home.
	static void TowerRetire()
	{
		ToTowerFloor();
		Tap(Field<EX2D_Button>(GUIManager.GetMenu<Menu_FaceInGame>(), "retireButton"));
		var dialog = GUIManager.GetMenu<Menu_AreaPointRetireDialog>(false);
		Assert.Equal("30/30", DialogPoints(dialog));
		Assert.Equal("Tower", Field<TextMesh>(dialog.GetComponentInChildren<EventAreaPointUI>(), "m_TextDungeonName").text); // the tower's own dungeon
		Tap(Field<EX2D_Button>(dialog, "buttonNo"));
		var confirm = GUIManager.GetMenu<Menu_ActionDialog>(false);
		Until(() => confirm.CurrentState == EX2D_GUIController.State.Opened, 5);
		Tap(Field<EX2D_Button>(confirm, "forwardButton"));
		Until(() => Points(dialog) == "0/30", 30);
		Assert.Equal("0/30", Points(dialog));
		Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_Home>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.False(SceneManager.I.m_IsCleared);
		Assert.Equal(EX2D_GUIController.State.Opened, GUIManager.GetMenu<Menu_Home>(false).CurrentState);
	}

	[Fact]
	public void ATowerFloorsRetireShowsTheAreaPoints() { Isolated.Run(typeof(SocialTests), nameof(TowerRetire), 300); }

	/// A fallen party on a floor (a slime whose every blow fells a player): the area point continue
	/// dialog shows the run's points; its Yes pays a gem (/eventtower/continue) and the floor goes on
	/// with the party revived.
	static void TowerContinue()
	{
		ToTowerFloor(index => { index.MonsterList[0].MaxHP = 100000; index.MonsterList[0].AttackPowers = new[] { 5000, 5000, 5000 }; });
		BattleTests.Play(() => false);
		var dialog = GUIManager.GetMenu<Menu_AreaPointContinueDialog>(false);
		Assert.Equal("30/30", DialogPoints(dialog));
		Tap(Field<EX2D_Button>(dialog, "buttonYes"));
		Until(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 30);
		Assert.Equal(BATTLE_STATE.TURN_MAIN, BattleManager.I.State.CurrentStateNo);
		Assert.Equal(49, LocalCacheManager.I.MyExt.GetClone().myExt.gold);
		Assert.All(BattleManager.I.StageObjectManager.NonReservePlayers, p => Assert.Equal(p.Status.MaxHP, p.Status.HP));
	}

	[Fact]
	public void ATowerFloorsFallenPartyContinuesForAGem() { Isolated.Run(typeof(SocialTests), nameof(TowerContinue), 300); }
}
