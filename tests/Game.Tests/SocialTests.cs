using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UiTests;

/// Friends, mail, the profile, presents, serial codes and the event tower, from the screens' own
/// buttons after the game's login (the player is the server's first user, invite code PLAYER1).
public class SocialTests
{
	static T Answer<T>(string api, params string[] fields) where T : BaseModel<T>, new()
	{
		T answer = null;
		Singleton<HTTPRequest2>.I.RequestAPI<T>(api, HTTP.MakePostParams2(fields), m => answer = m);
		Until(() => answer != null);
		return answer;
	}

	static void Tap(EX2D_Button button) { button.OnButtonPressedCallBack(); Step(); }
	static void Tap(EX2D_GUIController menu, string name) { menu.OnButtonPressed(new GameObject(name).AddComponent<EX2D_Button>()); Step(); }
	static void Step(int frames = 30) { for (int i = 0; i < frames; i++) { Engine.Step(); System.Threading.Thread.Sleep(1); } }

	/// Answers the open common dialog with its button.
	static void Answer(Func<Dialog, EX2D_Button> button)
	{
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 5);
		dialog.OnButtonPressed(button(dialog));
		Step();
	}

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

	/// A first clear's gift: the quest's first battle, won by the player's shots as the battle
	/// test plays it, ends with the result the server answers; its gift (10 gems) goes with the
	/// player from the result back to the menus.
	static void FirstClearGift()
	{
		BattleTests.SoloBattle();
		RewardModel gift = SceneManager.I.SceneSettingModel.Reward;
		Assert.Equal(RewardModel.TYPE.GEM, gift.Type);
		Assert.Equal(10, gift.Gem);
	}

	[Fact]
	public void AFirstClearLeavesAGift() { Isolated.Run(typeof(SocialTests), nameof(FirstClearGift), 300); }

	/// The event tower: the quest menu shows the tower's button while the event is held; floor 1's
	/// quest button lists the rescuers, a friend is picked and the party confirmed; the floor's
	/// battle starts with the rescuer in the party and ends (the player retires), its result answered.
	static void Tower()
	{
		LogIn();
		// A player past the beginners' quest lessons.
		Answer<TutorialFlagModel>("/user/updatetutorialflag", "flag", ((int)TUTORIAL_FLAG.QUEST).ToString());
		Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.QUEST);
		Menu_Quest quest = Open<Menu_Quest>();
		Assert.True(Field<GameObject>(quest, "m_EventTowerButton").activeSelf);
		Tap(quest, "EventTowerStart");
		Menu_EventTowerList tower = GUIManager.GetMenu<Menu_EventTowerList>();
		Until(() => Shown<ListItemEventTowerStage>(tower).Length == 2);
		Tap(Field<EX2D_Button>(Shown<ListItemEventTowerStage>(tower).Single(f => Plain(Field<TextMeshHelper>(f, "textButtonQuest").text) == "StartingF:1"), "buttonQuest"));
		Menu_FriendEventRescuerList rescuers = GUIManager.GetMenu<Menu_FriendEventRescuerList>();
		Until(() => Shown<ListItemFriend>(rescuers).Length == 2);
		Tap(Field<EX2D_Button>(Shown<ListItemFriend>(rescuers).Single(f => Field<TextMesh>(f, "textFriendName").text == "Friend2"), "buttonSelect"));
		Menu_CharacterOrderSelect order = GUIManager.GetMenu<Menu_CharacterOrderSelect>();
		Until(() => order.CurrentState == EX2D_GUIController.State.Opened, 5);
		Tap(Field<EX2D_Button>(order, "buttonReady"));
		Until(() => BattleManager.I != null && BattleManager.I.State != null && BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		// The friend follows the user's three characters in the party, as its rescuer.
		Assert.Equal(new[] { "Player", "Player", "Player", "Friend2" }, DataTransferManager.I.BattleData.deck.Select(c => c.name));
		Assert.Equal(new[] { false, false, false, true }, BattleManager.I.PlayerParamList.Select(p => p.IsRescuer));
		// The player retires from the face's button, confirmed in the retire dialog and the common dialog.
		Tap(Field<EX2D_Button>(GUIManager.GetMenu<Menu_FaceInGame>(), "retireButton"));
		Tap(Field<EX2D_Button>(GUIManager.GetMenu<Menu_InfoDialog>(), "m_ButtonRetire"));
		Answer(d => d.ButtonYes);
		Assert.Equal(BATTLE_STATE.BATTLE_END, BattleManager.I.State.CurrentStateNo);
		Until(() => Field<QuestResultModel>(BattleManager.I.State.GetState(BATTLE_STATE.BATTLE_END), "m_QuestResult") != null);
		Assert.NotNull(Field<QuestResultModel>(BattleManager.I.State.GetState(BATTLE_STATE.BATTLE_END), "m_QuestResult").my);
	}

	[Fact]
	public void TheTowersFloorBattleStartsWithARescuerAndEnds() { Isolated.Run(typeof(SocialTests), nameof(Tower), 300); }
}
