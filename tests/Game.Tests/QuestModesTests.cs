using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// The Forest's quests of the game's other battles, each picked in the quest menu from Home and
/// played from its start by shots.
public class QuestModesTests
{
	/// The quest of that name picked in the quest menu and started; its first player's turn, the
	/// quest lesson's talk passed.
	static BattleManager Enter(string name)
	{
		UiTests.Tap(BattleTests.ToPartyConfirmation(UiTests.AtHome(), name), "ButtonQuestStart");
		BattleTests.Play(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN);
		Assert.Equal(BATTLE_STATE.TURN_MAIN, BattleManager.I.State.CurrentStateNo);
		return BattleManager.I;
	}

	/// The special quests, from Home's quest button (Home reached from the title): the quest map shows its special button (the server has a special dungeon),
	/// whose tap lists the special dungeon with the list's speech; the dungeon's tap lists its quest with the dungeon's; the back
	/// key returns to the dungeons, then to the map. The quest started is retired (back to the map), then, started again, won: its result.
	static void Special()
	{
		Menu_Quest quest = null;
		Func<string> speech = () => SceneBuilder.Get<SpeechText>(SceneBuilder.Get<QuestListDialog>(quest, "m_QuestListDialog"), "m_SpeechDescription").GetComponent<TextMesh>().text;
		Action<Menu_Home, bool> toQuest = (home, backs) =>
		{
			if (home != null) UiTests.Tap(UiTests.Field<GameObject>(home, "m_ButtonQuest").GetComponent<EX2D_Button>());
			quest = GUIManager.GetMenu<Menu_Quest>();
			UiTests.Until(() => quest.CurrentState == EX2D_GUIController.State.Opened && quest.CurrentPage == Menu_Quest.Page.DUNGEONSELECTMAP, 30);
			UiTests.Tap(SceneBuilder.Get<GameObject>(quest, "m_SpecialButton").GetComponent<EX2D_Button>());
			UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.SPECIAL_DUNGEONS && UiTests.Plain(speech()) == "Specialquestsareopen.", 10);
			Assert.Equal("Specialquestsareopen.", UiTests.Plain(speech()));
			UiTests.Tap(UiTests.Button(UiTests.Shown<ListItemDungeon>(quest).Single(), "ButtonSpecialDungeon"));
			UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.QUESTSELECT && UiTests.Plain(speech()) == "Acaveopenedforawhile.", 10);
			Assert.Equal("Acaveopenedforawhile.", UiTests.Plain(speech()));
			ListItemQuest picked = UiTests.Shown<ListItemQuest>(quest).Single();
			Assert.Equal("Cave1", UiTests.Plain(picked.TextQuestName.text));
			if (backs)
			{
				Action back = () => { UiTests.Until(() => quest.ControllerEnabled && !quest.IsMoving() && !quest.IsButtonLocked, 10); UiTests.Back(); };
				back();
				Assert.Equal(Menu_Quest.Page.SPECIAL_DUNGEONS, quest.CurrentPage);
				back();
				Assert.Equal(Menu_Quest.Page.DUNGEONSELECTMAP, quest.CurrentPage);
				UiTests.Tap(SceneBuilder.Get<GameObject>(quest, "m_SpecialButton").GetComponent<EX2D_Button>());
				UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.SPECIAL_DUNGEONS, 10);
				UiTests.Tap(UiTests.Button(UiTests.Shown<ListItemDungeon>(quest).Single(), "ButtonSpecialDungeon"));
				UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.QUESTSELECT, 10);
				picked = UiTests.Shown<ListItemQuest>(quest).Single();
			}
			UiTests.Tap(picked.GetComponent<EX2D_Button>());
			UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.CONFIRM, 10);
			for (int i = 0; i < 10; i++) Engine.Step();
			UiTests.Tap(quest, "ButtonQuestStart");
			BattleTests.Play(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN);
			Assert.Equal(("21", "Cave 1"), (DataTransferManager.I.QuestInfo.QuestId, BattleManager.I.BattleData.QuestName));
		};
		toQuest(UiTests.FromTheTitle(), true); // the title's question declined by the back key
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(GUIManager.GetMenu<Menu_FaceInGame>(false), "retireButton"));
		Assert.Equal("Cave", SceneBuilder.Get<TextMesh>(GUIManager.GetMenu<Menu_InfoDialog>(false), "m_DungeonNameLabel").text); // the quest's own dungeon
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(GUIManager.GetMenu<Menu_InfoDialog>(false), "m_ButtonRetire"));
		UiTests.Until(() => Dialog.sInstance.GetState() == EX2D_GUIController.State.Opened, 5);
		UiTests.Tap(Dialog.sInstance.ButtonYes);
		UiTests.Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_Quest>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.False(SceneManager.I.m_IsCleared);
		toQuest(null, false); // the retire returned to the quest map
		BattleTests.Play(() => false);
		Assert.True(SceneManager.I.m_IsCleared);
		var result = BattleTests.Result();
		Assert.Equal("100", SceneBuilder.Get<TextMesh>(result, "moneyNumText").text);
		Assert.Equal("Cave", SceneBuilder.Get<TextMesh>(result, "dungeonNameText").text);
	}

	[Fact]
	public void ASpecialQuestIsListedFromTheMapsSpecialButtonRetiredAndWon() { Isolated.Run(typeof(QuestModesTests), nameof(Special), 300); }

	/// The NPC to protect: it stands on the party's field and plays its AI on its turns; the battle is
	/// won when the slime falls with it standing, and lost when it falls (the slime's blow felling it),
	/// the slime standing.
	static void ProtectNPC(string falls)
	{
		var battle = Enter("Forest escort");
		var npc = (FriendlyHumanNPC)battle.StageObjectManager.Characters.Single(c => c.CharacterType == CHARA_TYPE.NPC_FRIEND);
		var slime = battle.StageObjectManager.Characters.Single(c => c.CharacterType == CHARA_TYPE.SLIME);
		Assert.Equal(PLAYER_TYPE.FRIEND, npc.PlayerType);
		BattleTests.Play(() => npc.LastTurnAIPlayed > 0 && battle.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN && battle.CurrentPlayer is Player); // a player's turn after the NPC's
		Assert.True(npc.LastTurnAIPlayed > 0, "its AI never played");
		if (bool.Parse(falls)) npc.Operator.ExecuteOperations(slime.CreateDamageOperation(npc, new AttackInfo { Attack = 100000, Attributes = AttackAttributes.Blow }));
		BattleTests.Play(() => false);
		Console.WriteLine("[test] NPC HP " + npc.Status.HP + ", slime HP " + slime.Status.HP);
		Assert.Equal(BATTLE_STATE.BATTLE_END, battle.State.CurrentStateNo);
		Assert.Equal(!bool.Parse(falls), SceneManager.I.m_IsCleared);
		Assert.Equal(bool.Parse(falls), npc.Status.HP <= 0);
		Assert.Equal(bool.Parse(falls), slime.Status.HP > 0);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheNPCToProtectStandsWithThePartyAndItsFallLosesTheBattle(bool falls)
	{
		Isolated.Run(typeof(QuestModesTests), nameof(ProtectNPC), 300, null, falls.ToString());
	}

	/// The bonus stage: the turn list shows the turns left of its limit, which each turn counts down;
	/// its win shows the bonus result, whose stamp and reward are those of the turns left, and its
	/// OK ends the battle cleared.
	static void BonusStage()
	{
		var battle = Enter("Forest bonus");
		var turns = GUIManager.GetMenu<Menu_TurnList>(false);
		var bonus = GUIManager.GetMenu<Menu_ResultBonusStage>(false);
		var shown = new List<string>();
		BattleTests.Play(() =>
		{
			string left = SceneBuilder.Get<exSpriteFont>(turns, "limitTurnText").text;
			if (SceneBuilder.Get<Transform>(turns, "limitAnchor").gameObject.activeInHierarchy && shown.LastOrDefault() != left) shown.Add(left);
			return bonus.CurrentState == EX2D_GUIController.State.Opened;
		});
		Console.WriteLine("[test] turns left shown: " + string.Join(" ", shown));
		Assert.Equal(EX2D_GUIController.State.Opened, bonus.CurrentState);
		int left = battle.LimitTurn - battle.CurrentTurnNo;
		Assert.Equal("10", shown[0]);
		Assert.Equal(Enumerable.Range(0, shown.Count).Select(n => (10 - n).ToString()), shown);
		Assert.Equal((left + 1).ToString(), shown.Last()); // the winning turn spent one more
		Assert.Equal(left >= 7 ? "bonus_rank_s" : left >= 4 ? "bonus_rank_a" : "bonus_rank_b", SceneBuilder.Get<string>(bonus, "m_stampName"));
		Assert.Single(SceneBuilder.Get<Transform>(bonus, "m_itemListAnchor").GetComponentsInChildren<ListItemReward>(true));
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(bonus, "m_ButtonOk"));
		UiTests.Until(() => battle.State.CurrentStateNo == BATTLE_STATE.BATTLE_END, 30);
		Assert.True(SceneManager.I.m_IsCleared);
		BattleTests.ResultToHome(BattleTests.Result());
	}

	[Fact]
	public void TheBonusStageCountsItsTurnsDownAndItsWinShowsTheBonusResult()
	{
		Isolated.Run(typeof(QuestModesTests), nameof(BonusStage), 300);
	}

	/// The extra phase: once its phase's slime falls, the extra phase's bat comes on the same stage
	/// and is fought; the battle is won when it falls.
	static void ExtraPhase()
	{
		var battle = Enter("Forest extra");
		Func<CHARA_TYPE, bool> standing = kind => battle.StageObjectManager.Characters.Any(c => c.PlayerType == PLAYER_TYPE.ENEMY && c.CharacterType == kind && c.Status.HP > 0);
		Assert.True(standing(CHARA_TYPE.SLIME));
		BattleTests.Play(() => standing(CHARA_TYPE.BAT));
		Assert.True(battle.IsExtraPhase);
		Assert.False(standing(CHARA_TYPE.SLIME));
		var bat = battle.StageObjectManager.Characters.Single(c => c.PlayerType == PLAYER_TYPE.ENEMY && c.CharacterType == CHARA_TYPE.BAT);
		BattleTests.Play(() => false);
		Assert.True(bat.Status.HP <= 0);
		Assert.True(SceneManager.I.m_IsCleared, "the battle was lost");
	}

	[Fact]
	public void TheExtraPhasesMonsterComesOnAfterItsPhaseAndIsFought()
	{
		Isolated.Run(typeof(QuestModesTests), nameof(ExtraPhase), 300);
	}
}
