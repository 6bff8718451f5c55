using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemiesTests
{
	/// Kinds that cannot act in the engine stand-in, and why.
	static readonly Dictionary<string, string> CannotAct = new Dictionary<string, string>
	{
		{ "BEE", "the code gives it no AI; its turn resumes into its skill attack state, which builds its normal-attack and call-worker sub-states but enters neither (nothing sets its attack target either)" },
	};

	/// The states a monster passes into with no action of its own.
	static readonly Logic_Character_State.STATE[] Passive = { Logic_Character_State.STATE.NONE, Logic_Character_State.STATE.WAIT, Logic_Character_State.STATE.DAMAGE,
		Logic_Character_State.STATE.SLEEP_WAIT, Logic_Character_State.STATE.DIE };

	/// Each monster class that the game's prefab table (CharacterParameter.GetPrefabPath) names for
	/// some kind, with the kind named after it, else the first kind naming it (the friendly NPC is no
	/// enemy); those that can act in the stand-in.
	public static IEnumerable<object[]> Kinds()
	{
		Host.Register(); // the host names the class of a prefab named apart from it
		return Enum.GetValues(typeof(CHARA_TYPE)).Cast<CHARA_TYPE>().Where(t => MonsterClass(t) != null).GroupBy(MonsterClass)
			.Select(g => g.OrderBy(t => t.ToString().Replace("_", "") != g.Key.Name.ToUpperInvariant()).First().ToString()).Where(k => !CannotAct.ContainsKey(k)).Concat(Variants).Select(k => new object[] { k });
	}

	/// Kinds of a monster class with actions or sounds of their own beside the class's kind's.
	static readonly string[] Variants = { "BULL_FIRE", "DARK_MINOTAUR", "MINI_DRAGON_DARK", "WOLF_FIRE" };

	static Type MonsterClass(CHARA_TYPE kind)
	{
		string path = CharacterParameter.GetPrefabPath(kind);
		Type type = Placeholder.ClassOf(path.Substring(path.LastIndexOf('/') + 1));
		return type != null && typeof(CharacterBase).IsAssignableFrom(type) && type != typeof(Player) && type != typeof(FriendlyHumanNPC) ? type : null;
	}

	/// What a kind's battle shows beside its action: the states it passes (in order) and its own sound
	/// that plays and ends (where named, starting in the state named after it).
	static readonly Dictionary<string, object[]> Shows = new Dictionary<string, object[]>
	{
		// It lands (the turn setup waits for its landing's flap) with a roar, roars and spits its fireballs on a turn, and dies.
		{ "DRAGON", new object[] { new[] { Logic_Character_State.STATE.DRAGON_FIRST_LANDING, Logic_Character_State.STATE.DRAGON_FLYING_FIRE_BALL, Logic_Character_State.STATE.DIE }, "Roar",
			Logic_Character_State.STATE.DRAGON_FIRST_LANDING } },
		// Its rush stops at the wall (no "wallHit not found" in the log).
		{ "BULL", new object[] { new[] { Logic_Character_State.STATE.SKILL_ATTACK, Logic_Character_State.STATE.DIE }, "Bull_Attack" } },
		// Its rush stops at the wall; it plays its own attack sound, from its bundle.
		{ "BULL_FIRE", new object[] { new[] { Logic_Character_State.STATE.SKILL_ATTACK, Logic_Character_State.STATE.DIE }, "Bull_Attack" } },
		// Its charge stops at the wall; hurt, it waits out its damage, and its dark attack, after a hurt, ends its turn.
		{ "DARK_MINOTAUR", new object[] { new[] { Logic_Character_State.STATE.MINOTAUR_CHARGE_ATTACK, Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.MINOTAUR_DARK_ATTACK,
			Logic_Character_State.STATE.DIE }, "Minotaur_Hit" } },
		// Hurt by a glove's two hits, it waits out its damage once, and dies.
		{ "MINI_DRAGON_DARK", new object[] { new[] { Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.WAIT,
			Logic_Character_State.STATE.DIE }, "MiniDragon_Damage" } },
		// Hurt by a glove's two hits, it waits out its damage once; it breathes fire, and dies.
		{ "MINI_DRAGON", new object[] { new[] { Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.WAIT,
			Logic_Character_State.STATE.MINI_DRAGON_BREATH_ATTACK, Logic_Character_State.STATE.DIE }, "MiniDragon_Breath" } },
		// Its charge stops at the wall; it guards.
		{ "MINOTAUR", new object[] { new[] { Logic_Character_State.STATE.MINOTAUR_CHARGE_ATTACK, Logic_Character_State.STATE.MINOTAUR_GUARD, Logic_Character_State.STATE.DIE }, "Minotaur_Hit" } },
		{ "GOLEM", new object[] { new[] { Logic_Character_State.STATE.GOLEM_SMASH_START, Logic_Character_State.STATE.GOLEM_SMASH_ATTACK, Logic_Character_State.STATE.DIE }, "Golem_StoneAttack" } },
		{ "MOLE", new object[] { new[] { Logic_Character_State.STATE.MOLE_DIVE, Logic_Character_State.STATE.DIE }, "Mole_Dive" } },
		// It blows bubbles, sleeps in one, and shows its tongue's reach.
		{ "FROG", new object[] { new[] { Logic_Character_State.STATE.FROG_BUBBLE_ATTACK, Logic_Character_State.STATE.FROG_SLEEP, Logic_Character_State.STATE.FROG_TONGUE_ATTACK_WARNING,
			Logic_Character_State.STATE.DIE }, "Frog_Damage" } },
		// Its sonic attack sounds, and it dies.
		{ "DRAIN_BAT", new object[] { new[] { Logic_Character_State.STATE.BAT_SONIC_ATTACK, Logic_Character_State.STATE.DIE }, "Bat_Sonic_Attack" } },
		// It summons mini dragons, whose own sounds play from their bundle, and dies.
		{ "HOLY_DRAGON", new object[] { new[] { Logic_Character_State.STATE.DRAGON_SUMMON, Logic_Character_State.STATE.DIE }, "MiniDragon_Idle" } },
		// It counts down, beside the slime.
		{ "BOMB", new object[] { new[] { Logic_Character_State.STATE.BOMB_COUNT, Logic_Character_State.STATE.BOMB_COUNT }, "Bomb_Charge" } },
		{ "QUEEN", new object[] { new[] { Logic_Character_State.STATE.QUEEN_SPREAD_POISON, Logic_Character_State.STATE.DIE }, "Queen_SpreadPoison" } },
	};

	/// Kinds whose AI picks by its draws the actions Shows looks for.
	static readonly string[] Drawn = { "DARK_MINOTAUR", "MINI_DRAGON", "FROG", "DRAIN_BAT" };

	/// What a kind's own parts show in its battle beside its states' own (a sound, or an effect by its
	/// prefab's name): its effect controller's (the dragon's roar as it first lands), a function its
	/// model's clip events call (the minotaur's charge sound, the bull's idle effect), its variant's own
	/// effect logic's (the fire wolf's bite).
	static readonly Dictionary<string, string> Plays = new Dictionary<string, string>
	{
		{ "DRAGON", "Dragon_idle_Breath" }, { "MINOTAUR", "Minotaur_Attack" }, { "BULL", "Bull_Idle1" }, { "WOLF_FIRE", "WOLF_FIRE_BITE" },
	};

	/// The effects shown while it watches, by their prefabs' names.
	internal class EffectWatch : MonoBehaviour
	{
		public readonly HashSet<string> Shown = new HashSet<string>();

		// A one-shot effect of no duration goes in the frame's coroutines: this looks before them (its own
		// started first) and after.
		void Start() { StartCoroutine(Watch()); }

		System.Collections.IEnumerator Watch()
		{
			for (;;)
			{
				Look();
				yield return null;
			}
		}

		void LateUpdate() { Look(); }

		void Look()
		{
			foreach (EffectBase effect in FindObjectsOfType<EffectBase>()) Shown.Add(effect.Path.Substring(effect.Path.LastIndexOf('/') + 1));
		}
	}

	/// Takes the clip events that reach a model, as the parts it carries do: the dryard's guard clip's.
	internal class ClipEventWatch : MonoBehaviour
	{
		public int WindGuardsStopped;

		void StopWindGuard() { WindGuardsStopped++; }
	}

	/// Kinds beside those Shows names whose hurts pass into their damage waits: a closed mimic's, a downed or
	/// lightning-struck dark light demon's, a human's.
	static readonly string[] DamageWaits = { "MIMIC", "DARK_LIGHT_DEMON", "KING_SHADOW" };

	/// The kind's quest (named after it) picked in the quest menu from Home, as a player taps it, and
	/// started; once its battle has set up the monster, the monster.
	static CharacterBase EnterBattle(string name)
	{
		var kind = (CHARA_TYPE)Enum.Parse(typeof(CHARA_TYPE), name);
		UiTests.Tap(BattleTests.ToPartyConfirmation(UiTests.AtHome(), name.Replace("_", " ")), "ButtonQuestStart");
		UiTests.Until(() => BattleManager.I?.StageObjectManager?.Characters.Any(c => c.PlayerType == PLAYER_TYPE.ENEMY && c.CharacterType == kind) == true, 60);
		var enemy = Singleton<BattleManager>.I.StageObjectManager.Characters.Single(c => c.PlayerType == PLAYER_TYPE.ENEMY && c.CharacterType == kind);
		Assert.IsAssignableFrom(MonsterClass(kind), enemy);
		return enemy;
	}

	/// A kind's quest picked in the quest menu (from Home, as a player taps it) and played out the
	/// game's way, each player's turn a shot, until the battle is won; on its turns the monster's AI
	/// plays an action of its own, and it shows what Shows names for it.
	static void QuestBattle(string name)
	{
		var enemy = EnterBattle(name);
		var kind = enemy.CharacterType;
		var battle = Singleton<BattleManager>.I;
		var sounds = new GameObject("sounds").AddComponent<BattleTests.SoundWatch>();
		var effects = new GameObject("effects").AddComponent<EffectWatch>();
		var states = new List<Logic_Character_State.STATE> { enemy.State.Current };
		enemy.State.StateChanged += (sender, e) => states.Add(enemy.State.Current);
		UnityEngine.Random.seed = 1; // the AI's choices, repeatable
		var show = Shows.ContainsKey(name) ? Shows[name] : new object[0];
		var heard = new List<string>(); // the sounds started in the state Shows names for its sound
		int started = 0;
		var order = show.Length > 0 ? (Logic_Character_State.STATE[])show[0] : new Logic_Character_State.STATE[0];
		Func<int> reached = () => { int at = 0; foreach (var s in states) if (at < order.Length && s == order[at]) at++; return at; };
		// Whichever course the shots give the battle, the monster shows what Shows looks for: where its AI's draws pick it, below half
		// its HP, until it has shown all, a player's short shot goes away from it, unless a hurt is looked for next, and the monster has
		// twice its HP for the shots that hurt it all the same; the frog's turns are handed to it instead (as a battle's set-up
		// hands them), since its tongue and its jump leave its players touching it, where any shot hurts it. The mole's killing shot
		// is the first after one of its dives.
		if (Drawn.Contains(name) && kind != CHARA_TYPE.FROG)
		{
			enemy.Parameter.MaxHP = enemy.Parameter.GetMaxHP() * 2;
			enemy.Status.HP = enemy.Status.MaxHP;
		}
		Func<bool> holdOff = () =>
		{
			int at = reached();
			if (kind == CHARA_TYPE.MOLE) return enemy.Status.NormalizedHP <= 0.5f && states.Skip(states.LastIndexOf(Logic_Character_State.STATE.MOLE_DIVE)).Contains(Logic_Character_State.STATE.DAMAGE);
			return Drawn.Contains(name) && at < order.Length && order[at] != Logic_Character_State.STATE.DIE && order[at] != Logic_Character_State.STATE.DAMAGE && enemy.Status.NormalizedHP <= 0.5f;
		};
		BattleTests.Play(() =>
		{
			if (show.Length > 2 && enemy.State.Current == (Logic_Character_State.STATE)show[2]) heard.AddRange(sounds.Started.Skip(started));
			started = sounds.Started.Count;
			CharacterBase current = battle.CurrentCharacter;
			if (battle.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN && current is Player && current.State.Current == Logic_Character_State.STATE.ATTACK_HOLD && holdOff())
			{
				if (kind == CHARA_TYPE.FROG) TakeTurn(enemy);
				else BattleTests.Shoot(current, current.CacheTrans.position * 2 - enemy.CacheTrans.position, 4, 1f);
			}
			return false;
		});
		Console.WriteLine("[test] " + kind + ": states " + string.Join(" ", states) + "; HP " + enemy.Status.HP + "; battle " + battle.State.CurrentStateNo);
		foreach (string sound in sounds.Ended.Distinct()) Console.WriteLine("[test] sound ended: " + sound);
		Console.WriteLine("[test] effects shown: " + string.Join(" ", effects.Shown));
		Assert.True(enemy.LastTurnAIPlayed > 0, "its AI never played");
		Assert.Contains(states, s => !Passive.Contains(s));
		Assert.Equal(BATTLE_STATE.BATTLE_END, battle.State.CurrentStateNo);
		Assert.True(Singleton<SceneManager>.I.m_IsCleared, "the battle was lost");
		if (Plays.ContainsKey(name)) Assert.Contains(Plays[name], sounds.Ended.Concat(effects.Shown));
		if (show.Length == 0) return;
		int at = reached();
		Assert.True(at == order.Length, "it never reached " + (at < order.Length ? order[at].ToString() : ""));
		Assert.Contains((string)show[1], sounds.Ended);
		if (show.Length > 2) Assert.Contains((string)show[1], heard);
		// The mole's killing shot is the first after its dive, its first hit taken underground.
		if (kind == CHARA_TYPE.MOLE) Assert.Matches("^MOLE_DIVE WAIT (DAMAGE )+DIE$", string.Join(" ", states.Skip(states.LastIndexOf(Logic_Character_State.STATE.MOLE_DIVE))));
	}

	/// The monster's turn, handed to it, followed while the turn lasts.
	static void TakeTurn(CharacterBase enemy)
	{
		var battle = Singleton<BattleManager>.I;
		for (int i = 0; i < 600 && battle.State.CurrentStateNo == BATTLE_STATE.TURN_END; i++) Engine.Step(); // the last turn's end hands on to the next setup first
		battle.ActivePlayerId = enemy.Id;
		battle.TakeNextTurn();
		battle.State.Change(BATTLE_STATE.TURN_MAIN);
		for (int i = 0; i < 1500 && battle.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN; i++) Engine.Step();
	}

	/// A kind's quest entered from the quest menu; once the first player's turn has opened, the
	/// party stood at the distances before the monster, and the monster's turns handed to it: each
	/// ends, and it enters the state (the first it enters, if so named), its sound and effect, unless "-", played.
	/// The ballista's strong shot hurts one player, a farthest one; its volley leaves a barrel standing
	/// or hurts players. The dryard's guard clip stops its wind guard.
	static void HandedTurns(string name, string distances, string state, string first, string turns, string sound, string effect)
	{
		var enemy = EnterBattle(name);
		var battle = Singleton<BattleManager>.I;
		UiTests.Until(() => battle.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60); // the phase's opening played out
		var players = battle.StageObjectManager.NonReservePlayers.ToArray();
		float[] at = distances.Split(',').Select(float.Parse).ToArray();
		for (int i = 0; i < players.Length; i++) players[i].CacheTrans.position = enemy.CacheTrans.position + Vector3.back * at[i % at.Length];
		int[] before = players.Select(p => p.Status.HP).ToArray();
		int gimmicks = battle.StageObjectManager.StageGimmicks.Count();
		Func<Player, float> distance = p => (p.CacheTrans.position - enemy.CacheTrans.position).magnitude;
		var states = new List<Logic_Character_State.STATE>();
		enemy.State.StateChanged += (sender, e) => states.Add(enemy.State.Current);
		var sounds = new GameObject("sounds").AddComponent<BattleTests.SoundWatch>();
		var effects = new GameObject("effects").AddComponent<EffectWatch>();
		var clipEvents = enemy.Model.gameObject.AddComponent<ClipEventWatch>();
		UnityEngine.Random.seed = 2; // the AI's choices, repeatable
		for (int turn = 0; turn < int.Parse(turns); turn++)
		{
			TakeTurn(enemy);
			Console.WriteLine("[test] turn " + turn + ": states " + string.Join(" ", states) + "; HP " + string.Join(" ", players.Select(p => p.Status.HP)) + " at " + string.Join(" ", players.Select(distance))
				+ "; battle " + battle.State.CurrentStateNo);
			Assert.NotEqual(BATTLE_STATE.TURN_MAIN, battle.State.CurrentStateNo);
		}
		var expected = (Logic_Character_State.STATE)Enum.Parse(typeof(Logic_Character_State.STATE), state);
		if (bool.Parse(first)) Assert.Equal(expected, states.First());
		Assert.Contains(expected, states);
		if (sound != "-") Assert.Contains(sound, sounds.Ended);
		if (effect != "-") Assert.Contains(effect, effects.Shown);
		var hurt = players.Where((p, i) => p.Status.HP < before[i]).ToArray();
		if (name == "BALLISTA" && expected == Logic_Character_State.STATE.ATTACK)
		{
			Assert.Single(hurt);
			Assert.Equal(players.Max(distance), distance(hurt[0]), 3);
		}
		if (name == "DRYARD") Assert.True(clipEvents.WindGuardsStopped > 0, "its guard clip never stopped its wind guard");
		if (name == "BALLISTA" && expected == Logic_Character_State.STATE.SKILL_ATTACK) Assert.True(battle.StageObjectManager.StageGimmicks.Count() > gimmicks || hurt.Any(), "its volley left no barrel and hurt no one");
	}

	/// The golem under a player's crushing hits (a hammer's): at each level of its breakdown it sheds
	/// parts, flying off as bodies (the head and left arm, then the hip and right arm), its meshes of
	/// them hidden; then it dies.
	static void GolemBreakdown()
	{
		var golem = (Golem)EnterBattle("GOLEM");
		UiTests.Until(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60); // the phase's opening played out
		var player = Singleton<BattleManager>.I.StageObjectManager.NonReservePlayers.First();
		var states = new List<Logic_Character_State.STATE>();
		golem.State.StateChanged += (sender, e) => states.Add(golem.State.Current);
		Func<int> shed = () => UnityEngine.Object.FindObjectsOfType<Rigidbody>().Select(r => r.name).Where(n => n.StartsWith("HeadPart") || n.StartsWith("HipPart") || n.Contains("ArmPart")).Distinct().Count();
		var seen = new List<string>();
		for (int hit = 0; hit < 5; hit++)
		{
			golem.Operator.ExecuteOperations(player.CreateDamageOperation(golem, new AttackInfo { Attack = hit < 4 ? 60 : 100000, Attributes = AttackAttributes.Crush }));
			for (int i = 0; i < 120; i++) Engine.Step();
			seen.Add(golem.DestructionLevel + " " + shed() + " " + new[] { golem.HeadMesh, golem.LeftShoulderMesh, golem.HipMesh, golem.RightShoulderMesh }.Count(m => !m.gameObject.activeSelf));
		}
		Console.WriteLine("[test] golem: " + string.Join(", ", seen) + "; states " + string.Join(" ", states));
		Assert.Equal(new[] { "ZERO 0 0", "ONE 2 2", "ONE 2 2", "TWO 4 4" }, seen.Take(4));
		Assert.Contains(Logic_Character_State.STATE.DIE, states);
		Assert.Equal(Logic_Character_State.STATE.DIE, golem.State.Current);
	}

	/// Enemies: each monster class the stage data can name, met from the quest menu in its kind's
	/// quest, created by the battle's enemy setup from its parameter class, plays its AI on its turn,
	/// the party within its reach, and plays an action of its own; its battle is won by shots. Every
	/// charge stops at the wall, and every sound asked for is named and found (the bull's and the
	/// minotaur's charges ask their own bundles first for the battle's collide sound, which the bull
	/// then plays from the battle's); each hurt of a kind Shows or DamageWaits names passes from its
	/// damage motion into its damage wait, and no model lacks its sling skill collider (the queen's); each
	/// plays with its model's animator and logs no exception (a plant's death sets its "Dead" of another type).
	[Theory]
	[MemberData(nameof(Kinds))]
	public void EachMonsterKindsQuestIsWonByShots(string kind)
	{
		string[] log = Isolated.Run(typeof(EnemiesTests), nameof(QuestBattle), 300, null, kind);
		Assert.DoesNotContain(log, line => line.Contains("wallHit not found"));
		if (Shows.ContainsKey(kind) || DamageWaits.Contains(kind)) Assert.DoesNotContain(log, line => line.Contains("Waiting for DAMAGE_WAIT is timeout"));
		Assert.DoesNotContain(log, line => line.Contains("Not Found SlingSkill Collider"));
		Assert.DoesNotContain(log, line => line.Contains("Invalid animator") || line.StartsWith("[Exception]"));
		Assert.DoesNotContain(log, line => line.Contains("AudioClip path is null") || line.Contains("not contain") && !line.EndsWith(": Common_Collide"));
	}

	/// Enemies: a monster's action, its turns handed to it, the party at its distances: the ballista
	/// beyond its strong shot's reach shoots its strong shot, between its bump's and its strong shot's
	/// its volley; the bomb counts down to its explosion, the frog jumps, the queen summons, the bat's
	/// special attack sounds and shows, the blue wolf far from the party howls, scattering souls, the dryard
	/// guards, its guard clip stopping its wind guard; each turn ends
	/// and logs no exception.
	[Theory]
	[InlineData("BALLISTA", "14", "ATTACK", true, 1)]
	[InlineData("BALLISTA", "8", "SKILL_ATTACK", true, 1)]
	[InlineData("BOMB", "2", "DIE", false, 3)]
	[InlineData("FROG", "2", "FROG_JUMP_ATTACK", false, 2)]
	[InlineData("QUEEN", "7,9", "QUEEN_SUMMON", false, 1)]
	[InlineData("BAT", "2", "BAT_SP_ATTACK", false, 2, "Bat_Sp_Attack", "Bat_Sp_Attack")]
	[InlineData("WOLF_BLUE", "14", "WOLF_HOWL", true, 1)]
	[InlineData("DRYARD", "2", "DRYARD_GUARD", false, 6)]
	public void EachMonsterKindsActionEndsItsTurn(string kind, string distances, string state, bool first, int turns, string sound = "-", string effect = "-")
	{
		string[] log = Isolated.Run(typeof(EnemiesTests), nameof(HandedTurns), 300, null, kind, distances, state, first.ToString(), turns.ToString(), sound, effect);
		Assert.DoesNotContain(log, line => line.StartsWith("[Exception]"));
	}

	/// A felled summon: the holy dragon's quest picked in the quest menu, the party's shots aimed away
	/// from the monsters until the dragon has summoned; its mini dragons share one turn group, whose
	/// first is felled at once. The battle's turns go on: none goes to a fallen monster, and the
	/// group's goes to a living mini dragon, which plays it.
	static void FallenSummon()
	{
		UiTests.Tap(BattleTests.ToPartyConfirmation(UiTests.AtHome(), "Holy dragon"), "ButtonQuestStart");
		UiTests.Until(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		var battle = Singleton<BattleManager>.I;
		UnityEngine.Random.seed = 1; // the dragon's choices, repeatable
		var handed = new List<string>();
		Func<bool> away = () => {
			CharacterBase current = battle.CurrentCharacter;
			if (battle.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN && current != null && current.IsDead && !handed.Contains(current.name)) handed.Add(current.name);
			if (battle.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN && current is Player && current.State.Current == Logic_Character_State.STATE.ATTACK_HOLD)
				BattleTests.Shoot(current, current.CacheTrans.position + Vector3.back);
			return false;
		};
		Func<MiniDragon[]> summons = () => battle.StageObjectManager.Characters.OfType<MiniDragon>().ToArray();
		BattleTests.Play(() => summons().Length > 1 || away());
		var group = summons()[0].SpeedCounter.GetGroup();
		Assert.True(group.Members.Count() > 1, "no summons in one group");
		CharacterBase felled = group.Members.First().Owner;
		var player = battle.StageObjectManager.NonReservePlayers.First();
		felled.Operator.ExecuteOperations(player.CreateDamageOperation(felled, new AttackInfo { Attack = 1000000 }));
		UiTests.Until(() => felled.IsDead, 10);
		int fell = battle.TurnNo;
		Func<bool> played = () => group.Members.Any(m => m.Owner != felled && m.Owner.LastTurnAIPlayed > fell);
		BattleTests.Play(() => played() || away(), 6000);
		Assert.Empty(handed);
		Assert.True(played(), "no living summon played its turn");
	}

	[Fact]
	public void AFallenSummonIsHandedNoTurn()
	{
		Isolated.Run(typeof(EnemiesTests), nameof(FallenSummon), 300);
	}

	/// Enemies: the golem breaks down under hits and sheds its parts, and dies.
	[Fact]
	public void GolemBreaksDownUnderHits()
	{
		Isolated.Run(typeof(EnemiesTests), nameof(GolemBreakdown));
	}

	/// The mimic, in its quest from the quest menu, hurt by a blow that knocks back (a hammer swing's:
	/// speed 5 for 0.8 s) from its player's side: it is pushed away along the blow.
	static void MimicKnockBack()
	{
		var mimic = EnterBattle("MIMIC");
		UiTests.Until(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60); // the phase's opening played out
		var player = Singleton<BattleManager>.I.StageObjectManager.NonReservePlayers.First();
		Vector3 before = mimic.CacheTrans.position, blow = (before - player.CacheTrans.position).normalized;
		mimic.Operator.ExecuteOperations(player.CreateDamageOperation(mimic, new AttackInfo { Attack = 1, Direction = blow, Attributes = AttackAttributes.Crush },
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 5f, 0.8f));
		for (int i = 0; i < 60; i++) Engine.Step();
		Console.WriteLine("[test] mimic: from " + before + " to " + mimic.CacheTrans.position + "; states " + mimic.State.Prev + " " + mimic.State.Current);
		Assert.True(Vector3.Dot(mimic.CacheTrans.position - before, blow) > 0.5f, "the blow never knocked it back");
	}

	[Fact]
	public void AMimicIsKnockedBackByABlow()
	{
		Isolated.Run(typeof(EnemiesTests), nameof(MimicKnockBack));
	}
}
