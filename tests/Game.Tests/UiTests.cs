using System;
using System.IO;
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
	internal static readonly List<string> faults = new List<string>();

	/// The API server stand-in the login started.
	internal static GameServer.ApiServer Server;

	/// The UI scene as the host builds it, logged in through the game's login call.
	internal static void LogIn()
	{
		Server = GameServer.ApiServer.Start();
		Host.Register();
		Engine.LoadScene("UIScene");
		Engine.Step();
		Application.RegisterLogCallback(Record);
		ErrorCode? login = null;
		Singleton<LoginManager>.I.Login(e => login = e);
		Until(() => login != null);
		Assert.Equal(ErrorCode.ERR_NONE, login);
	}

	/// Records what throws, and a screen's close that pops another off the GUI stack.
	static void Record(string text, string stack, LogType type) { if (type == LogType.Exception || text.StartsWith("Pop controller")) faults.Add(text); }

	internal static void Until(Func<bool> done, int seconds = 20)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed < TimeSpan.FromSeconds(seconds)) { Engine.Step(); Thread.Sleep(1); }
	}

	/// Opens the menu with OpenPanel (its requests first, then shown) and waits until it is open.
	internal static T Open<T>() where T : EX2D_GUIController
	{
		T menu = GUIManager.GetMenu<T>();
		Assert.NotNull(menu);
		faults.Clear();
		menu.OpenPanel();
		Until(() => menu.CurrentState == EX2D_GUIController.State.Opened, 5);
		for (int i = 0; i < 10; i++) Engine.Step();
		Console.WriteLine("[ui] " + typeof(T).Name + " " + menu.CurrentState + " faults " + faults.Count + (faults.Count > 0 ? ": " + string.Join(" | ", faults.Select(f => f.Split('\n').FirstOrDefault(l => l.Contains(".cs:line"))?.Trim()).Distinct().Take(2)) : ""));
		return menu;
	}

	internal static T Field<T>(object target, string name) { return SceneBuilder.Get<T>(target, name); }

	/// The text without the line breaks and spaces that word wrapping puts in.
	internal static string Plain(string text) { return string.Concat(text.Where(ch => !char.IsWhiteSpace(ch))); }

	internal static T[] Shown<T>(Component menu) where T : Component
	{
		return menu.GetComponentsInChildren<T>(true).Where(c => c.gameObject.activeInHierarchy).ToArray();
	}

	/// From the login's end the title moves to Home as the game does (a background transition,
	/// then the model and the face with the user's status).
	internal static Menu_Home ToHome()
	{
		Menu_Home home = GUIManager.GetMenu<Menu_Home>();
		Singleton<GUIBgManager>.I.Transition(GUIManager.GetMenu<Menu_Opening>(), home, () => {
			GUIManager.GetMenu<Menu_Model>().OpenPanel("None", false);
			GUIManager.GetMenu<Menu_Face>().OpenPanel("None", true);
		}, null, "bg_02", false, true);
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened);
		Assert.Equal(EX2D_GUIController.State.Opened, home.CurrentState);
		return home;
	}

	/// A player past every lesson at Home, logged in through the game's login call, the news Home
	/// opens on entering closed and the day's login bonus passed.
	internal static Menu_Home AtHome()
	{
		LogIn();
		Singleton<LocalCacheManager>.I.TutorialFlag = -1;
		Singleton<UITutorialManager>.I.CheckUserState(GUIManager.GetMenu<Menu_Home>()); // no lesson left
		Menu_Home home = ToHome();
		Tap(GUIManager.GetMenu<Menu_WebView>(), "Close");
		DaysBonus(home);
		return home;
	}

	/// A day's first Home, once it takes touches, moves to the login bonus by itself, whose dialog
	/// tells of the bonus given; its OK and the screen's close button return Home. Returns the day the
	/// screen shows.
	internal static string DaysBonus(Menu_Home home)
	{
		Menu_LoginBonus bonus = GUIManager.GetMenu<Menu_LoginBonus>(false);
		Until(() => bonus.CurrectState == Menu_LoginBonus.LB_STATE.DIALOG && Dialog.sInstance?.GetState() == EX2D_GUIController.State.Opened);
		Assert.Equal(Plain(GameString.GetString(Message.Common_msg.LOGINBONUS_TITLE) + GameString.GetString(Message.Common_msg.LOGINBONUS_BODY)), Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
		Tap(Dialog.sInstance.ButtonOK);
		Tap(bonus, "m_ButtonClose");
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened && home.ControllerEnabled && bonus.CurrentState == EX2D_GUIController.State.Closed);
		Assert.True(home.ControllerEnabled);
		return bonus.TextRoundNum.text;
	}

	/// What the server answers to the route now.
	internal static T OnServer<T>(string route) where T : BaseModel<T>, new()
	{
		T answer = null;
		Singleton<HTTPRequest2>.I.RequestAPI<T>(route, new Dictionary<string, string>(), m => answer = m); // a request with no data is answered from the game's cache
		Until(() => answer != null);
		return answer;
	}

	/// Seconds of wall clock a button may take to be shown and bound: a game on a loaded machine runs
	/// few frames a second.
	const int ButtonWait = 30;

	/// The screen's shown button of that name, or of that alias as its handler reads it (among its
	/// children, its list items' too), once it shows; the test fails when the screen shows none.
	internal static EX2D_Button Button(Component screen, string name)
	{
		Func<EX2D_Button> shown = () => screen.GetComponentsInChildren<EX2D_Button>(true).FirstOrDefault(b => (b.name == name || b.GetAliasNameOrObjectName() == name) && b.gameObject.activeInHierarchy);
		Until(() => shown() != null, ButtonWait);
		EX2D_Button button = shown();
		Assert.True(button != null, screen.name + " shows no button " + name);
		return button;
	}

	/// Taps the menu's button of that name.
	internal static void Tap(EX2D_GUIController menu, string button) { Tap(Button(menu, button)); }

	/// Taps the button as a touch does: through its own callback, once the screen it is bound to
	/// takes touches; the test fails on a button bound to no screen, not shown, disabled, or not the
	/// one the screen's current lesson names.
	internal static void Tap(EX2D_Button button)
	{
		UITutorialManager lesson = Singleton<UITutorialManager>.I;
		Func<EX2D_GUIController> bound = () => button.CallBackClass?.GetComponent<EX2D_GUIController>();
		Func<bool> takes = () => bound() != null && bound().ControllerEnabled && !bound().IsMoving() && button.transform.IsChildOf(bound().transform) && button.gameObject.activeInHierarchy && button.ButtonEnable && button.enabled && button.GetComponent<Collider>()?.enabled == true
			&& (Singleton<GUIBgManager>.I?.IsFading == false || bound().gameObject.layer == LayerMask.NameToLayer("Dialog"))
			&& !(Application.loadedLevelName == "UIScene" && lesson != null && lesson.IsMatchMenu(null, bound().name.Replace("(Clone)", "")) && !lesson.IsMatchButton(button.name.Replace("(Clone)", "")));
		Until(takes, ButtonWait);
		Assert.True(takes(), button.name + " takes no touch: bound to " + (bound() == null ? "no screen" : bound().name + ", its controller enabled " + bound().ControllerEnabled + ", moving " + bound().IsMoving())
			+ ", enabled " + button.ButtonEnable + " " + button.GetComponent<Collider>()?.enabled + ", fading " + Singleton<GUIBgManager>.I?.IsFading + ", lesson's button " + lesson?.Current?.targetButtonName);
		button.OnButtonPressedCallBack();
	}

	/// Home: the login leaves the device registered; from the login's end the title moves to Home;
	/// Home opens its header, and the face shows the money and gems the server holds.
	static void Home()
	{
		LogIn();
		Assert.True(Singleton<LoginManager>.I.IsRegistered());
		ToHome();
		Assert.True(GUIManager.GetMenu<Menu_Header>().gameObject.activeSelf);
		Menu_Face face = GUIManager.GetMenu<Menu_Face>();
		Until(() => face.CurrentState == EX2D_GUIController.State.Opened);
		FaceStatus status = Field<FaceStatus>(face, "m_Status_Portlait");
		Assert.Equal("5000", status.m_LabelMoney.text);
		Assert.Equal("50", status.m_LabelCrystal.text);
	}

	[Fact]
	public void LoginEndsAtHomeShowingTheUsersStatus() { Isolated.Run(typeof(UiTests), nameof(Home)); }

	/// An asset download whose server is down ends with an error, and the HTTP helper's other request
	/// (retrying the same server) runs on to its own failure.
	static void FailedDownload()
	{
		LogIn();
		string failed = null;
		ErrorCode? downloaded = null;
		HTTP.Request("http://127.0.0.1:1/ajax/user/my", null, null, null, e => failed = e);
		HTTP.RequestAssetBundles2(new List<string> { "http://127.0.0.1:1/assets/w_0001.unity3d" }, i => { }, p => { }, (wwws, e) => downloaded = e, 5f);
		Until(() => downloaded != null && failed != null);
		Assert.Equal(ErrorCode.ERR_UNCONNECTED, downloaded);
		Assert.NotNull(failed);
	}

	[Fact]
	public void AFailedDownloadEndsWithItsErrorAndStopsNoOtherRequest() { Isolated.Run(typeof(UiTests), nameof(FailedDownload)); }

	/// A quest result sent while the server is unreachable shows its error and keeps the lessons
	/// the player has passed.
	static void UnsentResult()
	{
		LogIn();
		Singleton<LocalCacheManager>.I.TutorialFlag = -1; // every lesson passed
		Server.Dispose();
		Singleton<LoginManager>.I.ResultRequest("clear");
		Until(() => Dialog.sInstance?.GetState() == EX2D_GUIController.State.Opened);
		Assert.Equal(EX2D_GUIController.State.Opened, Dialog.sInstance.GetState());
		Assert.Equal(-1, Singleton<LocalCacheManager>.I.TutorialFlag);
	}

	[Fact]
	public void AnUnsentQuestResultKeepsThePassedLessons() { Isolated.Run(typeof(UiTests), nameof(UnsentResult)); }

	/// The last login is told to the server once a login's interval (300 s) has passed, once
	/// however often the player has logged in.
	static void LastLogin()
	{
		LogIn();
		ErrorCode? again = null;
		Singleton<LoginManager>.I.Login(e => again = e);
		Until(() => again != null);
		int told = 0;
		Server.Log = line => { if (line.Contains("/user/lastlogin")) Interlocked.Increment(ref told); };
		Time.timeScale = 60; // two seconds a frame
		for (int i = 0; i < 155; i++) Engine.Step();
		Time.timeScale = 1;
		Until(() => told > 0);
		Thread.Sleep(1000);
		Engine.Step();
		Assert.Equal(1, told);
	}

	[Fact]
	public void TheLastLoginIsToldOnceAnIntervalAfterLoggingInTwice() { Isolated.Run(typeof(UiTests), nameof(LastLogin)); }

	/// Home's campaign timer: the login's running campaign shows on Home's face, its timer counting down; its open button opens it,
	/// its campaign button the campaign's tips in the web view (whose Close closes them), and its close button closes it.
	static void CampaignTimer()
	{
		AtHome();
		CampaignTimer timer = Field<CampaignTimer>(GUIManager.GetMenu<Menu_Face>(), "m_CampainTimer");
		TextMesh text = Field<TextMesh>(timer, "m_TextTimer");
		Renderer arrow = Field<GameObject>(timer, "m_Arrow").renderer;
		Until(() => text.text.Length > 0, 5);
		Assert.True(timer.gameObject.activeInHierarchy);
		Func<string, int> seconds = t => t.Split(':').Aggregate(0, (s, part) => s * 60 + int.Parse(part));
		string first = text.text;
		Assert.InRange(seconds(first), 86000, 86400);
		Until(() => text.text != first, 5);
		Assert.True(seconds(text.text) < seconds(first), first + " then " + text.text);
		Tap(Field<EX2D_Button>(timer, "m_ButtonOpen"));
		Assert.False(arrow.enabled);
		Tap(Field<EX2D_Button>(timer, "m_ButtonCampaign"));
		Menu_WebView web = GUIManager.GetMenu<Menu_WebView>();
		Until(() => web.CurrentState == EX2D_GUIController.State.Opened, 5);
		Assert.Equal("/news/show/id/8", Field<string>(web, "m_Url"));
		Tap(web, "Close");
		Until(() => web.CurrentState == EX2D_GUIController.State.Closed, 5);
		Tap(Field<EX2D_Button>(timer, "m_ButtonClose"));
		Until(() => arrow.enabled, 5);
		Assert.True(arrow.enabled);
	}

	[Fact]
	public void HomeShowsTheRunningCampaignsTimer() { Isolated.Run(typeof(UiTests), nameof(CampaignTimer)); }

	/// Home's quest lesson: a player with no lesson done opens Home on the quest lesson, its talk
	/// and the arrow at the quest button; the quest button ends it and opens quest select.
	static void HomeLesson()
	{
		Home();
		UITutorialManager tutorial = Singleton<UITutorialManager>.I;
		Assert.Equal("QuestButton", tutorial.Current.targetButtonName);
		Assert.True(tutorial.CacheTalk.gameObject.activeSelf);
		GameObject button = Field<GameObject>(GUIManager.GetMenu<Menu_Home>(), "m_ButtonQuest");
		Assert.Same(button.transform, Field<GameObject>(tutorial, "m_Arrow").transform.parent);
		Tap(button.GetComponent<EX2D_Button>());
		Assert.Null(tutorial.Current);
		Menu_Quest quest = GUIManager.GetMenu<Menu_Quest>();
		Until(() => quest.CurrentState == EX2D_GUIController.State.Opened);
		Assert.Equal(EX2D_GUIController.State.Opened, quest.CurrentState);
	}

	/// Presses the menu's button of that name (a text field's keyboard types the text first).
	static void Press(EX2D_GUIController menu, string name, string typed = null)
	{
		iPhoneKeyboard.NextText = typed;
		Tap(menu, name);
		for (int i = 0; i < 10; i++) Engine.Step();
	}

	/// A new device's title, its questions not yet asked.
	internal static Menu_Opening NewDeviceTitle()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(GameServer.ApiServer.HostSetting))) GameServer.ApiServer.Start();
		GameServerStart.NewDevice = true;
		Host.Register();
		Engine.LoadScene("UIScene");
		Application.RegisterLogCallback(Record);
		Menu_Opening title = GUIManager.GetMenu<Menu_Opening>(false);
		Until(() => title.CurrentState == EX2D_GUIController.State.Opened && title.ControllerEnabled, 30);
		return title;
	}

	/// A new device: the title's start opens the first event, whose story leads into the first battle,
	/// played by touches (a tap passes each tutorial talk, each player turn is a shot) to its end; the
	/// UI scene opens the story's first talk, in which the player makes the leader (a woman, the second
	/// face and eyes) and picks a weapon (the second, the lance), and whose registration refuses an
	/// empty name and takes a name; Google's dialog closes, the talk logs in and Home opens on the quest
	/// lesson, its leader as made and armed, whose talk a tap closes, and the news below it its Close
	/// button. No screen's close pops another. The story's talk opens here on a line whose speaker has
	/// no portrait loaded and fades out at the page's end, which a tap passes.
	static void NewDevice()
	{
		var line = new TalkEventParam.TalkEvent();
		line.Talk.Character.CharacterId = line.Talk.TalkingCharacterId = 0;
		for (Language language = Language.JA; language < Language.MAX_NUM; language++) line.Talk.SetMessage(language, "Welcome.");
		line.Talk.Character.ChangePageAct = TALK_CHARACTER_ACT.FADE_OUT;
		NewPlayer(1, line);
	}

	/// A new device's player, as above, whose leader wears the weapon the select shows after that many
	/// of its Next, and whose story's talk first says the line, if any; returns Home.
	internal static Menu_Home NewPlayer(int next, TalkEventParam.TalkEvent line = null)
	{
		Menu_Opening title = NewDeviceTitle();
		if (line != null) ((TalkEventParam)Resources.Load("Data/TalkEvent/TalkEvent0000", typeof(TalkEventParam))).EventArray.Insert(0, line);
		Press(title, "ButtonStart");
		Assert.Equal(EX2D_GUIController.State.Opened, GUIManager.GetMenu<Menu_FirstEvent>(false).CurrentState);
		Until(() => Application.loadedLevelName == "Battle" && BattleManager.I != null && BattleManager.I.State.CurrentStateNo != BATTLE_STATE.SET_UP, 60);
		Assert.True(DataTransferManager.I.IsFirstBattle);
		BattleTests.Play(() => false, 60000);
		Until(() => Application.loadedLevelName == "UIScene", 60);
		Application.RegisterLogCallback(Record); // the battle's scene took the log
		Menu_Talk story = GUIManager.GetMenu<Menu_Talk>(false);
		Menu_InitializeCharaSelect leader = GUIManager.GetMenu<Menu_InitializeCharaSelect>(false);
		if (line != null)
		{
			Until(() => story.CurrentState == EX2D_GUIController.State.Opened, 60);
			for (int i = 0; i < 30 && leader.CurrentState == EX2D_GUIController.State.Closed; i++) // taps until the line is told and passed
			{
				for (int frame = 0; frame < 20; frame++) Engine.Step();
				Touch(story.transform);
			}
		}
		Until(() => leader.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.Equal(EX2D_GUIController.State.Opened, story.CurrentState);
		Press(leader, "GenderNext");
		Press(leader, "FaceNext");
		Press(leader, "EyeNext");
		Press(leader, "ButtonCharaOK");
		Tap(Dialog.sInstance.ButtonYes);
		Menu_InitialWeaponSelect weapon = GUIManager.GetMenu<Menu_InitialWeaponSelect>(false);
		Until(() => weapon.CurrentState == EX2D_GUIController.State.Opened, 30);
		for (int i = 0; i < next; i++) Press(weapon, "ButtonNext");
		Press(weapon, "ButtonOK");
		Tap(Dialog.sInstance.ButtonYes);
		Menu_Registration registration = GUIManager.GetMenu<Menu_Registration>(false);
		Until(() => registration.CurrentState == EX2D_GUIController.State.Opened, 60);

		Press(registration, "KeyboardUserName", "  ");
		Press(registration, "ButtonRegistration");
		Assert.Equal(GameString.GetString(Message.Common_msg.REG_NAME_ERROR), Plain(Field<TextMesh>(GUIManager.GetMenu<Dialog>(), "Description").text));
		Back();
		Press(registration, "KeyboardUserName", "Hero");
		Press(registration, "ButtonRegistration");
		Press(registration, "Checkbox");
		Press(registration, "ButtonOk");
		Menu_GooglePlayGamesDialog google = GUIManager.GetMenu<Menu_GooglePlayGamesDialog>(false);
		Until(() => google.CurrentState == EX2D_GUIController.State.Opened);
		Assert.True(CookieManager.HasCookie());
		Tap(Field<EX2D_Button>(google, "buttonLogin"));
		Menu_Home home = GUIManager.GetMenu<Menu_Home>(false);
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.Equal("Hero", LocalCacheManager.I.My.GetClone().my.name);
		CharaModel shown = Field<List<UIPlayer>>(home, "m_UICharacters")[0].CharaModel; // the leader Home shows
		Assert.Equal(("f2", 2, Menu_InitialWeaponSelect.weaponInfoDefinitions[next].model_name), (shown.avatar.face, shown.avatar.eye, shown.weapon.model));
		Assert.Equal("QuestButton", Singleton<UITutorialManager>.I.Current.targetButtonName);
		TapTalk();
		Tap(GUIManager.GetMenu<Menu_WebView>(), "Close"); // the news Home opens on entering, below the talk
		Assert.Empty(faults);
		return home;
	}

	[Fact]
	public void ANewDevicePlaysTheFirstBattleRegistersAndReachesHomesLesson()
	{
		Isolated.Run(typeof(UiTests), nameof(NewDevice));
	}

	/// A new player's lessons follow by play: Home's quest lesson leads into the first quest battle,
	/// whose help window opens (its picture the server's blank image) and holds the battle until the
	/// player's tap closes it; the quest's lesson runs and the battle is won by shots. Then each menu's
	/// lesson shows once and ends by its step: Home's equip lesson (another button refused meanwhile)
	/// by the equipment button, the change list's by the piece it points at, whose change the server
	/// keeps as both equip lessons; Home's gacha lesson leads to the gacha's draw, which the server
	/// gives free and counts as the lesson; Home's co-op lesson by the co-op button, its lobby select
	/// kept by the server as the lesson; the element list's and element equip's by a tap on their talk,
	/// element evolution's by its category, the back key leaving each; enhance's by its base plate
	/// (another button refused meanwhile), its enhance kept by the server as the lesson. Home shows no
	/// lesson again, and the server keeps every lesson's flag.
	static void NewPlayersLessons()
	{
		NewDevice();
		Press(BattleTests.ToPartyConfirmation(GUIManager.GetMenu<Menu_Home>(false)), "ButtonQuestStart");
		Until(() => Application.loadedLevelName == "Battle" && BattleManager.I?.State != null, 60);
		Menu_HelpInGame help = GUIManager.GetMenu<Menu_HelpInGame>(false);
		BattleHelpWindow window = GUIManager.I.BattleHelpWindow;
		Until(() => help.CurrentState == EX2D_GUIController.State.Opened && window.helpImageLoaded && !window.IsTalking, 60);
		Assert.True(Field<Transform>(window, "dialogRoot").gameObject.activeInHierarchy);
		BATTLE_STATE held = BattleManager.I.State.CurrentStateNo;
		for (int i = 0; i < 100; i++) Engine.Step();
		Assert.Equal(held, BattleManager.I.State.CurrentStateNo);
		Assert.False(PlayerPrefs.HasKey(TutorialManager.QuestHelpImg_Skill));
		Input.ButtonsHeld.Add(0); // the player's tap, which the help reads
		Engine.Step();
		Input.ButtonsHeld.Clear();
		Until(() => help.CurrentState == EX2D_GUIController.State.Closed, 10);
		Assert.False(Field<Transform>(window, "dialogRoot").gameObject.activeInHierarchy);
		Assert.True(PlayerPrefs.HasKey(TutorialManager.QuestHelpImg_Skill)); // read
		BattleTests.Play(() => false);
		Assert.True(SceneManager.I.m_IsCleared);
		Menu_Home home = BattleTests.ResultToHome(BattleTests.Result());
		UITutorialManager tutorial = Singleton<UITutorialManager>.I;
		Func<int> kept = () => OnServer<UserHomeModel>("/user/home").tutorialFlag;
		Assert.Equal("SoubiButton", tutorial.Current.targetButtonName);
		Refused(home, "GachaButton");
		Press(home, "SoubiButton");
		Menu_Equipment equipment = GUIManager.GetMenu<Menu_Equipment>();
		Until(() => equipment.CurrentState == EX2D_GUIController.State.Opened && !equipment.IsMoving(), 30);
		Assert.Null(tutorial.Current);
		Tap(Field<PrefabLocator>(Field<PrefabLocator>(equipment, "_headSelectionPlateLocator").GetInstance<EquipmentSelectionPlate>(), "_listItemEquipmentLocator").GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>());
		Until(() => tutorial.Current != null, 10);
		Assert.Equal("ListItemEquipment", tutorial.Current?.targetButtonName);
		Tap(Field<GameObject>(tutorial, "m_Arrow").transform.parent.GetComponent<EX2D_Button>());
		Until(() => tutorial.Current == null && equipment.ControllerEnabled, 10);
		Assert.Null(tutorial.Current);
		Assert.Equal((int)(TUTORIAL_FLAG.EQUIP | TUTORIAL_FLAG.EQUIP2), kept() & (int)(TUTORIAL_FLAG.EQUIP | TUTORIAL_FLAG.EQUIP2));
		Back(); // the equipment screen's back key leads Home
		Until(() => equipment.CurrentState == EX2D_GUIController.State.Closed && home.CurrentState == EX2D_GUIController.State.Opened && tutorial.Current != null, 30);
		Assert.Equal("GachaButton", tutorial.Current.targetButtonName);
		Press(home, "GachaButton");
		Menu_Gacha gacha = GUIManager.GetMenu<Menu_Gacha>();
		Until(() => tutorial.IsMatchMenu(typeof(Menu_Gacha)) && gacha.CurrentState == EX2D_GUIController.State.Opened, 30);
		Tap(Shown<ListItemGachaGroup>(gacha).Single(g => g.ShopItems.id == 1).GetComponentsInChildren<EX2D_Button>(true).Single(b => b.name == "ButtonCosmoGacha"));
		Until(() => Field<object>(gacha, "_state").ToString() == "GachaResult", 30);
		UserHomeModel server = OnServer<UserHomeModel>("/user/home");
		Assert.Equal(50, server.myExt.gold);
		Assert.Equal((int)TUTORIAL_FLAG.GACHA, server.tutorialFlag & (int)TUTORIAL_FLAG.GACHA);
		Assert.True(Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.GACHA));
		Back(); // the back key, from the result to the gachas and from them to Home
		Until(() => Field<object>(gacha, "_state").ToString() == "Menu" && gacha.CurrentState == EX2D_GUIController.State.Opened, 10);
		Back();
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.Equal("CoopButton", tutorial.Current.targetButtonName);
		Press(home, "CoopButton");
		Menu_LobbySelect lobbies = GUIManager.GetMenu<Menu_LobbySelect>();
		Until(() => lobbies.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.Null(tutorial.Current);
		Assert.Equal((int)TUTORIAL_FLAG.MULTI, kept() & (int)TUTORIAL_FLAG.MULTI);
		Back();
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.Null(tutorial.Current);
		DaysBonus(home); // the first Home past the lessons

		// The element lessons, from the equipment screen's element menu; each screen's back key leads back to it.
		Press(home, "SoubiButton");
		Until(() => equipment.CurrentState == EX2D_GUIController.State.Opened && !equipment.IsMoving(), 30);
		ElementMenuSelectDialog elements = Field<PrefabLocator>(equipment, "m_ElementSelectLocator").GetInstance<ElementMenuSelectDialog>();
		Func<string, Type, EX2D_GUIController> lesson = (button, screen) => {
			Tap(Field<EX2D_Button>(equipment, "buttonRecipe"));
			Tap(Field<EX2D_Button>(elements, button));
			EX2D_GUIController shown = GUIManager.GetMenu(screen.Name);
			Until(() => shown.CurrentState == EX2D_GUIController.State.Opened && tutorial.IsMatchMenu(screen), 30);
			Assert.True(tutorial.IsMatchMenu(screen), screen.Name + " shows no lesson");
			return shown;
		};
		Action backToEquipment = () => {
			Assert.Null(tutorial.Current);
			Back();
			Until(() => equipment.CurrentState == EX2D_GUIController.State.Opened && !equipment.IsMoving() && equipment.ControllerEnabled, 30);
			Assert.Equal(EX2D_GUIController.State.Opened, equipment.CurrentState);
		};
		lesson("m_ButtonList", typeof(Menu_ElementList));
		TapTalk();
		backToEquipment();
		Menu_ElementKyoka evolve = (Menu_ElementKyoka)lesson("m_ButtonEvolve", typeof(Menu_ElementKyoka));
		Tap(Assert.Single(Shown<ListItemElementCategory>(evolve)).GetComponent<EX2D_Button>());
		Back(); // from the category's elements to the categories
		backToEquipment();
		lesson("m_ButtonEquip", typeof(Menu_ElementEquip));
		TapTalk();
		backToEquipment();
		Back(); // the element menu closes, and the equipment screen's back key leads Home
		Assert.False(elements.IsActive);
		Back();
		Until(() => equipment.CurrentState == EX2D_GUIController.State.Closed && home.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.Equal(EX2D_GUIController.State.Opened, home.CurrentState);
		Assert.Null(tutorial.Current); // the co-op lesson kept by the server, which the element lessons' flags come from

		// Enhance's lesson, from the equipment screen: its base plate, then an enhance of the leader's weapon.
		Press(home, "SoubiButton");
		Until(() => equipment.CurrentState == EX2D_GUIController.State.Opened && !equipment.IsMoving(), 30);
		Tap(Field<EX2D_Button>(equipment, "buttonKyoka"));
		Menu_Kyoka kyoka = GUIManager.GetMenu<Menu_Kyoka>();
		Until(() => kyoka.CurrentState == EX2D_GUIController.State.Opened && tutorial.Current != null, 30);
		Assert.Equal("BaseListItemEquipment", tutorial.Current.targetButtonName);
		Tap(Field<PrefabLocator>(Field<PrefabLocator>(kyoka, "baseEquipmentSelectionWindowLocator").GetInstance<EquipPowerupWindow>(), "listItemEquipmentLocator").GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>());
		Assert.Null(tutorial.Current);
		Equip_ScrollView list = Field<PrefabLocator>(kyoka, "_equipmentScrollViewLocator").GetInstance<Equip_ScrollView>();
		Tap(list.GetComponentsInChildren<ListItemEquipment>(true).First(i => i.equipment?.equipCharaId == 1 && i.equipment.position == 1).GetComponent<EX2D_Button>());
		ItemsScrollView items = Field<PrefabLocator>(kyoka, "itemsScrollViewLocator").GetInstance<ItemsScrollView>();
		Until(() => items.GetComponentsInChildren<ListItemItem>(true).Length > 0, 5);
		Tap(Field<EX2D_Button>(items.GetComponentsInChildren<ListItemItem>(true).Single(), "button"));
		Tap(kyoka, "ButtonStartKyoka");
		Until(() => (kept() & (int)TUTORIAL_FLAG.COMPO) != 0, 30);
		const TUTORIAL_FLAG lessons = TUTORIAL_FLAG.QUEST | TUTORIAL_FLAG.EQUIP | TUTORIAL_FLAG.COMPO | TUTORIAL_FLAG.GACHA | TUTORIAL_FLAG.MULTI | TUTORIAL_FLAG.EQUIP2
			| TUTORIAL_FLAG.ELEMENT_LIST | TUTORIAL_FLAG.ELEMENT_EVOLVE | TUTORIAL_FLAG.ELEMENT_EQUIP;
		Assert.Equal((int)lessons, kept() & (int)lessons);
		Assert.Empty(faults);
	}

	/// The player's tap, which closes the lesson's talk once it has spoken.
	static void TapTalk()
	{
		Menu_TalkOutGame talk = Singleton<UITutorialManager>.I.CacheTalk;
		Until(() => talk.CurrentState == EX2D_GUIController.State.Opened && !talk.IsTalking, 30);
		Input.ButtonsHeld.Add(0);
		Engine.Step();
		Input.ButtonsHeld.Clear();
		Until(() => talk.CurrentState == EX2D_GUIController.State.Closed, 30);
	}

	/// Presses the screen's button of that name, which the lesson on it refuses: the lesson holds and the screen stays.
	static void Refused(EX2D_GUIController menu, string name)
	{
		UITutorialParam step = Singleton<UITutorialManager>.I.Current;
		Button(menu, name).OnButtonPressedCallBack();
		for (int i = 0; i < 10; i++) Engine.Step();
		Assert.Same(step, Singleton<UITutorialManager>.I.Current);
		Assert.Equal(EX2D_GUIController.State.Opened, menu.CurrentState);
	}

	[Fact]
	public void ANewPlayersLessonsFollowByPlay() { Isolated.Run(typeof(UiTests), nameof(NewPlayersLessons), 300); }

	/// A returning device's account transfer: the title's question about it answered yes.
	static Menu_Advanced TitleTransfer()
	{
		Host.Register();
		Engine.LoadScene("UIScene");
		Application.RegisterLogCallback(Record);
		Until(() => Dialog.sInstance != null && Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened, 30);
		Assert.Equal(GameString.GetString(Message.Common_msg.ADVANCED_INFO_0003), Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
		Tap(Dialog.sInstance.ButtonYes);
		Menu_Advanced transfer = GUIManager.GetMenu<Menu_Advanced>(false);
		Until(() => transfer.CurrentState == EX2D_GUIController.State.Opened && transfer.ControllerEnabled, 30);
		return transfer;
	}

	/// The account screen's group and form buttons it shows are these and no other.
	static void Offers(Menu_Advanced account, params string[] buttons)
	{
		string[] forms = { "ButtonMailAccount", "ButtonGoogleAccount", "ButtonQuestion1", "ButtonQuestion2", "ButtonQuestion3", "ButtonQuestion4", "ChangePasswordButton",
			"ChangeSecretButton", "MailChangePasswordButton", "MailChangeSecretButton", "GoogleChangePasswordButton", "GoogleChangePasswordExecButton" };
		Func<string[]> shown = () => Shown<EX2D_Button>(account).Select(b => b.name).Where(forms.Contains).OrderBy(n => n).ToArray();
		Until(() => shown().SequenceEqual(buttons.OrderBy(n => n)), 5);
		Assert.Equal(buttons.OrderBy(n => n), shown());
	}

	/// A new device's transfer login, from the title's transfer button.
	static Menu_AdvancedLogin TransferLogin()
	{
		Press(NewDeviceTitle(), "ButtonAdvancedLogin");
		Menu_AdvancedLogin login = GUIManager.GetMenu<Menu_AdvancedLogin>(false);
		Until(() => login.CurrentState == EX2D_GUIController.State.Opened);
		return login;
	}

	/// A returning device answers yes to the title's question about the account transfer; the
	/// transfer opens on its notice, and the mail account's form (mail, password twice, a question
	/// and its answer) sets the mail and password; then the password and the secret question are changed.
	/// Each state offers its own group's or form's buttons and no other.
	static void TransferSetsAMailAndPassword()
	{
		Menu_Advanced transfer = TitleTransfer();
		Assert.True(transfer.transform.Find("GroupNotice").gameObject.activeSelf);
		Press(transfer, "ButtonOK");
		Press(transfer, "ButtonMailAccount");
		Press(transfer, "InputMail", "hero@example.com");
		Press(transfer, "InputPassword", "secret123");
		Press(transfer, "InputPassword2", "secret123");
		Press(transfer, "InputQuestion");
		Offers(transfer, "ButtonQuestion1", "ButtonQuestion2", "ButtonQuestion3", "ButtonQuestion4");
		Press(transfer, "ButtonQuestion1");
		Press(transfer, "InputQuestionAnswer", "Slime");
		Press(transfer, "ButtonOK");
		Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
		Assert.Equal(GameString.GetString(Message.Common_msg.ADVANCED_OK), Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
		Tap(Dialog.sInstance.ButtonOK);
		// The registered account's password change (a wrong current password refused by the server)
		// and secret question change (an empty answer refused by the game).
		Action<string, string> answered = (code, text) => {
			Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
			Assert.Equal(code, code == null ? null : Field<TextMesh>(Dialog.sInstance, "m_ErrorCode").text);
			if (text != null) Assert.Equal(Plain(text), Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
			Tap(Dialog.sInstance.ButtonOK);
			Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Closed);
		};
		Offers(transfer, "ChangePasswordButton", "ChangeSecretButton");
		Press(transfer, "ChangePasswordButton");
		Offers(transfer, "MailChangePasswordButton");
		foreach (string current in new[] { "wrong123", "secret123" })
		{
			Press(transfer, "InputCurrentPassword", current);
			Press(transfer, "InputPassword", "newpass456");
			Press(transfer, "InputPassword2", "newpass456");
			Press(transfer, "MailChangePasswordButton");
			answered(current == "wrong123" ? ((int)ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_PASSWORD).ToString() : null, current == "wrong123" ? null : GameString.GetString(Message.Common_msg.SAFETY_SUB));
		}
		Press(transfer, "ChangeSecretButton");
		Offers(transfer, "MailChangeSecretButton");
		Press(transfer, "InputQuestion");
		Press(transfer, "ButtonQuestion2");
		Press(transfer, "InputQuestionAnswer", "");
		answered(null, GameString.GetString(Message.error_msg.ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_INPUTED_SECRET_ANSWER)[0]);
		Press(transfer, "InputQuestionAnswer", "Dragon");
		Press(transfer, "MailChangeSecretButton");
		answered(null, GameString.GetString(Message.Common_msg.SAFETY_SUB));
		Assert.Empty(faults);
	}

	/// Another device logs in from the title's transfer button with that mail and the changed
	/// password (a wrong one and the old one refused), and takes the user's session.
	static void TransferLogsInAnotherDevice()
	{
		Menu_AdvancedLogin login = TransferLogin();
		Press(login, "ButtonMailAccount");
		Press(login, "InputMail", "hero@example.com");
		Press(login, "InputPassword", "wrong");
		Press(login, "ButtonOK");
		Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
		Assert.False(CookieManager.HasCookie());
		Tap(Dialog.sInstance.ButtonOK);
		Press(login, "InputPassword", "secret123"); // the password before its change
		Press(login, "ButtonOK");
		Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
		Assert.False(CookieManager.HasCookie());
		Tap(Dialog.sInstance.ButtonOK);
		Press(login, "InputPassword", "newpass456");
		Press(login, "ButtonOK");
		Until(() => CookieManager.HasCookie() && Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
		Tap(Dialog.sInstance.ButtonOK);
		Until(() => LocalCacheManager.I.My.GetClone() != null);
		Assert.Equal("Player", LocalCacheManager.I.My.GetClone().my.name);
		Assert.Empty(faults);
	}

	[Fact]
	public void AMailAndPasswordSetInTheTransferLogInAnotherDevice()
	{
		using (GameServer.ApiServer api = GameServer.ApiServer.Start())
		{
			Isolated.Run(typeof(UiTests), nameof(TransferSetsAMailAndPassword), apiHost: api.Host);
			Isolated.Run(typeof(UiTests), nameof(TransferLogsInAnotherDevice), apiHost: api.Host);
		}
	}

	/// A returning device answers yes to the title's question about the account transfer; the
	/// account screen registers the device's Google account (picked from its list) and sets its password.
	/// Each state offers its own group's or form's buttons and no other: the Google account's, none of the mail form's.
	static void GoogleAccountRegisters()
	{
		Menu_Advanced account = TitleTransfer();
		Offers(account);
		Press(account, "ButtonOK"); // the notice read
		Offers(account, "ButtonMailAccount", "ButtonGoogleAccount");
		Press(account, "ButtonGoogleAccount");
		Offers(account);
		Press(account, "ButtonSelectGoogleAccount");
		Press(account, "SelectItem_1");
		Press(account, "ButtonOK");
		Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
		Assert.Equal(GameString.GetString(Message.Common_msg.ADVANCED_OK), Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
		Tap(Dialog.sInstance.ButtonOK);
		Offers(account, "GoogleChangePasswordButton");
		Press(account, "GoogleChangePasswordButton");
		Offers(account, "GoogleChangePasswordExecButton");
		Press(account, "InputPassword", "google123");
		Press(account, "InputPassword2", "google123");
		Press(account, "GoogleChangePasswordExecButton");
		Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
		Assert.Equal(GameString.GetString(Message.Common_msg.SAFETY_SUB), Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
		Assert.True(OnServer<UserMyExtModel>("/user/myext").myExt.isSetGooglePassword);
	}

	/// A new device holding the same Google account takes over the user from the title's transfer.
	static void GoogleAccountTransfers()
	{
		Menu_AdvancedLogin login = TransferLogin();
		Press(login, "ButtonGoogleAccount");
		Press(login, "ButtonSelectGoogleAccount");
		Press(login, "SelectItem_1");
		Press(login, "ButtonOK");
		Until(() => CookieManager.HasCookie() && Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
		Tap(Dialog.sInstance.ButtonOK);
		Until(() => LocalCacheManager.I.My.GetClone() != null);
		Assert.Equal(1, LocalCacheManager.I.My.GetClone().my.id); // the first device's user
		Assert.Empty(faults);
	}

	/// The title transfer's forgotten-account form: the Google kind picked hides the question and the answer, the
	/// mail kind shows them again; kind, name, level, mail and question picked or typed, its send refused while the
	/// answer is empty; filled, it opens a mail holding them.
	static void ForgottenAccount()
	{
		var opened = new List<string>();
		Menu_AdvancedLogin login = TransferLogin();
		Application.RegisterLogCallback((text, stack, type) => { if (text.StartsWith("OpenURL mailto:")) opened.Add(text); });
		foreach (string button in new[] { "ButtonForget", "ButtonSelectAccount_F", "SelectItem_2" }) Press(login, button);
		Assert.DoesNotContain(Shown<EX2D_Button>(login), b => b.name == "ButtonSelectQ_F" || b.name == "InputA_F");
		// The form: its kind (the first), name, level, mail and question (the second) picked or typed, its answer left empty.
		foreach (var (button, typed) in new[] { ("ButtonSelectAccount_F", null), ("SelectItem_1", null), ("InputName_F", "Player"),
			("InputLevel_F", "7"), ("InputMail_F", "hero@example.com"), ("ButtonSelectQ_F", null), ("SelectItem_2", null), ("ButtonOK", null) })
			Press(login, button, typed);
		Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened);
		Assert.Equal(GameString.GetString(Message.Common_msg.FORGET_NOTICE_MSG), Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
		Tap(Dialog.sInstance.ButtonOK);
		Press(login, "InputA_F", "Slime");
		Press(login, "ButtonOK");
		Until(() => opened.Count > 0);
		string link = Assert.Single(opened);
		Assert.DoesNotContain("\n", link); // the values are carried encoded
		string mail = Uri.UnescapeDataString(link); // as the mail app reads them from the link
		Assert.StartsWith("OpenURL mailto:inquiry@support.example?", mail);
		foreach (string value in new[] { GameString.GetString(Message.Common_msg.SELECT_SLING_ACCOUNT), "Player", "7", "hero@example.com", GameString.GetString(Message.Common_msg.ADVANCED_SECRET_Q2), "Slime" })
			Assert.Contains("\n" + value + "\n", mail);
	}

	[Fact]
	public void TheForgottenAccountFormOpensAMailWithItsValues() { Isolated.Run(typeof(UiTests), nameof(ForgottenAccount)); }

	[Fact]
	public void TheDevicesGoogleAccountRegisteredTransfersTheUserToANewDevice()
	{
		using (GameServer.ApiServer api = GameServer.ApiServer.Start())
		{
			Isolated.Run(typeof(UiTests), nameof(GoogleAccountRegisters), apiHost: api.Host);
			Isolated.Run(typeof(UiTests), nameof(GoogleAccountTransfers), apiHost: api.Host);
		}
	}

	[Fact]
	public void HomeShowsTheQuestLessonUntilTheQuestButton() { Isolated.Run(typeof(UiTests), nameof(HomeLesson)); }

	/// Quest select: the map opens on the dungeons the server lists, a button at each one's town;
	/// the button opens that town on the dungeon the server's quest list names.
	static void Quest()
	{
		LogIn();
		Menu_Quest quest = Open<Menu_Quest>();
		Assert.Equal(EX2D_GUIController.State.Opened, quest.CurrentState);
		Assert.Equal(new[] { 1 }, Field<DungeonidsModel>(quest, "m_AreaModel").dungeonids);
		QuestMapController map = Field<QuestMapController>(quest, "m_MapCtrl");
		Assert.Equal(new[] { 1 }, map.ButtonDungeonList.Select(b => b.id));
		Tap(map.ButtonDungeonList[0]);
		Until(() => quest.CurrentPage == Menu_Quest.Page.BALLOON_SELECT, 5);
		Assert.Equal(Menu_Quest.Page.BALLOON_SELECT, quest.CurrentPage);
		Assert.Equal("Forest", quest.SelectedDungeonInfo.dungeon_name);
		// The town's recipe button opens the recipe detail on the dungeon's recipe (its one piece
		// held, not completed), and the detail's close button closes it.
		Tap(quest, "ButtonRecipe");
		Menu_RecipeDetail detail = GUIManager.GetMenu<Menu_RecipeDetail>(false);
		Until(() => detail.CurrentState == EX2D_GUIController.State.Opened, 10);
		Assert.Equal(EX2D_GUIController.State.Opened, detail.CurrentState);
		Assert.Equal("Recipe1", detail.Recipe.name);
		Assert.Equal(" ？？？", Field<TextMesh>(detail, "m_TextTitle").text);
		Assert.False(quest.ControllerEnabled);
		Tap(detail, "ButtonClose");
		Until(() => !detail.gameObject.activeSelf, 10);
		Assert.False(detail.gameObject.activeSelf);
		Assert.True(quest.ControllerEnabled);
	}

	[Fact]
	public void QuestSelectOpensOnTheUsersDungeons() { Isolated.Run(typeof(UiTests), nameof(Quest)); }

	/// Equipment: the list shows every piece the user holds, its recipe tab the server's recipe,
	/// whose touch where it is shown opens its detail, where a touch on the hint's place shows and
	/// hides the hint; synthesis opens on the user's items.
	static void Equipment()
	{
		FromTheTitle();
		Menu_EquipmentList list = Open<Menu_EquipmentList>();
		Assert.Equal(EX2D_GUIController.State.Opened, list.CurrentState);
		Assert.Equal(Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments.Count, Shown<ListItemEquipment>(list).Length);
		Assert.Empty(Shown<ListItemRecipe>(list));
		Tap(Field<PrefabLocator>(list, "_listviewHeaderLocator").GetInstance<ListView_Tab>().DesableList[1]);
		Until(() => Shown<ListItemRecipe>(list).Length > 0, 5);
		ListItemRecipe recipe = Assert.Single(Shown<ListItemRecipe>(list));
		Assert.Empty(Shown<ListItemEquipment>(list));
		Touch(recipe.transform.Find("RecipeModel"));
		Menu_RecipeDetail detail = GUIManager.GetMenu<Menu_RecipeDetail>(false);
		Until(() => detail.CurrentState == EX2D_GUIController.State.Opened, 10);
		Assert.Equal("Recipe1", detail.Recipe.name);
		// A touch on the hint's place shows the missing piece's hint, another hides it.
		PrefabLocator advice = Field<PrefabLocator>(detail, "_uIAdviceCharacterWindowLocator");
		foreach (bool shown in new[] { true, false })
		{
			for (int i = 0; i < 20; i++) Engine.Step(); // a touch within 0.2 s of the last is not taken
			Touch(advice.transform);
			Assert.Equal(shown, advice.GetInstance<UIAdviceCharacterWindow>().gameObject.activeSelf);
		}

		Menu_GouseiMain gousei = Open<Menu_GouseiMain>();
		Assert.Equal(EX2D_GUIController.State.Opened, gousei.CurrentState);
	}

	/// Touches the screen where the GUI camera shows the object (a point on the screen) and lets go.
	internal static void Touch(Transform shown)
	{
		Vector3 at = GameObject.Find("GUI").camera.WorldToScreenPoint(shown.position);
		Assert.True(new Rect(0, 0, Screen.width, Screen.height).Contains(at), shown.name + " is shown off the screen, at " + at);
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
		{
			Input.touches = new[] { new Touch { position = at, phase = phase } };
			Engine.Step();
		}
		Input.touches = new Touch[0];
	}

	[Fact]
	public void EquipmentScreensShowTheUsersEquipment() { Isolated.Run(typeof(UiTests), nameof(Equipment)); }

	/// Gacha: one group for each gacha the server offers, each showcase holding the offered
	/// equipment and the user's gems.
	static void Gacha()
	{
		LogIn();
		Menu_Gacha gacha = Open<Menu_Gacha>();
		Assert.Equal(EX2D_GUIController.State.Opened, gacha.CurrentState);
		Assert.Equal(2, Shown<ListItemGachaGroup>(gacha).Length);
		Assert.All(Shown<GachaShowCase>(gacha), showCase => Assert.Equal(50, Field<int>(showCase, "m_OwnGem")));
	}

	[Fact]
	public void GachaShowsTheGachasOnOffer() { Isolated.Run(typeof(UiTests), nameof(Gacha)); }

	/// Gacha draws, from Home: the ten draws take 45 of the user's 50 gems, as the gem dialog
	/// shows, and are granted a retry, which redraws them; from its result the player goes back to the gachas and draws once (5 more); a second
	/// draw, asked from that result, is refused for too few gems (the dialog offers the shop). The
	/// server keeps the eleven pieces drawn.
	static void Draw()
	{
		Tap(AtHome(), "GachaButton");
		Menu_Gacha gacha = GUIManager.GetMenu<Menu_Gacha>();
		Func<string> state = () => Field<object>(gacha, "_state").ToString();
		Until(() => gacha.CurrentState == EX2D_GUIController.State.Opened && state() == "Menu", 30);
		Assert.Equal("Menu", state());
		ListItemGachaGroup[] groups = Shown<ListItemGachaGroup>(gacha);
		Assert.Equal(new[] { 1, 2 }, groups.Select(g => g.ShopItems.id).OrderBy(id => id));
		Func<int, EX2D_Button> drawButton = id => groups.Single(g => g.ShopItems.id == id).GetComponentsInChildren<EX2D_Button>(true).Single(b => b.name == "ButtonCosmoGacha");
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		GameObject gems = Field<GameObject>(dialog, "CrystalBlock");
		int held = Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments.Count;
		Action<int, string> draw = (before, after) => {
			Until(() => gems.activeInHierarchy, 5);
			Assert.Equal(before + " " + after, gems.transform.Find("TextCurrent").GetComponent<TextMesh>().text + " " + gems.transform.Find("TextNext").GetComponent<TextMesh>().text);
			Tap(dialog.ButtonYes);
			Until(() => state() == "GachaResult", 30);
			Assert.Equal("GachaResult", state());
			Assert.Equal(int.Parse(after), Singleton<LocalCacheManager>.I.MyExt.GetClone().myExt.gold);
		};
		Tap(drawButton(2));
		draw(50, "5");
		Assert.Equal(held + 10, Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments.Count);

		// The ten draws were granted a retry: its part shows the gacha's message in the again button's
		// place; the retry redraws with the draw's token (free, the redone pieces taken back) and is granted none.
		GachaRetryUIPart retry = Field<GachaRetryUIPart>(gacha, "m_RetryUIPart");
		Assert.True(retry.gameObject.activeInHierarchy);
		Assert.False(gacha.againButton.gameObject.activeInHierarchy);
		Assert.Equal("Not happy? The slime redoes your draw!", Field<TextMeshHelper>(retry, "textMessage").text);
		Tap(gacha, "ButtonRetry");
		Until(() => state() != "GachaResult", 10);
		Until(() => state() == "GachaResult", 30);
		Assert.Equal("GachaResult", state());
		Assert.False(retry.gameObject.activeInHierarchy);
		Assert.Equal(5, OnServer<UserMyExtModel>("/user/myext").myExt.gold);
		Assert.Equal(held + 10, OnServer<EquipmentsModel>("/equipment/list").equipments.Count);

		Tap(gacha, "ButtonNoThanks"); // back to the gachas, which the menu opens again
		Until(() => gacha.CurrentState != EX2D_GUIController.State.Opened, 10);
		Until(() => state() == "Menu" && gacha.CurrentState == EX2D_GUIController.State.Opened, 10);
		groups = Shown<ListItemGachaGroup>(gacha);
		Tap(drawButton(1));
		draw(5, "0");
		Assert.DoesNotContain(Shown<EX2D_Button>(gacha), b => b.name == "ButtonRetry"); // no retry granted, none shown

		Tap(gacha, "ButtonAgain");
		Until(() => dialog.gameObject.activeSelf && Plain(Field<TextMesh>(dialog, "Description").text) == GameString.GetString(Message.Common_msg.QUEST_RECOVER_ACTION), 5);
		Assert.False(gems.activeInHierarchy);
		Assert.Equal(GameString.GetString(Message.Common_msg.QUEST_RECOVER_ACTION), Plain(Field<TextMesh>(dialog, "Description").text));
		Assert.Equal(held + 11, OnServer<EquipmentsModel>("/equipment/list").equipments.Count);
	}

	[Fact]
	public void GachaDrawsTenAndOneAndRefusesTooFewGems() { Isolated.Run(typeof(UiTests), nameof(Draw)); }

	/// Shop (unpaid): the gem packs the server sells are shown, one item each.
	static void Shop()
	{
		LogIn();
		Menu_Shop shop = Open<Menu_Shop>();
		Assert.Equal(EX2D_GUIController.State.Opened, shop.CurrentState);
		ListItemShop item = Assert.Single(Shown<ListItemShop>(shop));
		Assert.Equal("10", Field<TextMesh>(item, "m_Num").text);
	}

	[Fact]
	public void ShopShowsTheGemPacksOnSale() { Isolated.Run(typeof(UiTests), nameof(Shop)); }

	/// Shop, from Home: stamina recovery spends a gem and the server refills the user's action; the
	/// box extension spends another and the server raises the box count, which the button's text
	/// then shows.
	static void Extend()
	{
		Tap(AtHome(), "ShopButton");
		Menu_ShopCategory shop = GUIManager.GetMenu<Menu_ShopCategory>();
		Until(() => shop.CurrentState == EX2D_GUIController.State.Opened);
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Tap(Field<EX2D_Button>(shop, "buttonRecoveryStamina"));
		GameObject gems = Field<GameObject>(dialog, "CrystalBlock");
		Until(() => gems.activeInHierarchy, 5);
		Assert.Equal("49", gems.transform.Find("TextNext").GetComponent<TextMesh>().text);
		Tap(dialog.ButtonYes);
		Until(() => Singleton<LocalCacheManager>.I.MyExt.GetClone().myExt.gold == 49, 5);
		MyModel my = Singleton<LocalCacheManager>.I.My.GetClone().my;
		Assert.Equal(my.maxAction, my.action);
		Tap(dialog.ButtonOK);
		Until(() => !dialog.gameObject.activeSelf, 5);

		BoxExtend extend = Field<EX2D_Button>(shop, "buttonBoxExtend").GetComponent<BoxExtend>();
		Tap(Field<EX2D_Button>(extend, "extendButton"));
		GameObject box = Field<GameObject>(dialog, "BoxExtendBlock");
		Until(() => box.activeInHierarchy, 5);
		Assert.Equal("100", box.transform.Find("Box/TextMaxBox").GetComponent<TextMesh>().text);
		Tap(dialog.ButtonYes);
		TextMesh count = Field<TextMesh>(extend, "textMessage");
		Until(() => count.text.EndsWith("/105"), 5);
		Assert.EndsWith("/105", count.text);
		Assert.Equal(48, Singleton<LocalCacheManager>.I.MyExt.GetClone().myExt.gold);
	}

	[Fact]
	public void ShopRecoversStaminaAndExtendsTheBox() { Isolated.Run(typeof(UiTests), nameof(Extend)); }

	/// Shop, from Home: a gem pack bought is asked of the store once the player's age is told (the
	/// server keeps it); the store stand-in leaves it unpaid, so the gems stay as they were.
	static void Purchase()
	{
		Tap(AtHome(), "ShopButton");
		Menu_ShopCategory category = GUIManager.GetMenu<Menu_ShopCategory>();
		Until(() => category.CurrentState == EX2D_GUIController.State.Opened);
		Tap(Field<EX2D_Button>(category, "buttonBuyGem"));
		Menu_Shop shop = GUIManager.GetMenu<Menu_Shop>();
		Until(() => shop.CurrentState == EX2D_GUIController.State.Opened && Shown<ListItemShop>(shop).Length > 0);
		Assert.Equal("[Native] purchase of gem10 not paid", BuyTellingTheAge(Button(Shown<ListItemShop>(shop).Single(), "BuyButton")));
		Assert.Equal(50, OnServer<UserMyExtModel>("/user/myext").myExt.gold);
	}

	/// Taps a gem pack's buy button, tells the player's age (the server keeps it) and taps it again;
	/// returns what the store was asked.
	internal static string BuyTellingTheAge(EX2D_Button buy)
	{
		var store = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (text.StartsWith("[Native]")) store.Add(text); });
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Tap(buy);
		Until(() => Plain(Field<TextMesh>(dialog, "Description").text) == GameString.GetString(Message.Common_msg.REG_AGE_TITLE), 5);
		dialog.InputY = "1990";
		dialog.InputM = "4";
		Tap(dialog.ButtonYes);
		Until(() => Plain(Field<TextMesh>(dialog, "Description").text).StartsWith("REG_AGE_CONFIRM"), 5);
		Tap(dialog.ButtonYes);
		Until(() => Singleton<LocalCacheManager>.I.MyExt.GetClone() != null && Singleton<LocalCacheManager>.I.MyExt.GetClone().myExt.isAgeAuthenticated, 5);
		for (int i = 0; i < 30; i++) Engine.Step();
		Tap(buy);
		Until(() => store.Count > 0, 5);
		return Assert.Single(store);
	}

	[Fact]
	public void ShopGemPurchaseIsLeftUnpaid() { Isolated.Run(typeof(UiTests), nameof(Purchase)); }

	/// The safety lock, from Home's settings: turned on with a new password (a mismatched confirmation
	/// refused by the game), which Config then shows; a gem pack bought asks for it (a wrong one
	/// refused by the server, the right one goes on to the store); turned off by the current password
	/// (a wrong one refused).
	static void Safety()
	{
		Menu_Home home = AtHome();
		faults.Clear();
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Func<string> said = () => Plain(Field<TextMesh>(dialog, "Description").text);
		Action<string> answered = text => { Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened && said() == text); Assert.Equal(text, said()); Tap(dialog.ButtonOK); };
		Menu_ConfigPasswordDialog password = GUIManager.GetMenu<Menu_ConfigPasswordDialog>();
		Func<Menu_Config> config = () => { Tap(GUIManager.GetMenu<Menu_Header>(), "MenuOpenButton"); Tap(GUIManager.GetMenu<Menu_Header>(), "OtherButton");
			Until(() => GUIManager.GetMenu<Menu_Config>().CurrentState == EX2D_GUIController.State.Opened); return GUIManager.GetMenu<Menu_Config>(); };
		Func<Menu_Config, string, Transform> safety = (c, half) => c.transform.Find("ConfigSwitchesParent/ConfigSwitches/ButtonSafety/" + half);
		Menu_Config settings = config();
		Tap(safety(settings, "DeactiveOn").GetComponent<EX2D_Button>());
		Until(() => password.CurrentState == EX2D_GUIController.State.Opened, 5);
		Press(password, "KeyboardNewPassword", "Kite");
		Press(password, "KeyboardNewConfirmPassword", "Kate");
		Press(password, "ButtonSend");
		answered(GameString.GetString(Message.Common_msg.SAFETY_ERROR_PASSWORD_COMPARE));
		Press(password, "KeyboardNewConfirmPassword", "Kite");
		Press(password, "ButtonSend");
		answered(GameString.GetString(Message.Common_msg.SAFETY_ON));
		Until(() => safety(settings, "ActiveOn").gameObject.activeSelf, 5);
		Assert.True(safety(settings, "ActiveOn").gameObject.activeSelf);
		Back();
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened && home.ControllerEnabled);

		Tap(home, "ShopButton");
		Menu_ShopCategory category = GUIManager.GetMenu<Menu_ShopCategory>();
		Until(() => category.CurrentState == EX2D_GUIController.State.Opened);
		var store = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (text.StartsWith("[Native]")) store.Add(text); });
		Tap(Field<EX2D_Button>(category, "buttonBuyGem"));
		Menu_Shop shop = GUIManager.GetMenu<Menu_Shop>();
		Until(() => shop.CurrentState == EX2D_GUIController.State.Opened && Shown<ListItemShop>(shop).Length > 0);
		EX2D_Button buy = Button(Shown<ListItemShop>(shop).Single(), "BuyButton");
		Tap(buy);
		Until(() => said() == GameString.GetString(Message.Common_msg.REG_AGE_TITLE), 5);
		dialog.InputY = "1990";
		dialog.InputM = "4";
		Tap(dialog.ButtonYes);
		Until(() => said().StartsWith("REG_AGE_CONFIRM"), 5);
		Tap(dialog.ButtonYes);
		foreach (string typed in new[] { "Kate", "Kite" })
		{
			Until(() => Singleton<LocalCacheManager>.I.MyExt.GetClone()?.myExt.isAgeAuthenticated == true && dialog.CurrentState == EX2D_GUIController.State.Closed);
			Tap(buy);
			Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened && said() == GameString.GetString(Message.Common_msg.SAFETY_TITLE));
			iPhoneKeyboard.NextText = typed;
			Tap(dialog.KeyboardInput);
			Tap(dialog.ButtonYesEx);
			if (typed == "Kite") break;
			answered("Thesafetypasswordiswrong."); // the server's refusal
			Assert.Empty(store);
		}
		Until(() => store.Count > 0, 5);
		Assert.Equal("[Native] purchase of gem10 not paid", Assert.Single(store));

		Tap(GUIManager.GetMenu<Menu_Footer>(), "ButtonBack");
		Until(() => category.CurrentState == EX2D_GUIController.State.Opened && category.ControllerEnabled);
		Tap(GUIManager.GetMenu<Menu_Footer>(), "ButtonBack");
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened && home.ControllerEnabled);
		settings = config();
		foreach (string typed in new[] { "Kate", "Kite" })
		{
			Tap(safety(settings, "DeactiveOff").GetComponent<EX2D_Button>());
			Until(() => password.CurrentState == EX2D_GUIController.State.Opened, 5);
			Press(password, "KeyboardCurrentPassword", typed);
			Press(password, "ButtonSend");
			if (typed == "Kite") break;
			answered("Thecurrentpasswordiswrong.");
			Press(password, "ButtonCancel");
			Until(() => password.CurrentState == EX2D_GUIController.State.Closed, 5);
		}
		answered(GameString.GetString(Message.Common_msg.SAFETY_OFF));
		Until(() => safety(settings, "ActiveOff").gameObject.activeSelf, 5);
		Assert.True(safety(settings, "ActiveOff").gameObject.activeSelf);
		Assert.Empty(faults);
	}

	[Fact]
	public void TheSafetyLockIsTurnedOnAskedAtAGemPurchaseAndTurnedOffByItsPassword() { Isolated.Run(typeof(UiTests), nameof(Safety)); }

	/// Friends: after following a user through the game's request, the friend list shows them.
	static void Friends()
	{
		LogIn();
		FollowModel followed = null;
		Singleton<HTTPRequest2>.I.RequestAPI<FollowModel>("/friend/follow", HTTP.MakePostParams2("id", "2"), m => followed = m);
		Until(() => followed != null);
		Menu_Friend friends = Open<Menu_Friend>();
		Assert.Equal(EX2D_GUIController.State.Opened, friends.CurrentState);
		ListItemCharacter friend = Assert.Single(Shown<ListItemCharacter>(friends));
		Assert.Equal("Friend2", Field<TextMesh>(friend, "m_TextName").text);
	}

	[Fact]
	public void FriendListShowsTheFollowedUser() { Isolated.Run(typeof(UiTests), nameof(Friends)); }

	/// Events: the tower lists its floors from the server, each with its quest; its ranking button
	/// opens the web view on the ranking the server names.
	static void Events()
	{
		LogIn();
		Menu_EventTowerList tower = Open<Menu_EventTowerList>();
		Assert.Equal(EX2D_GUIController.State.Opened, tower.CurrentState);
		ListItemEventTowerStage[] floors = Shown<ListItemEventTowerStage>(tower);
		Assert.Equal(2, floors.Length);
		Assert.Equal(new[] { "StartingF:1", "StartingF:2" }, floors.Select(f => Plain(Field<TextMeshHelper>(f, "textButtonQuest").text)).OrderBy(n => n));

		Tap(Field<EX2D_Button>(tower, "buttonRanking"));
		Menu_WebView web = GUIManager.GetMenu<Menu_WebView>();
		Until(() => web.CurrentState == EX2D_GUIController.State.Opened, 5);
		Assert.Equal("/news/show/id/7", Field<string>(web, "m_Url"));
	}

	[Fact]
	public void EventTowerListsItsFloors() { Isolated.Run(typeof(UiTests), nameof(Events)); }

	/// Presents and mail: the present box lists the user's presents, and the mail with a friend
	/// shows their message and the one sent.
	static void Presents()
	{
		LogIn();
		Menu_Present presents = Open<Menu_Present>();
		Assert.Equal(EX2D_GUIController.State.Opened, presents.CurrentState);
		Assert.Contains(Shown<ListItemPresent>(presents), present => Plain(Field<TextMesh>(present, "textMessage").text) == "Welcomegift");

		Menu_ChatRoom mail = GUIManager.GetMenu<Menu_ChatRoom>();
		mail.SetFriendInfo(null, 2);
		Open<Menu_ChatRoom>();
		Func<string[]> balloons = () => Shown<ListItemMessageBalloon>(mail).Select(b => Plain(Field<AutoNewLineTextMesh>(b, "textMessage").text)).ToArray();
		Assert.Equal(new[] { "Hello" }, balloons());
		Field<Keyboard>(mail, "m_KeyboardMessage").InputText = "Hi";
		Tap(mail, "ButtonSend");
		Until(() => balloons().Length == 2, 5);
		Assert.Equal(new[] { "Hello", "Hi" }, balloons());
	}

	[Fact]
	public void PresentsAndMailShowTheUsersData() { Isolated.Run(typeof(UiTests), nameof(Presents)); }

	/// The device's back key, pressed for a frame once no fade runs (during one no screen takes it).
	internal static void Back()
	{
		Until(() => Singleton<GUIBgManager>.I?.IsFading != true, 5);
		Input.KeysDown.Add(KeyCode.Escape);
		Engine.Step();
		Input.KeysDown.Clear();
		for (int i = 0; i < 10; i++) Engine.Step();
	}

	/// Home reached from the title, whose question the player declines with the back key, by a
	/// player past every lesson; the news Home opens on entering closed by its Close button, and the
	/// day's login bonus passed.
	internal static Menu_Home FromTheTitle()
	{
		GameServer.ApiServer.Start();
		Menu_Home home = Started();
		Menu_WebView web = GUIManager.GetMenu<Menu_WebView>(false);
		Until(() => web.CurrentState == EX2D_GUIController.State.Opened, 30);
		Tap(web, "Close");
		DaysBonus(home);
		return home;
	}

	/// The game started on the device, by a player past every lesson: the title's question declined
	/// with the back key, the title logs in and opens Home.
	internal static Menu_Home Started()
	{
		Host.Register();
		Engine.LoadScene("UIScene");
		Application.RegisterLogCallback(Record);
		Until(() => Dialog.sInstance != null && Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened, 30);
		TutorialFlagModel past = null;
		Singleton<HTTPRequest2>.I.RequestAPI<TutorialFlagModel>("/user/updatetutorialflag", HTTP.MakePostParams2("flag", ((1 << 12) - 1).ToString()), m => past = m);
		Until(() => past != null);
		Back();
		Menu_Home home = GUIManager.GetMenu<Menu_Home>(false);
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened, 30);
		return home;
	}

	/// Home's returns, its login bonus and its header's pages, from the title (whose question the
	/// player declines with the back key) and the news Home opens, closed: the co-op menu's back (the
	/// footer's) opens Home again, which asks the server for the login bonus once more; Home's login
	/// bonus button opens the login bonus on the day the server counts, whose close button returns
	/// Home, and so does the back key; the header's help and news open the web view, which its Close
	/// button and the back key close, and Home takes touches again; the header's settings, their
	/// music and sound switched off, their safety's password dialog left open by the back key and
	/// closed by its cancel, are left by the back key, and Home takes touches. Nothing throws
	/// and no screen's close pops another off the GUI stack.
	static void LoginBonus()
	{
		Menu_Home home = FromTheTitle();
		Menu_WebView web = GUIManager.GetMenu<Menu_WebView>(false);
		Tap(home, "CoopButton");
		Menu_LobbySelect coop = GUIManager.GetMenu<Menu_LobbySelect>();
		Until(() => coop.CurrentState == EX2D_GUIController.State.Opened);
		Tap(GUIManager.GetMenu<Menu_Footer>(), "ButtonBack");
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened && coop.CurrentState == EX2D_GUIController.State.Closed);
		Menu_LoginBonus bonus = GUIManager.GetMenu<Menu_LoginBonus>();
		foreach (Action close in new Action[] { () => Tap(bonus, "m_ButtonClose"), Back })
		{
			Tap(home, "ButtonLoginBonus");
			Until(() => bonus.CurrectState == Menu_LoginBonus.LB_STATE.OPEN);
			Assert.Equal("1", bonus.TextRoundNum.text);
			close();
			Until(() => home.CurrentState == EX2D_GUIController.State.Opened && bonus.CurrentState == EX2D_GUIController.State.Closed);
			Assert.Equal(EX2D_GUIController.State.Opened, home.CurrentState);
		}
		Menu_Header header = GUIManager.GetMenu<Menu_Header>();
		foreach (string page in new[] { "HelpButton", "InfoButton" })
			foreach (Action close in new Action[] { () => Tap(web, "Close"), Back })
			{
				Tap(header, "MenuOpenButton");
				Tap(header, page);
				Until(() => web.CurrentState == EX2D_GUIController.State.Opened);
				close();
				Until(() => web.CurrentState == EX2D_GUIController.State.Closed && home.ControllerEnabled);
				Assert.True(home.ControllerEnabled, page + ": Home takes no touch");
			}
		Tap(header, "MenuOpenButton");
		Tap(header, "OtherButton");
		Menu_Config config = GUIManager.GetMenu<Menu_Config>();
		Until(() => config.CurrentState == EX2D_GUIController.State.Opened);
		foreach (string setting in new[] { "ButtonBgm", "ButtonSound" })
		{
			Tap(config.transform.Find("ConfigSwitchesParent/ConfigSwitches/" + setting + "/DeactiveOff").GetComponent<EX2D_Button>());
			Until(() => config.transform.Find("ConfigSwitchesParent/ConfigSwitches/" + setting + "/ActiveOff").gameObject.activeSelf && config.ControllerEnabled, 5);
		}
		Tap(config.transform.Find("ConfigSwitchesParent/ConfigSwitches/ButtonSafety/DeactiveOn").GetComponent<EX2D_Button>());
		Menu_ConfigPasswordDialog password = GUIManager.GetMenu<Menu_ConfigPasswordDialog>();
		Until(() => password.CurrentState == EX2D_GUIController.State.Opened, 5);
		Back(); // a layer pushed by no other: the back key pops none
		Assert.Equal(EX2D_GUIController.State.Opened, password.CurrentState);
		Tap(password, "ButtonCancel");
		Until(() => password.CurrentState == EX2D_GUIController.State.Closed && config.ControllerEnabled, 5);
		Back();
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened && config.CurrentState == EX2D_GUIController.State.Closed && home.ControllerEnabled);
		Assert.Equal(EX2D_GUIController.State.Closed, config.CurrentState);
		Assert.True(home.ControllerEnabled);
		Assert.Empty(faults);
	}

	[Fact]
	public void HomesReturnsLoginBonusAndPagesAreLeftByTheirButtonsAndTheBackKey() { Isolated.Run(typeof(UiTests), nameof(LoginBonus)); }

	/// The daily login bonus: a day's first Home (from the title) is given day 1's bonus and moves to the
	/// bonus screen, which tells of it, and counts down to the next day's; a second Home that day is
	/// given nothing and stays; the next day's first Home (the server's clock a day on) is given day
	/// 2's. Each lies in the present box, its reward as its day says.
	static void DailyLoginBonus()
	{
		Menu_Home home = FromTheTitle();
		Menu_LoginBonus bonus = GUIManager.GetMenu<Menu_LoginBonus>(false);
		Assert.Equal("1", bonus.TextRoundNum.text);
		Func<string, int> seconds = t => t.Split(':').Aggregate(0, (s, part) => s * 60 + int.Parse(part));
		int left = 86400 - GameServer.UserState.Now % 86400;
		Assert.InRange(seconds(home.m_TextLoginBonusTime.text), left - 5, left + 2);
		Action homeAgain = () => {
			Tap(home, "CoopButton");
			Until(() => GUIManager.GetMenu<Menu_LobbySelect>().CurrentState == EX2D_GUIController.State.Opened);
			Tap(GUIManager.GetMenu<Menu_Footer>(), "ButtonBack");
		};
		ENLoginBonusModel asked = Field<ENLoginBonusModel>(bonus, "m_DataCache");
		homeAgain();
		Until(() => Field<ENLoginBonusModel>(bonus, "m_DataCache") != asked && home.CurrentState == EX2D_GUIController.State.Opened && home.ControllerEnabled);
		for (int i = 0; i < 10; i++) Engine.Step();
		Assert.Empty(Field<ENLoginBonusModel>(bonus, "m_DataCache").distributed);
		Assert.Equal((EX2D_GUIController.State.Opened, EX2D_GUIController.State.Closed), (home.CurrentState, bonus.CurrentState));
		GameServer.UserState.Later = 86400;
		homeAgain();
		Assert.Equal("2", DaysBonus(home));
		Tap(GUIManager.GetMenu<Menu_Header>(), "MenuOpenButton");
		Tap(GUIManager.GetMenu<Menu_Header>(), "MailButton");
		Menu_Present box = GUIManager.GetMenu<Menu_Present>();
		Until(() => Shown<ListItemPresent>(box).Length == 5, 5);
		Func<string, string> reward = text => Plain(Field<TextMesh>(Shown<ListItemPresent>(box).Single(p => Plain(Field<TextMesh>(p, "textMessage").text) == text), "textPresentDescription").text);
		Assert.Equal((Plain(GameString.GetString(Message.Common_msg.SYS_CRYSTAL) + " x5"), Plain(GameString.GetString(Message.Common_msg.SYS_MONEY) + " x1000")), (reward("Day1:5gems"), reward("Day2:1000coins")));
		Assert.Empty(faults);
	}

	[Fact]
	public void ADaysFirstHomeIsGivenItsLoginBonus() { Isolated.Run(typeof(UiTests), nameof(DailyLoginBonus)); }

	/// Config and help: each switch shows the user's setting from the server (sound on, stopper
	/// off); help opens the server's help list in the web view, and its own pages.
	static void Config()
	{
		LogIn();
		Menu_Config config = Open<Menu_Config>();
		Assert.Equal(EX2D_GUIController.State.Opened, config.CurrentState);
		Func<string, bool> shown = path => config.transform.Find("ConfigSwitchesParent/ConfigSwitches/" + path).gameObject.activeSelf;
		Assert.True(shown("ButtonBgm/ActiveOn"));
		Assert.False(shown("ButtonBgm/ActiveOff"));
		Assert.False(shown("ButtonStopper/ActiveOn"));
		Assert.True(shown("ButtonStopper/ActiveOff"));

		Menu_Other other = Open<Menu_Other>();
		Tap(other, "ButtonHelp");
		Menu_WebView web = GUIManager.GetMenu<Menu_WebView>();
		Until(() => web.CurrentState == EX2D_GUIController.State.Opened, 5);
		Assert.Equal("/help/list", Field<string>(web, "m_Url"));
		Menu_Help help = Open<Menu_Help>();
		Assert.Equal(EX2D_GUIController.State.Opened, help.CurrentState);
	}

	[Fact]
	public void ConfigShowsTheUsersSettings() { Isolated.Run(typeof(UiTests), nameof(Config)); }

	/// The Delay transition: a screen opened and closed by it ends each after its wait.
	static void DelayTransition()
	{
		LogIn();
		Menu_Other other = GUIManager.GetMenu<Menu_Other>();
		other.OpenPanel("Delay");
		Until(() => other.CurrentState == EX2D_GUIController.State.Opened, 5);
		Assert.True(other.ControllerEnabled);
		other.ClosePanel("Delay");
		Until(() => other.CurrentState == EX2D_GUIController.State.Closed, 5);
		Assert.False(other.gameObject.activeSelf);
	}

	[Fact]
	public void TheDelayTransitionEndsAScreensOpenAndClose() { Isolated.Run(typeof(UiTests), nameof(DelayTransition)); }

	/// Config, from Home's header: the cache's button asks, clears the downloaded images and says
	/// so; rotation on (a new user's) unlocks the screen, off locks it to the orientation it stands in and
	/// stores it, which the login of the game's next start gives whichever way the device is held.
	static void ConfigCacheAndRotation()
	{
		Menu_Home home = AtHome();
		Menu_Header header = GUIManager.GetMenu<Menu_Header>();
		Tap(header, "MenuOpenButton");
		Tap(header, "OtherButton");
		Menu_Config config = GUIManager.GetMenu<Menu_Config>();
		Until(() => config.CurrentState == EX2D_GUIController.State.Opened);
		Assert.NotEmpty(Directory.GetFiles(ImageCache.CACHE_PATH)); // Home's images
		Tap(config, "Button");
		Assert.Equal(GameString.GetString(Message.Common_msg.CONFIG_CACHE_YN), Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
		Tap(Dialog.sInstance.ButtonYes);
		string done = Plain(GameString.GetString(Message.Common_msg.CONFIG_CACHE_COMPLETE));
		Until(() => Plain(Field<TextMesh>(Dialog.sInstance, "Description").text) == done, 5);
		Assert.Equal(done, Plain(Field<TextMesh>(Dialog.sInstance, "Description").text));
		Assert.False(Directory.Exists(ImageCache.CACHE_PATH));
		Tap(Dialog.sInstance.ButtonOK);

		// Rotation on (a new user's): the screen turns with the device; off then locks it where it stands and stores that,
		// which the login of the game's next start on the device follows however it is held; on again follows the device.
		Func<string, EX2D_Button> half = path => config.transform.Find("ConfigSwitchesParent/ConfigSwitches/ButtonRotation/" + path).GetComponent<EX2D_Button>();
		Func<string> stored = () => OnServer<UserSettingModel>("/usersetting/my").setting.autorotation;
		Action<string, string> save = (path, value) => { Tap(half(path)); Until(() => stored() == value, 5); Assert.Equal(value, stored()); };
		// The menus stand as the screen does: the GUI camera sized to their portrait or landscape layout.
		const OrientationManager.Orientation portrait = OrientationManager.Orientation.PORTRAIT, landscape = OrientationManager.Orientation.LANDSCAPE;
		Action<OrientationManager.Orientation> menus = o =>
		{
			for (int i = 0; i < 5; i++) Engine.Step();
			OrientationManager turns = Singleton<OrientationManager>.I;
			Assert.Equal((o, o == portrait ? OrientationManager.PORTRAITCAMERASIZE : OrientationManager.LANDSCAPECAMERASIZE), (turns.CurrentMode, turns.m_GUICamera.orthographicSize));
		};
		Action<OrientationManager.Orientation> held = o => (Screen.width, Screen.height) = o == portrait ? (640, 1136) : (1136, 640); // the device turned
		faults.Clear();
		menus(landscape); // the login followed the device, held landscape
		Assert.Equal("on", stored());
		held(portrait);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		menus(portrait);
		foreach (var (locked, layout, other) in new[] { ("Portrait", portrait, landscape), ("LandscapeLeft", landscape, portrait) })
		{
			save("DeactiveOff", locked);
			held(other);
			menus(layout);
			Engine.Reset(); // the game started again (its news read) on the device held the other way
			Started();
			Tap(GUIManager.GetMenu<Menu_Header>(), "MenuOpenButton");
			Tap(GUIManager.GetMenu<Menu_Header>(), "OtherButton");
			config = GUIManager.GetMenu<Menu_Config>();
			Until(() => config.CurrentState == EX2D_GUIController.State.Opened);
			menus(layout);
			save("DeactiveOn", "on");
			menus(other);
		}
		Assert.Empty(faults);
	}

	[Fact]
	public void ConfigsCacheButtonClearsTheCacheAndRotationOffLocksTheScreen() { Isolated.Run(typeof(UiTests), nameof(ConfigCacheAndRotation)); }

	/// Registration refuses an empty name with its own dialog and stays on the name entry.
	static void EmptyName()
	{
		LogIn();
		Menu_Registration registration = Open<Menu_Registration>();
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		registration.KeyboardUserName.InputText = "   ";
		Tap(registration, "ButtonRegistration");
		Engine.Step();
		Assert.True(Field<GameObject>(registration, "RegistGrp").activeSelf);
		Assert.True(dialog.gameObject.activeSelf);
		Assert.Equal(GameString.GetString(Message.Common_msg.REG_NAME_ERROR), Plain(Field<TextMesh>(dialog, "Description").text));

		Tap(dialog.ButtonOK); // the refusal closed
		registration.KeyboardUserName.InputText = "Hero";
		Tap(registration, "ButtonRegistration");
		Assert.False(Field<GameObject>(registration, "RegistGrp").activeSelf);
	}

	[Fact]
	public void RegistrationRefusesAnEmptyName() { Isolated.Run(typeof(UiTests), nameof(EmptyName)); }
}
