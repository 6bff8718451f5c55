using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static BattleCharacterStats Stats(float defense = 0f, float hp = 100f)
	{
		var stats = BattleCharacterStats.Default;
		stats.Defense = defense;
		stats.HP = hp;
		stats.Direction = Vector3.forward;
		return stats;
	}

	/// The physical formula: max(attack - defense / 2, attack / 5 * min(attack / defense, 1), 1),
	/// with the combo part as the extra damage of the combo-scaled attack.
	[Fact]
	public void PhysicalDamageFollowsTheDefenseAndComboRules()
	{
		var attacker = Stats();
		var hit = new AttackInfo { Attack = 100, Attributes = AttackAttributes.Slash, Direction = Vector3.back };
		Assert.Equal(75L, DamageUtils.CalculateDamage(attacker, Stats(defense: 50f), hit).BaseDamage);
		Assert.Equal(5L, DamageUtils.CalculateDamage(attacker, Stats(defense: 400f), hit).BaseDamage);

		attacker.ComboMultiplier = 2f;
		var combo = DamageUtils.CalculateDamage(attacker, Stats(defense: 50f), hit);
		// 200 against defense 50 gives 175, of which 100 is above the base hit.
		Assert.Equal(75L, combo.BaseDamage);
		Assert.Equal(100L, combo.ComboDamage);
	}

	/// A hit travelling the way the defender faces comes from behind: critical, and the only kind
	/// an OnlyCritical defender takes (Thrust aside); a NoDamage defender takes none.
	[Fact]
	public void CriticalHitsComeFromBehind()
	{
		var attacker = Stats();
		attacker.CriticalMultiplier = 2f;
		var front = new AttackInfo { Attack = 100, Attributes = AttackAttributes.Blow, Direction = Vector3.back };
		var behind = new AttackInfo { Attack = 100, Attributes = AttackAttributes.Blow, Direction = Vector3.forward };

		var fromFront = DamageUtils.CalculateDamage(attacker, Stats(), front);
		var fromBehind = DamageUtils.CalculateDamage(attacker, Stats(), behind);
		Assert.False(fromFront.IsCritical);
		Assert.Equal(100L, fromFront.BaseDamage);
		Assert.True(fromBehind.IsCritical);
		Assert.Equal(200L, fromBehind.BaseDamage);

		var guarded = Stats();
		guarded.OnlyCritical = true;
		Assert.Equal(0L, DamageUtils.CalculateDamage(attacker, guarded, front).BaseDamage);
		Assert.Equal(200L, DamageUtils.CalculateDamage(attacker, guarded, behind).BaseDamage);
		Assert.Equal(100L, DamageUtils.CalculateDamage(attacker, guarded, new AttackInfo { Attack = 100, Attributes = AttackAttributes.Thrust, Direction = Vector3.back }).BaseDamage);

		var immune = Stats();
		immune.NoDamage = true;
		Assert.Equal(0L, DamageUtils.CalculateDamage(attacker, immune, behind).BaseDamage);
	}

	/// Attribute resistances scale the attack in percent, lowered by the hit's DownResist; an
	/// elemental hit ignores defense; a final multiplier scales the result.
	[Fact]
	public void ResistancesAndMultipliersScaleTheHit()
	{
		var defender = Stats(defense: 1000f);
		defender.resistance = ScriptableObject.CreateInstance<ResistAttributesParameter>();
		defender.resistance.SetResistance(AttackAttributes.Fire, 50);

		var fire = new AttackInfo { Attack = 200, Attributes = AttackAttributes.Fire };
		Assert.Equal(100L, DamageUtils.CalculateDamage(Stats(), defender, fire).BaseDamage);

		fire.DownResist = 50;
		Assert.Equal(200L, DamageUtils.CalculateDamage(Stats(), defender, fire).BaseDamage);

		fire.FinalDamageMultiplier = 1.5;
		Assert.Equal(300L, DamageUtils.CalculateDamage(Stats(), defender, fire).BaseDamage);

		defender.resistance.SetResistance(AttackAttributes.Fire, 100);
		fire.DownResist = 0;
		Assert.Equal(0L, DamageUtils.CalculateDamage(Stats(), defender, fire).BaseDamage);
	}

	/// Gravity takes a share of the defender's current HP, nothing from a fully resistant
	/// defender or one at 1 HP, unless the hit's flag bits allow it.
	[Fact]
	public void GravityTakesAShareOfCurrentHP()
	{
		var defender = Stats(hp: 800f);
		defender.resistance = ScriptableObject.CreateInstance<ResistAttributesParameter>();
		var gravity = new AttackInfo { Attributes = AttackAttributes.Gravity, AttackAttributesValue = 0.25f, defMaxHP = 1000 };
		Assert.Equal(200L, DamageUtils.CalculateDamage(Stats(), defender, gravity).BaseDamage);

		gravity.flag = 1 << 29;
		Assert.Equal(250L, DamageUtils.CalculateDamage(Stats(), defender, gravity).BaseDamage);

		defender.resistance.SetResistance(AttackAttributes.Gravity, 100);
		Assert.Equal(0L, DamageUtils.CalculateDamage(Stats(), defender, gravity).BaseDamage);
		gravity.flag |= int.MinValue;
		Assert.Equal(250L, DamageUtils.CalculateDamage(Stats(), defender, gravity).BaseDamage);

		defender.HP = 1f;
		gravity.flag = 0;
		defender.resistance.SetResistance(AttackAttributes.Gravity, 0);
		Assert.Equal(0L, DamageUtils.CalculateDamage(Stats(), defender, gravity).BaseDamage);
	}

	/// Collects the battle states the battle manager reports changing into, and the damage each
	/// character reports taking.
	class BattleLog : LogHandler
	{
		public readonly List<string> States = new List<string>(), Damages = new List<string>();
		public int DamageTimeouts;
		public override void Write(Logger logger, Level level, string message)
		{
			if (message.StartsWith("Changing battle state into ")) States.Add(message.Substring(27));
			if (message.Contains(" takes ")) Damages.Add(message);
			if (message.StartsWith("Waiting for DAMAGE_WAIT")) DamageTimeouts++;
		}
	}

	/// One solo battle from the quest the UI scene leaves (the set-up state, entered on waking, hands
	/// on to the logged changes): each player turn is a touch on the player, dragged away from the
	/// slime and let go, as Logic_Player_Input reads it; the slime takes its turns between; the
	/// battle ends when the slime falls, the result shows the server's reward and OK leads Home.
	internal static void SoloBattle()
	{
		var log = new BattleLog();
		Logging.GetLogger("root").AddHandler(log);
		Host.Start("Battle");
		DamageResult? expected = null;
		var gauges = new List<int>(); // the first player's skill gauge at each of its turns
		for (int frame = 0; frame < 12000 && !log.States.Contains("BATTLE_END"); frame++)
		{
			Engine.Step();
			var manager = BattleManager.I;
			if (manager == null || manager.State == null || manager.State.CurrentStateNo != BATTLE_STATE.TURN_MAIN) continue;
			var player = manager.CurrentPlayer;
			var slime = manager.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).FirstOrDefault();
			if (player == null || slime == null || player.State.Current != Logic_Character_State.STATE.ATTACK_HOLD) continue;
			// The glove's first hit: the player's attack power, a blow, against the slime's stats.
			var hit = new AttackInfo { Attack = Mathf.RoundToInt(player.GetStats().AttackPowers[0]), Attributes = AttackAttributes.Blow,
				Direction = (slime.CacheTrans.position - player.CacheTrans.position).normalized };
			if (expected == null) expected = DamageUtils.CalculateDamage(player.GetStats(), slime.GetStats(), hit);
			if (player.name == "Player0") gauges.Add(((Player)player).Status.SkillPoint);
			Shoot(player, slime);
		}
		Console.WriteLine("[test] states: " + string.Join(" ", log.States));
		Console.WriteLine("[test] damage: " + string.Join("; ", log.Damages));
		Assert.Equal(new[] { "PARAM_SETUP", "SET_UP_PLAYER", "ENEMY_SETUP", "PHASE_START", "TURN_SETUP", "TURN_START", "TURN_MAIN", "TURN_END" }, log.States.Take(8));
		Assert.StartsWith("Slime(Clone) (Slime) takes " + (expected.Value.BaseDamage + expected.Value.ComboDamage) + " damage", log.Damages[0]);
		Assert.Contains(log.Damages, d => d.StartsWith("Player0 (Player) takes "));
		// A hurt player's damage motion passed into its damage wait (no 15 s timeout).
		Assert.Equal(0, log.DamageTimeouts);
		// Its first shot's glove hits (combos of one and two) filled its gauge by its glove's points
		// for those counts (2 + 3).
		Assert.Equal(new[] { 0, 5 }, gauges.Take(2));
		Assert.EndsWith("(HP 0/800)", log.Damages.Last());
		Assert.Equal(new[] { "PHASE_END", "BATTLE_END" }, log.States.Skip(log.States.Count - 2));

		// The result shows what the server's /quest/result gave; its OK button leaves for Home.
		var result = Result();
		Assert.Equal("100", SceneBuilder.Get<TextMesh>(result, "moneyNumText").text);
		Assert.Equal("10", SceneBuilder.Get<TextMesh>(result, "expNumText").text);
		ResultToHome(result);
	}

	/// The battle's result, its animation finished; the recipe it shows a piece dropped for (the
	/// quest menu's Forest quest's, completed, its dialog first, closed before the detail) closed by
	/// the player's taps.
	internal static Menu_ResultInGame Result()
	{
		var result = GUIManager.GetMenu<Menu_ResultInGame>(false);
		Func<bool> finished = () => SceneBuilder.Get<bool>(result, "isFinishResultAnim");
		Func<bool> recipe = () => SceneBuilder.Get<bool>(result, "waitingCloseRecipeWindow") && GUIManager.GetMenu<Menu_RecipeDetail>(false).CurrentState == EX2D_GUIController.State.Opened;
		UiTests.Until(() => finished() || recipe(), 60);
		if (recipe())
		{
			Menu_RecipeDetail detail = GUIManager.GetMenu<Menu_RecipeDetail>(false);
			RecipeCompDialog completed = SceneBuilder.Get<GameObject>(detail, "m_CompDialog").GetComponent<RecipeCompDialog>();
			UiTests.Until(() => completed.CurrentState == EX2D_GUIController.State.Opened, 30);
			if (completed.CurrentState == EX2D_GUIController.State.Opened) UiTests.Tap(SceneBuilder.Get<EX2D_Button>(completed, "forwardButton"));
			UiTests.Until(() => completed.CurrentState == EX2D_GUIController.State.Closed, 10);
			UiTests.Tap(detail, "ButtonClose");
			UiTests.Until(finished, 60);
		}
		return result;
	}

	/// The result's OK button leaves for Home.
	internal static Menu_Home ResultToHome(Menu_ResultInGame result)
	{
		UiTests.Tap(SceneBuilder.Get<GameObject>(result, "button").GetComponent<EX2D_Button>());
		UiTests.Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_Home>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.Equal(EX2D_GUIController.State.Opened, GUIManager.GetMenu<Menu_Home>(false).CurrentState);
		return GUIManager.GetMenu<Menu_Home>(false);
	}

	/// A touch on the player, dragged 2 units away from the target, held, and let go.
	internal static void Shoot(CharacterBase player, CharacterBase target) { Shoot(player, target.CacheTrans.position); }

	/// Drags back from the player, away from the target (2 units unless given; toward the near side when the target stands on
	/// the player, as a frog landed on it), and holds the pull for the frames given before the release.
	internal static void Shoot(CharacterBase player, Vector3 target, int held = 4, float pull = 2f)
	{
		Camera camera = BattleManager.I.BattleCamera.camera;
		Vector3 from = player.CacheTrans.position, away = (from - target).normalized, back = from + (away == Vector3.zero ? Vector3.back : away) * pull;
		foreach (Vector3 at in new[] { from }.Concat(Enumerable.Repeat(back, held)))
		{
			Input.touches = new[] { new Touch { position = camera.WorldToScreenPoint(at) } };
			Engine.Step();
		}
		Input.touches = new Touch[0];
	}

	/// Listens to the game's sound channels at each frame's end: the clips they start and end.
	internal class SoundWatch : MonoBehaviour
	{
		public readonly List<string> Started = new List<string>(), Ended = new List<string>();
		readonly Dictionary<AudioSource, AudioClip> playing = new Dictionary<AudioSource, AudioClip>();

		void LateUpdate()
		{
			foreach (AudioSource source in Singleton<Sounds>.I.GetComponentsInChildren<AudioSource>())
			{
				AudioClip was, now = source.isPlaying ? source.clip : null;
				playing.TryGetValue(source, out was);
				if (was == now) continue;
				if (was != null) Ended.Add(was.name);
				if (now != null) Started.Add(now.name);
				playing[source] = now;
			}
		}
	}

	[Fact]
	public void ASoloBattleRunsFromSetupToItsEnd()
	{
		Isolated.Run(typeof(BattleTests), nameof(SoloBattle), 300);
	}

	/// Retire: on the player's turn the face's retire button opens the battle's info dialog, whose
	/// retire button asks once more; yes ends the battle (the result request, not cleared) and the
	/// player is back at Home.
	static void Retire()
	{
		Host.Start("Battle");
		UiTests.Until(() => BattleManager.I != null && BattleManager.I.State != null && BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(GUIManager.GetMenu<Menu_FaceInGame>(false), "retireButton"));
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(GUIManager.GetMenu<Menu_InfoDialog>(false), "m_ButtonRetire"));
		Dialog dialog = Dialog.sInstance;
		UiTests.Until(() => dialog.GetState() == EX2D_GUIController.State.Opened, 5);
		UiTests.Tap(dialog.ButtonYes);
		UiTests.Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_Home>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.False(SceneManager.I.m_IsCleared);
		Assert.Equal(EX2D_GUIController.State.Opened, GUIManager.GetMenu<Menu_Home>(false).CurrentState);
	}

	/// Plays the battle by touches until the condition holds or the battle ends: a tap passes each
	/// tutorial talk, each player turn is a shot at the slime.
	internal static void Play(Func<bool> until, int frames = 20000)
	{
		for (int frame = 0; frame < frames && !until() && BattleManager.I?.State?.CurrentStateNo != BATTLE_STATE.BATTLE_END; frame++)
		{
			Engine.Step();
			var manager = BattleManager.I;
			if (manager == null || manager.State == null) continue;
			PassTalk();
			if (manager.State.CurrentStateNo != BATTLE_STATE.TURN_MAIN) continue;
			var player = manager.CurrentPlayer;
			var slime = manager.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).FirstOrDefault();
			if (player != null && slime != null && player.State.Current == Logic_Character_State.STATE.ATTACK_HOLD) Shoot(player, slime);
		}
	}

	/// A tap passes the tutorial's talk once it is told.
	static void PassTalk()
	{
		if (TutorialManager.I?.IsRunning == true && !GUIManager.GetMenu<Menu_TalkInGame>(false).IsTalking) { Input.ButtonsHeld.Add(0); Engine.Step(); Input.ButtonsHeld.Clear(); }
	}

	/// A battle against a slime whose every blow fells a player, played until all have fallen; each
	/// fallen player leaves the field for the one in reserve. Returns the open continue dialog.
	static Menu_ContinueDialog Defeat()
	{
		Host.Start("Battle");
		var slime = DataTransferManager.I.ParameterIndex.MonsterList[0];
		slime.MaxHP = 100000;
		slime.AttackPowers = new[] { 5000, 5000, 5000 };
		UiTests.Until(() => Application.loadedLevelName == "Battle" && BattleManager.I != null, 30);
		bool reserveCameOn = false;
		Play(() => (reserveCameOn |= BattleManager.I.StageObjectManager?.Players.Any(p => p.name == "Player2" && p.gameObject.activeInHierarchy) == true) && false);
		var dialog = GUIManager.GetMenu<Menu_ContinueDialog>(false);
		UiTests.Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.True(reserveCameOn);
		Assert.Equal(EX2D_GUIController.State.Opened, dialog.CurrentState);
		return dialog;
	}

	/// Continuing pays a gem (the server's /quest/continue) and the battle goes on with the party
	/// revived, the slime taking its turns again (a revived player falls).
	internal static void DefeatThenContinue()
	{
		var dialog = Defeat();
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(dialog, "m_ButtonYes"));
		UiTests.Until(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 30);
		Assert.Equal(BATTLE_STATE.TURN_MAIN, BattleManager.I.State.CurrentStateNo);
		Assert.Equal(49, LocalCacheManager.I.MyExt.GetClone().myExt.gold);
		var revived = BattleManager.I.StageObjectManager.NonReservePlayers.ToArray();
		Assert.All(revived, p => Assert.Equal(p.Status.MaxHP, p.Status.HP));
		Play(() => revived.Any(p => p.Status.HP <= 0));
		Assert.Contains(revived, p => p.Status.HP <= 0);
	}

	/// Continuing when the gems were spent meanwhile (the server holds none, the game's cache still
	/// some): the server refuses and the game shows its refusal; the battle stays lost, and the
	/// refusal's OK offers the continue again, which then offers the battle's shop.
	internal static void DefeatThenContinueRefused()
	{
		var dialog = Defeat();
		foreach (string gacha in new[] { "2", "1" }) // 45 gems and 5
		{
			GachaGetModel drawn = null;
			Singleton<HTTPRequest2>.I.RequestAPI<GachaGetModel>("/gacha/get", HTTP.MakePostParams2("sId", gacha), m => drawn = m);
			UiTests.Until(() => drawn != null);
		}
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(dialog, "m_ButtonYes"));
		var refusal = GUIManager.GetMenu<Menu_ActionDialog>(false);
		UiTests.Until(() => refusal.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.Equal("Notenoughgems.", UiTests.Plain(SceneBuilder.Get<TextMesh>(refusal, "descText").text));
		Assert.Equal(BATTLE_STATE.BATTLE_END, BattleManager.I.State.CurrentStateNo);
		Assert.All(BattleManager.I.StageObjectManager.NonReservePlayers, p => Assert.Equal(0, p.Status.HP));
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(refusal, "forwardButton"));
		UiTests.Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 30);
		Assert.Equal(EX2D_GUIController.State.Opened, dialog.CurrentState);

		// Continued again with the gems the refusal told (none), the game offers its shop, which
		// lists the server's gem pack; bought, the store is asked once the age is told.
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(dialog, "m_ButtonYes"));
		UiTests.Until(() => refusal.CurrentState == EX2D_GUIController.State.Opened, 30);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(refusal, "forwardButton"));
		var shop = GUIManager.GetMenu<Menu_ShopInGame>(false);
		UiTests.Until(() => UiTests.Shown<ListItemShop>(shop).Length > 0, 30);
		Assert.Equal("[Native] purchase of gem10 not paid", UiTests.BuyTellingTheAge(UiTests.Button(UiTests.Shown<ListItemShop>(shop).Single(), "BuyButton")));
	}

	/// Giving up (confirmed) ends the battle, and the player is back at Home.
	internal static void DefeatThenGiveUp()
	{
		var dialog = Defeat();
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(dialog, "m_ButtonNo"));
		var confirm = GUIManager.GetMenu<Menu_ActionDialog>(false);
		UiTests.Until(() => confirm.CurrentState == EX2D_GUIController.State.Opened, 5);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(confirm, "forwardButton"));
		UiTests.Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_Home>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.Equal(EX2D_GUIController.State.Opened, GUIManager.GetMenu<Menu_Home>(false).CurrentState);
		Assert.Equal(50, LocalCacheManager.I.MyExt.GetClone().myExt.gold);
	}

	[Fact]
	public void RetireEndsTheBattleAndReturnsHome()
	{
		Isolated.Run(typeof(BattleTests), nameof(Retire), 200);
	}

	/// From Home (a player past the lessons, unless given) as a player taps it: Home's quest button, the dungeon on the map, its balloon in
	/// the town and the balloon's quest of that name, else its top one, the Forest's first; the quest menu shows the party for the quest's start.
	internal static Menu_Quest ToPartyConfirmation(Menu_Home home = null, string name = null)
	{
		UiTests.Tap(UiTests.Field<GameObject>(home ?? UiTests.AtHome(), "m_ButtonQuest").GetComponent<EX2D_Button>());
		Menu_Quest quest = GUIManager.GetMenu<Menu_Quest>();
		UiTests.Until(() => quest.CurrentState == EX2D_GUIController.State.Opened && quest.CurrentPage == Menu_Quest.Page.DUNGEONSELECTMAP, 30);
		UiTests.Tap(UiTests.Field<QuestMapController>(quest, "m_MapCtrl").ButtonDungeonList.Single());
		UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.BALLOON_SELECT, 10);
		for (int i = 0; i < 10; i++) Engine.Step(); // the balloon's button finds its menu on its first frame
		UiTests.Tap(UiTests.Shown<ListItemQuestBalloon>(quest).Single().GetComponent<EX2D_Button>());
		UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.QUESTSELECT, 10);
		ListItemQuest picked = name == null ? quest.m_QuestScrollViewHelper.Items[0].GetComponent<ListItemQuest>()
			: UiTests.Shown<ListItemQuest>(quest).Single(q => string.Equals(UiTests.Plain(q.TextQuestName.text), UiTests.Plain(name), StringComparison.OrdinalIgnoreCase));
		if (name == null) Assert.Equal("Forest1", UiTests.Plain(picked.TextQuestName.text));
		UiTests.Tap(picked.GetComponent<EX2D_Button>());
		UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.CONFIRM, 10);
		Assert.Equal(Menu_Quest.Page.CONFIRM, quest.CurrentPage);
		for (int i = 0; i < 10; i++) Engine.Step(); // so do the party's buttons, shown now
		return quest;
	}

	/// The sounds the scene's sound effect channels play now.
	static string[] Playing() { return SceneBuilder.Get<List<AudioSource>>(Sounds.I, "m_SEPlayerList").Where(s => s.isPlaying).Select(s => s.clip.name).ToArray(); }

	/// Quest select: the character tapped in the party leads it (the deck it gives, in the
	/// characters' ids; the tap plays its click, which ends), the start sends the quest's battle
	/// request, and the battle loads with that party and comes to the first player's turn, the
	/// passive skills its pieces carry applied. The server's flag lacks QUEST and the quest's help
	/// was seen, so the battle takes the quest lesson: its talk as the phase starts, passed by a tap.
	/// Its three phases won by shots (each next one's indicator shown, at the third 3/3), whose glove hits play their
	/// sound (and the slime's hurts its own), it shows its result, whose OK leads Home (where the
	/// lessons go on). A new player's leader wears the weapon it picked in the weapon select (after that
	/// many of its Next; "-": the returning player's own), whose every swing ends its turn.
	static void QuestStart(string leader, string deck, string next)
	{
		Menu_Quest quest = next == "-" ? ToPartyConfirmation() : ToPartyConfirmation(UiTests.NewPlayer(int.Parse(next)));
		PlayerPrefs.SetString(TutorialManager.QuestHelpImg_Skill, string.Empty);
		UiTests.Tap(UiTests.Shown<QuestPartyConfirmSelectButton>(quest).Single(b => b.name == leader).GetComponent<EX2D_Button>());
		Assert.Contains("Click", Playing());
		UiTests.Until(() => !Playing().Contains("Click"), 5);
		Assert.DoesNotContain("Click", Playing());
		UiTests.Tap(quest, "ButtonQuestStart");
		UiTests.Until(() => TutorialManager.I?.IsRunning == true, 60);
		Assert.Equal(BATTLE_STATE.PHASE_START.ToString(), TutorialManager.I.CurrentQueue.targetBattleState);
		UiTests.Until(() => { PassTalk(); return BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN; }, 60);
		Assert.Equal(BATTLE_STATE.TURN_MAIN, BattleManager.I.State.CurrentStateNo);
		Assert.Equal(deck, string.Join(",", DataTransferManager.I.BattleData.deck.Select(c => c.charaId)));
		// The worn passive skills: the second character's head (a party skill) raises the whole
		// party's defence, the third character's head its own attack.
		var players = BattleManager.I.StageObjectManager.Players.OrderBy(p => p.Id).ToArray();
		Assert.Equal(3, players.Length);
		for (int i = 0; i < players.Length; i++)
		{
			Assert.Equal(deck.Split(',')[i] == "3" ? 1.1f : 1f, players[i].Status.AttackMultiplier, 3);
			Assert.Equal(1.2f, players[i].Status.DefenseMultiplier, 3);
		}
		var heard = new HashSet<string>();
		// The quest's three phases: each next one's opening shows its place on the phase dialog's indicator,
		// each icon its phase's frame (the current one under its blade) or hidden.
		var dialog = GUIManager.GetMenu<Menu_PhaseDialog>(false);
		var shown = new List<int>();
		string[] third = null;
		bool second = false;
		Func<PhaseIconController, string> icon = i => !i.gameObject.activeSelf ? "hidden" : (PhaseIconController.PHASE_TYPE)SceneBuilder.Get<exSpriteAnimation>(i, "phaseIcon").GetComponent<exSprite>().index
			+ (SceneBuilder.Get<exSprite>(i, "clearBlade").renderer.enabled ? " current" : "");
		Play(() =>
		{
			heard.UnionWith(Playing());
			second |= BattleManager.I.CurrentPlayer?.CacheAnimator.GetBool("secondAttack") == true; // a hammer's second swing
			if (dialog.CurrentState == EX2D_GUIController.State.Opened && !shown.Contains(BattleManager.I.CurrentPhaseId)) shown.Add(BattleManager.I.CurrentPhaseId);
			if (dialog.CurrentState == EX2D_GUIController.State.Opened && BattleManager.I.CurrentPhaseId == 2) third = SceneBuilder.Get<List<PhaseIconController>>(dialog, "phaseIcons").Select(icon).ToArray();
			return false;
		});
		Assert.Equal(BATTLE_STATE.BATTLE_END, BattleManager.I.State.CurrentStateNo);
		Assert.Equal(3, BattleManager.I.BattleData.Phases.Count);
		Assert.Equal(new[] { 1, 2 }, shown);
		// 3/3: the first two phases cleared, the third the current one, the fourth icon hidden.
		Assert.Equal(new[] { "CLEAR", "CLEAR", "NOTCLEAR current", "hidden" }, third);
		Assert.Contains("Player_AttackNuckle", heard);
		Assert.Contains("Slime_Damage", heard);
		// The hammer's swings hit, a combo link's second swing among them, each ending its turn.
		Assert.Equal(next == "2", heard.Contains("Player_AttackHummer") && second);
		UiTests.Until(() => !Playing().Contains("Player_AttackNuckle") && !Playing().Contains("Slime_Damage"), 5);
		Assert.DoesNotContain("Player_AttackNuckle", Playing());
		Assert.DoesNotContain("Slime_Damage", Playing());
		var result = Result();
		Assert.Equal("100", SceneBuilder.Get<TextMesh>(result, "moneyNumText").text);
		ResultToHome(result);
	}

	[Theory]
	[InlineData("Player1", "1,2,3", "-")]
	[InlineData("Player2", "2,1,3", "-")]
	[InlineData("Player3", "3,1,2", "-")]
	[InlineData("Player1", "1,2,3", "2")] // the hammer
	public void AQuestPickedInTheQuestMenuIsWonByTheLeader(string leader, string deck, string next)
	{
		Assert.DoesNotContain(Isolated.Run(typeof(BattleTests), nameof(QuestStart), 300, null, leader, deck, next), line => line.Contains("AudioClip path is null"));
	}

	/// With fewer action points than the quest takes (three battles spent them on the server), the
	/// start sends no battle request: the lack of stamina dialog offers the user's stamina item, whose
	/// use (confirmed) refills the action and spends one; the refill's OK then starts the battle.
	static void TooFewActionPoints()
	{
		Menu_Quest quest = ToPartyConfirmation();
		for (int i = 0; i < 3; i++)
		{
			UserBattleModel spent = null;
			Singleton<HTTPRequest2>.I.RequestAPI<UserBattleModel>("/quest/battle", HTTP.MakePostParams2("token", "spent" + i, "questId", "1", "partnerId", "0"), m => spent = m);
			UiTests.Until(() => spent != null);
		}
		var requests = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (text.Contains("[HTTPRequest2] RequestAPI")) requests.Add(text); });
		UiTests.Tap(quest, "ButtonQuestStart");
		Menu_LackStaminaDialog lack = GUIManager.GetMenu<Menu_LackStaminaDialog>();
		UiTests.Until(() => lack.CurrentState == EX2D_GUIController.State.Opened, 10);
		Assert.Contains(requests, r => r.Contains("api : /user/my"));
		Assert.DoesNotContain(requests, r => r.Contains("api : /quest/battle"));
		ListItemLackStamina potion = UiTests.Shown<ListItemLackStamina>(lack).Single(i => UiTests.Field<TextMesh>(i, "name").text == "Stamina potion x2");
		UiTests.Tap(UiTests.Field<EX2D_Button>(potion, "button"));
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		UiTests.Tap(dialog.ButtonYes);
		UiTests.Until(() => Singleton<LocalCacheManager>.I.Consumables.GetClone().consumables.Single().count == 1, 10);
		Assert.Equal(1, Singleton<LocalCacheManager>.I.Consumables.GetClone().consumables.Single().count);
		Assert.Equal(20, UiTests.OnServer<UserMyModel>("/user/my").my.action);
		UiTests.Tap(dialog.ButtonOK);
		UiTests.Until(() => requests.Any(r => r.Contains("api : /quest/battle")), 10);
		Assert.Contains(requests, r => r.Contains("api : /quest/battle"));
	}

	/// With the box full (the server's box no larger than the pieces held) the quest's start opens the box full dialog and sends no
	/// battle request: its cancel closes it, starting nothing; its extend (confirmed) spends a gem and the server raises the box by 5;
	/// its disintegration leads to the disintegration screen.
	static void BoxFull()
	{
		Menu_Quest quest = ToPartyConfirmation();
		UiTests.Server.Users[0].BoxCount = 1;
		var requests = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (text.Contains("[HTTPRequest2] RequestAPI")) requests.Add(text); });
		var box = GUIManager.GetMenu<Menu_BoxFullDialog>();
		Action start = () =>
		{
			UiTests.Tap(quest, "ButtonQuestStart");
			UiTests.Until(() => box.CurrentState == EX2D_GUIController.State.Opened, 10);
			Assert.Equal(EX2D_GUIController.State.Opened, box.CurrentState);
		};
		start();
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(box, "buttonCancel"));
		UiTests.Until(() => box.CurrentState == EX2D_GUIController.State.Closed, 10);
		Assert.Equal(Menu_Quest.Page.CONFIRM, quest.CurrentPage);

		start();
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(SceneBuilder.Get<EX2D_Button>(box, "buttonBoxExtend").GetComponent<BoxExtend>(), "extendButton"));
		UiTests.Until(() => SceneBuilder.Get<GameObject>(dialog, "BoxExtendBlock").activeInHierarchy, 5);
		UiTests.Tap(dialog.ButtonYes);
		UiTests.Until(() => Singleton<LocalCacheManager>.I.MyExt.GetClone().myExt.gold == 49, 5);
		Assert.Equal(49, Singleton<LocalCacheManager>.I.MyExt.GetClone().myExt.gold);
		Assert.Equal(6, UiTests.OnServer<UserMyModel>("/user/my").my.boxCount);
		UiTests.Tap(dialog.ButtonOK);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(box, "buttonCancel"));
		UiTests.Until(() => box.CurrentState == EX2D_GUIController.State.Closed, 10);

		start();
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(box, "buttonDisintegration"));
		var disintegration = GUIManager.GetMenu<Menu_DisintMulti>(false);
		UiTests.Until(() => disintegration.CurrentState == EX2D_GUIController.State.Opened, 20);
		Assert.Equal(EX2D_GUIController.State.Opened, disintegration.CurrentState);
		Assert.DoesNotContain(requests, r => r.Contains("api : /quest/battle"));
	}

	[Fact]
	public void AQuestStartWithTheBoxFullOpensTheBoxFullDialog() { Isolated.Run(typeof(BattleTests), nameof(BoxFull), 200); }

	/// The monster's info: in a battle from the quest menu, at the player's turn, a touch held on the
	/// monster opens its info (its name) after 0.64 s; the touch's end closes it.
	static void LongTouchShowsInfo()
	{
		Menu_Quest quest = ToPartyConfirmation();
		PlayerPrefs.SetString(TutorialManager.QuestHelpImg_Skill, string.Empty);
		UiTests.Tap(quest, "ButtonQuestStart");
		UiTests.Until(() => { PassTalk(); return BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN; }, 60);
		var monster = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First();
		var libra = GUIManager.GetMenu<Menu_Libra>(false);
		Vector3 at = BattleManager.I.BattleCamera.camera.WorldToScreenPoint(monster.CacheTrans.position);
		Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Began } };
		Engine.Step();
		Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Stationary } };
		for (float start = Time.time; Time.time - start < 0.5f; ) Engine.Step();
		Assert.Equal(EX2D_GUIController.State.Closed, libra.CurrentState);
		UiTests.Until(() => libra.CurrentState == EX2D_GUIController.State.Opened, 5);
		Assert.Equal(monster.DisplayName, SceneBuilder.Get<TextMesh>(libra, "nameText").text);
		Engine.Step(); // the finger still held as the info shows
		Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Ended } };
		Engine.Step();
		Input.touches = new Touch[0];
		UiTests.Until(() => libra.CurrentState == EX2D_GUIController.State.Closed, 5);
		Assert.Equal(EX2D_GUIController.State.Closed, libra.CurrentState);
	}

	[Fact]
	public void ALongTouchOnAMonsterShowsItsInfo() { Isolated.Run(typeof(BattleTests), nameof(LongTouchShowsInfo), 200); }

	/// The result's sub quest and level up, of quests cleared from the quest menu by a player past the lessons: the slime's quest lists
	/// its sub quest, not achieved (its icon shows its Deactive object); its first clear's result shows it just achieved (its dialog's
	/// OK, once shown, closes it), and the first clear's gift leads back to the town, whose quest list shows it achieved (its icon its
	/// Active object). The second clear's result shows it no more;
	/// its experience reaches the level's requirement: the result's level up and its detail dialog, closed by its button; Home shows
	/// the new level.
	static void SubQuestThenLevelUp()
	{
		Menu_Home home = UiTests.AtHome();
		TutorialFlagModel flag = null;
		Singleton<HTTPRequest2>.I.RequestAPI<TutorialFlagModel>("/user/updatetutorialflag", HTTP.MakePostParams2("flag", ((1 << 12) - 1).ToString()), m => flag = m);
		UiTests.Until(() => flag != null);
		Menu_Quest quest = ToPartyConfirmation(home, "Slime");
		Func<string> subQuest = () =>
		{
			var list = SceneBuilder.Get<SubQuestInfoList>(UiTests.Shown<ListItemQuest>(quest).Single(q => UiTests.Plain(q.TextQuestName.text) == "Slime"), "m_SubQuestInfo");
			var info = SceneBuilder.Get<List<ListItemSubQuestInfo>>(list, "m_ItemList").Single();
			Transform icon = SceneBuilder.Get<ToggleActiveObject>(info, "m_Icon").transform;
			return UiTests.Plain(SceneBuilder.Get<TextMeshHelper>(info, "m_Description").text) + " " + string.Join(",", icon.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		};
		Assert.Equal("Clearthequest Deactive", subQuest());
		bool subShown = false, levelUpShown = false;
		for (int clear = 1; clear <= 2; clear++)
		{
			UiTests.Tap(quest, "ButtonQuestStart");
			if (clear == 1) InfoShowsSubQuest();
			Play(() => false);
			var result = GUIManager.GetMenu<Menu_ResultInGame>(false);
			var subResult = GUIManager.GetMenu<Menu_ResultSubQuest>(false);
			var levelUp = GUIManager.GetMenu<Menu_LevelUpDetailDialog>(false);
			UiTests.Until(() =>
			{
				var ok = SceneBuilder.Get<EX2D_Button>(subResult, "m_ButtonOk");
				if (!subShown && subResult.CurrentState == EX2D_GUIController.State.Opened && ok.gameObject.activeInHierarchy) { subShown = true; UiTests.Tap(ok); }
				if (!levelUpShown && levelUp.CurrentState == EX2D_GUIController.State.Opened) { levelUpShown = true; UiTests.Tap(SceneBuilder.Get<EX2D_Button>(levelUp, "forwardButton")); }
				return SceneBuilder.Get<bool>(result, "isFinishResultAnim");
			}, 60);
			Assert.Equal((clear == 1, clear == 2), (subShown, levelUpShown));
			subShown = levelUpShown = false;
			// The result's OK returns to the quest menu's town (the first clear's gift before it).
			UiTests.Tap(SceneBuilder.Get<GameObject>(result, "button").GetComponent<EX2D_Button>());
			if (clear == 1) UiTests.Until(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_GiftItem>(false)?.CurrentState == EX2D_GUIController.State.Opened, 60);
			if (clear == 1) UiTests.Tap(GUIManager.GetMenu<Menu_GiftItem>(), "ButtonOK");
			UiTests.Until(() => Application.loadedLevelName == "UIScene" && (quest = GUIManager.GetMenu<Menu_Quest>(false)).CurrentState == EX2D_GUIController.State.Opened
				&& quest.CurrentPage == Menu_Quest.Page.BALLOON_SELECT && quest.ControllerEnabled, 60);
			if (clear == 2) break;
			for (int i = 0; i < 10; i++) Engine.Step();
			UiTests.Tap(UiTests.Shown<ListItemQuestBalloon>(quest).Single().GetComponent<EX2D_Button>());
			UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.QUESTSELECT, 10);
			Assert.Equal("Clearthequest Active", subQuest());
			UiTests.Tap(UiTests.Shown<ListItemQuest>(quest).Single(q => UiTests.Plain(q.TextQuestName.text) == "Slime").GetComponent<EX2D_Button>());
			UiTests.Until(() => quest.CurrentPage == Menu_Quest.Page.CONFIRM, 10);
			for (int i = 0; i < 10; i++) Engine.Step();
		}
		UiTests.Tap(GUIManager.GetMenu<Menu_Footer>(), "ButtonHome");
		UiTests.Until(() => GUIManager.GetMenu<Menu_Home>(false).CurrentState == EX2D_GUIController.State.Opened, 20);
		FaceStatus status = SceneBuilder.Get<FaceStatus>(GUIManager.GetMenu<Menu_Face>(), "m_Status_Portlait");
		Assert.Equal("2", SceneBuilder.Get<TextMesh>(SceneBuilder.Get<PrefabLocator>(status, "_levelIconTextLocator").GetInstance<EquipmentStatusIconText>(), "textValue").text);
	}

	/// In the quest's battle the face's info button opens the info dialog in its sub quest layout, listing the sub quest; a drag on the
	/// field under it fires nothing; its close resumes the battle, whose next drag fires.
	static void InfoShowsSubQuest()
	{
		UiTests.Until(() => Application.loadedLevelName == "Battle" && BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		CharacterBase player = BattleManager.I.CurrentPlayer, slime = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First();
		UiTests.Until(() => player.State.Current == Logic_Character_State.STATE.ATTACK_HOLD, 10);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(GUIManager.GetMenu<Menu_FaceInGame>(false), "retireButton"));
		var info = GUIManager.GetMenu<Menu_InfoDialog>(false);
		UiTests.Until(() => info.CurrentState == EX2D_GUIController.State.Opened, 10);
		Assert.Equal(new[] { "SubQuest" }, SceneBuilder.Get<ToggleActiveObject>(info, "m_ToggleBg").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		Assert.True(SceneBuilder.Get<ToggleTransformTweener>(info, "m_TweenerSubquest").gameObject.activeSelf);
		var rows = SceneBuilder.Get<List<ResultSubQuest>>(SceneBuilder.Get<SubQuestInfoListResult>(info, "m_SubInfo"), "m_ItemList");
		Assert.Equal("Clearthequest", UiTests.Plain(SceneBuilder.Get<TextMesh>(rows.Single(), "m_Description").text));
		Shoot(player, slime);
		for (int i = 0; i < 30; i++) Engine.Step();
		Assert.Equal(Logic_Character_State.STATE.ATTACK_HOLD, player.State.Current);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(info, "m_ButtonClose"));
		UiTests.Until(() => info.CurrentState == EX2D_GUIController.State.Closed, 10);
		Shoot(player, slime);
		UiTests.Until(() => player.State.Current != Logic_Character_State.STATE.ATTACK_HOLD, 5);
		Assert.NotEqual(Logic_Character_State.STATE.ATTACK_HOLD, player.State.Current);
	}

	[Fact]
	public void AQuestsSubQuestShowsOnceAndASecondClearRaisesTheLevel() { Isolated.Run(typeof(BattleTests), nameof(SubQuestThenLevelUp), 400); }

	/// A lance's run ending inside another body is carried out of it and ends its turn. The leader wears the lance the gacha gives
	/// next (the draws so far set to the ones before it), as the equipment menu puts it on; in the quest picked in the quest menu, at
	/// its first turn, it is set 11 before the slime and shot at it at a pull of 0.8 (a run of 11.1, a low lance's 34.8 at 0.32 of the
	/// full pull): its run ends inside the slime and is carried on out of it. The run's turn ends and the battle comes to its next turn.
	static void LanceRunEndsItsTurn()
	{
		CharacterBase leader = LanceLeadersFirstTurn();
		CharacterBase slime = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First();
		leader.CacheTrans.position = slime.CacheTrans.position + Vector3.back * 11;
		Shoot(leader, slime.CacheTrans.position, 4, 0.8f);
		bool charged = false;
		UiTests.Until(() => (charged |= leader.State.Current == Logic_Character_State.STATE.PLAYER_ATTACK_LANCE) && BattleManager.I.State.CurrentStateNo != BATTLE_STATE.TURN_MAIN, 30);
		Assert.True(charged);
		Assert.NotEqual(BATTLE_STATE.TURN_MAIN, BattleManager.I.State.CurrentStateNo);
		Assert.False(leader.GetSphere().Intersects(slime.GetSphere()));
		UiTests.Until(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 30);
		Assert.Equal(BATTLE_STATE.TURN_MAIN, BattleManager.I.State.CurrentStateNo);
	}

	[Fact]
	public void ALanceRunEndingInsideTheSlimeIsCarriedOutAndEndsItsTurn() { Isolated.Run(typeof(BattleTests), nameof(LanceRunEndsItsTurn), 200); }

	/// A lance shot at its ally standing by the stage's wall (at z 8) ends its turn: the leader, wearing the lance as above, at its
	/// first turn stands beside its ally and is shot toward it at a pull of 1.9; the run meets the ally it cannot pass and turns off
	/// it. The run's turn ends and the battle comes to its next turn.
	static void LanceShotAtAnAllyByTheWallEndsItsTurn()
	{
		CharacterBase leader = LanceLeadersFirstTurn();
		CharacterBase ally = BattleManager.I.StageObjectManager.NonReservePlayers.First(p => p != leader);
		leader.CacheTrans.position = new Vector3(-3.73f, 0, 7.45f);
		ally.CacheTrans.position = new Vector3(-4.19f, 0, 7.89f);
		Shoot(leader, ally.CacheTrans.position, 4, 1.9f);
		bool charged = false;
		UiTests.Until(() => (charged |= leader.State.Current == Logic_Character_State.STATE.PLAYER_ATTACK_LANCE) && BattleManager.I.State.CurrentStateNo != BATTLE_STATE.TURN_MAIN, 30);
		Assert.True(charged);
		Assert.NotEqual(BATTLE_STATE.TURN_MAIN, BattleManager.I.State.CurrentStateNo);
		UiTests.Until(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 30);
		Assert.Equal(BATTLE_STATE.TURN_MAIN, BattleManager.I.State.CurrentStateNo);
	}

	[Fact]
	public void ALanceShotAtAnAllyByTheWallEndsItsTurn() { Isolated.Run(typeof(BattleTests), nameof(LanceShotAtAnAllyByTheWallEndsItsTurn), 200); }

	/// The leader wearing the lance the gacha gives next (the draws so far set to the ones before it), as the equipment menu puts it
	/// on, in the quest picked in the quest menu, at its first turn.
	static CharacterBase LanceLeadersFirstTurn()
	{
		Menu_Home home = UiTests.AtHome();
		UiTests.Server.Users[0].SlingDrawn = 119;
		GachaGetModel drawn = null;
		Singleton<HTTPRequest2>.I.RequestAPI<GachaGetModel>("/gacha/get", HTTP.MakePostParams2("sId", "1"), m => drawn = m);
		UiTests.Until(() => drawn != null);
		CharaModels worn = null;
		Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/changeequipment", HTTP.MakePostParams2("charaId", "1", "equipmentId", drawn.equipments[0].id.ToString(), "position", "1"), m => worn = m);
		UiTests.Until(() => worn != null);
		UiTests.Tap(ToPartyConfirmation(home), "ButtonQuestStart");
		UiTests.Until(() => { PassTalk(); return BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN && BattleManager.I.CurrentPlayer?.State.Current == Logic_Character_State.STATE.ATTACK_HOLD; }, 60);
		return BattleManager.I.CurrentPlayer;
	}

	[Fact]
	public void AQuestStartWithTooFewActionPointsOffersTheStaminaItem() { Isolated.Run(typeof(BattleTests), nameof(TooFewActionPoints), 200); }
}

/// The defeat's ways on, each a battle of its own (run beside the other battle tests).
public class BattleDefeatTests
{
	[Fact]
	public void ADefeatsContinueForAGemResumesTheBattle()
	{
		Isolated.Run(typeof(BattleTests), nameof(BattleTests.DefeatThenContinue), 300);
	}

	[Fact]
	public void ADefeatsContinueWithNoGemLeftIsRefused()
	{
		Isolated.Run(typeof(BattleTests), nameof(BattleTests.DefeatThenContinueRefused), 300);
	}

	[Fact]
	public void ADefeatsGiveUpEndsTheBattle()
	{
		Isolated.Run(typeof(BattleTests), nameof(BattleTests.DefeatThenGiveUp), 300);
	}
}
