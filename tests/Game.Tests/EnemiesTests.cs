using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemiesTests
{
	const string KindVariable = "ENEMIES_TEST_KIND";
	/// The party's distances from the monster, player by player in turn ("7 12"); else 2.
	const string DistancesVariable = "ENEMIES_TEST_DISTANCES";


	/// Kinds that cannot act in the engine stand-in, and why.
	static readonly Dictionary<string, string> CannotAct = new Dictionary<string, string>
	{
		{ "BEE", "the code gives it no AI; its turn resumes into its skill attack state, which builds its normal-attack and call-worker sub-states but enters neither (nothing sets its attack target either)" },
	};

	/// A kind's own attack table where its AI reads more than the quest monster's three attacks:
	/// the mole's (attacks, element rate, scratch and quake odds 0 so it dives, defence-up turn
	/// and rate, surfacing the next turn, skill resist, brave-skill rate).
	static readonly Dictionary<string, int[]> Attacks = new Dictionary<string, int[]> { { "MOLE", new[] { 30, 30, 30, 100, 0, 0, 0, 100, 1, 99, 0 } } };

	/// A kind's HP where not 1000: the party of three ends the dragon's quest battle before the stones
	/// of its meteors come to stand between them.
	static readonly Dictionary<string, int> Healths = new Dictionary<string, int> { { "DRAGON", 600 } };

	/// Kinds that are no objective (a phase of them alone ends): their phase keeps the quest's own
	/// monster beside them.
	static readonly string[] Companioned = { "BOMB", "GIANT_BIT" };

	/// Turns followed where a kind's sequence takes more than three: the frog first scatters
	/// bubbles, then rolls for a jump, more bubbles or a tongue warning, its tongue striking the turn
	/// after (the seed's rolls: bubbles twice more, then the warning).
	static readonly Dictionary<string, int> Turns = new Dictionary<string, int> { { "FROG", 5 } };

	/// Each monster class that the game's prefab table (CharacterParameter.GetPrefabPath) names for
	/// some kind, with the first kind naming it (the friendly NPC is no enemy); those that can act in
	/// the stand-in.
	public static IEnumerable<object[]> Kinds()
	{
		Host.Register(); // the host names the class of a prefab named apart from it
		return Enum.GetValues(typeof(CHARA_TYPE)).Cast<CHARA_TYPE>().Where(t => MonsterClass(t) != null)
			.GroupBy(MonsterClass).Select(g => g.First().ToString()).Where(k => !CannotAct.ContainsKey(k)).Select(k => new object[] { k });
	}

	static Type MonsterClass(CHARA_TYPE kind)
	{
		string path = CharacterParameter.GetPrefabPath(kind);
		Type type = Placeholder.ClassOf(path.Substring(path.LastIndexOf('/') + 1));
		return type != null && typeof(CharacterBase).IsAssignableFrom(type) && type != typeof(Player) && type != typeof(FriendlyHumanNPC) ? type : null;
	}

	/// The parameter class the monster reads: its own <Class>Parameter, else the type of the
	/// Parameter it casts to.
	static Type ParameterClass(Type monster)
	{
		for (Type t = monster; t != typeof(CharacterBase); t = t.BaseType)
		{
			Type own = Placeholder.GameType(t.Name + "Parameter");
			if (own != null && typeof(MonsterParameter).IsAssignableFrom(own)) return own;
			var property = t.GetProperty("Parameter", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
			if (property != null && typeof(MonsterParameter).IsAssignableFrom(property.PropertyType)) return property.PropertyType;
		}
		return typeof(MonsterParameter);
	}

	/// A quest battle entered as the quest menu enters it, its phase holding one monster of the
	/// kind (from the stage data: its resource and its parameter class) beside the party; once the
	/// battle's own setup has placed players and monster, the monster's turn.
	static void MonsterTurn()
	{
		var enemy = EnterBattle();
		var battle = Singleton<BattleManager>.I;
		var kind = enemy.CharacterType;
		var players = battle.StageObjectManager.NonReservePlayers.ToArray();
		Func<string> state = () => string.Join(" ", players.Select(p => p.Status.HP + "@" + p.transform.position));
		string before = state();
		UnityEngine.Random.seed = 1; // the AI's choices, repeatable
		for (int turn = 0; turn < (Turns.ContainsKey(kind.ToString()) ? Turns[kind.ToString()] : 3) && state() == before; turn++) // a sequence (a dive, then its strike; a summons, then a roar; a count down to an explosion) may take more turns
			TakeTurn(enemy, () => state() == before);
		Console.WriteLine("[test] " + kind + ": players " + before + " -> " + state());
		Assert.True(enemy.LastTurnAIPlayed == battle.TurnNo, "its AI did not play");
		Assert.True(state() != before, "its turn moved no player and hurt none");
	}

	/// The monster's turn, followed while the condition holds and the turn lasts.
	static void TakeTurn(CharacterBase enemy, Func<bool> condition)
	{
		var battle = Singleton<BattleManager>.I;
		for (int i = 0; i < 600 && battle.State.CurrentStateNo == BATTLE_STATE.TURN_END; i++) Engine.Step(); // the last turn's end hands on to the next setup first
		battle.ActivePlayerId = enemy.Id;
		battle.TakeNextTurn();
		battle.State.Change(BATTLE_STATE.TURN_MAIN);
		for (int i = 0; i < 1500 && condition() && battle.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN; i++) Engine.Step();
	}

	/// The battle entered with the monster of the kind, the party at its distances; the monster.
	static CharacterBase EnterBattle()
	{
		var kind = (CHARA_TYPE)Enum.Parse(typeof(CHARA_TYPE), Environment.GetEnvironmentVariable(KindVariable));
		foreach (string server in new[] { "CoopServerStart", "GameServerStart" }) // the host's servers, as Host.Run starts them
			typeof(Host).Assembly.GetType(server).GetMethod("Run").Invoke(null, null);
		Engine.Reset();
		Host.Register();
		BattleScene.Enter();
		var index = DataTransferManager.I.ParameterIndex;
		var monster = (MonsterParameter)ScriptableObject.CreateInstance(ParameterClass(MonsterClass(kind)));
		monster.CharaType = kind;
		monster.Level = index.MonsterList[0].Level;
		monster.Atb = 25; // the quest monster's speed, so the turn setup gives it turns
		monster.MaxHP = Healths.ContainsKey(kind.ToString()) ? Healths[kind.ToString()] : 1000;
		monster.AttackPowers = Attacks.ContainsKey(kind.ToString()) ? Attacks[kind.ToString()] : index.MonsterList[0].AttackPowers; // else the quest's monster's attack
		monster.AttackRatios = index.MonsterList[0].AttackRatios;
		index.MonsterList.Add(monster);
		List<Character> phase = index.PhaseList[0].MonsterList;
		if (Companioned.Contains(kind.ToString())) phase.Add(new Character { Monster = phase[0].Monster, Position = phase[0].Position + Vector3.right * 6, Rotation = 180 });
		phase[0].Monster = kind;
		float[] distances = (Environment.GetEnvironmentVariable(DistancesVariable) ?? "2").Split(' ').Select(float.Parse).ToArray(); // else the party within its reach
		LocationParameter[] places = index.PhaseList[0].PlayerLocation;
		for (int i = 0; i < places.Length; i++) places[i].Position = index.PhaseList[0].MonsterList[0].Position + Vector3.back * distances[i % distances.Length];
		var resources = (CharacterResourceList)Resources.Load("resource/CharacterResourceList");
		var list = ((CharacterResource[])typeof(StageObjectResourceList<CharacterResource>).GetField("resources", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(resources)).ToList();
		list.AddRange(BattleScene.MonsterResources(kind));
		SceneBuilder.Set(resources, "resources", list.ToArray());

		BattleManager battle = null;
		for (int i = 0; i < 2000 && (battle == null || battle.State == null || battle.State.CurrentStateNo < BATTLE_STATE.PHASE_START); i++) { Engine.Step(); battle = Singleton<BattleManager>.I; }
		for (int i = 0; i < 300; i++) Engine.Step(); // the phase's opening (a landing, say) plays out
		Console.WriteLine("[test] state " + battle.State.CurrentStateNo);
		var enemy = battle.StageObjectManager.Characters.Single(c => c.PlayerType == PLAYER_TYPE.ENEMY && c.CharacterType == kind);
		Assert.IsAssignableFrom(MonsterClass(kind), enemy);
		return enemy;
	}

	/// The ballista, its party beyond its strong shot's reach: its strong shot (its ATTACK state)
	/// hurts one player, a farthest one, and its turn ends.
	static void BallistaStrongShot()
	{
		var enemy = EnterBattle();
		var players = Singleton<BattleManager>.I.StageObjectManager.NonReservePlayers.ToArray();
		int[] before = players.Select(p => p.Status.HP).ToArray();
		Func<Player, float> distance = p => (p.CacheTrans.position - enemy.CacheTrans.position).magnitude;
		var states = new List<Logic_Character_State.STATE>();
		enemy.State.StateChanged += (sender, e) => states.Add(enemy.State.Current);
		TakeTurn(enemy, () => true);
		var hurt = players.Where((p, i) => p.Status.HP < before[i]).ToArray();
		Console.WriteLine("[test] strong shot: states " + string.Join(" ", states) + "; HP " + string.Join(" ", before) + " -> " + string.Join(" ", players.Select(p => p.Status.HP))
			+ " at " + string.Join(" ", players.Select(distance)) + "; battle " + Singleton<BattleManager>.I.State.CurrentStateNo);
		Assert.Equal(Logic_Character_State.STATE.ATTACK, states.First());
		Assert.Single(hurt);
		Assert.Equal(players.Max(distance), distance(hurt[0]), 3);
		Assert.NotEqual(BATTLE_STATE.TURN_MAIN, Singleton<BattleManager>.I.State.CurrentStateNo);
	}

	/// The ballista, its party between its bump's and its strong shot's reach: its machine gun's
	/// volley (its SKILL_ATTACK state; barrels or grenades, as its AI draws) lands, a barrel standing
	/// on the stage or the grenades hurting players, and its turn ends.
	static void BallistaVolley()
	{
		var enemy = EnterBattle();
		var battle = Singleton<BattleManager>.I;
		var players = battle.StageObjectManager.NonReservePlayers.ToArray();
		int hp = players.Sum(p => p.Status.HP), gimmicks = battle.StageObjectManager.StageGimmicks.Count();
		var states = new List<Logic_Character_State.STATE>();
		enemy.State.StateChanged += (sender, e) => states.Add(enemy.State.Current);
		TakeTurn(enemy, () => true);
		int barrels = battle.StageObjectManager.StageGimmicks.Count() - gimmicks;
		Console.WriteLine("[test] volley: states " + string.Join(" ", states) + "; " + barrels + " barrels, players' HP " + hp + " -> " + players.Sum(p => p.Status.HP)
			+ "; battle " + battle.State.CurrentStateNo);
		Assert.Equal(Logic_Character_State.STATE.SKILL_ATTACK, states.First());
		Assert.True(barrels > 0 || players.Sum(p => p.Status.HP) < hp, "its volley left no barrel and hurt no one");
		Assert.NotEqual(BATTLE_STATE.TURN_MAIN, battle.State.CurrentStateNo);
	}

	/// Actions that end a kind's turn by their own last step: the state each enters, and the turns
	/// to it (the bomb's count down to its explosion; the seed's rolls: the frog scatters bubbles,
	/// then jumps; the queen summons on two players in its line).
	static readonly Dictionary<string, object[]> Endings = new Dictionary<string, object[]>
	{
		{ "BOMB", new object[] { Logic_Character_State.STATE.DIE, 3 } },
		{ "FROG", new object[] { Logic_Character_State.STATE.FROG_JUMP_ATTACK, 2 } },
		{ "QUEEN", new object[] { Logic_Character_State.STATE.QUEEN_SUMMON, 1 } },
	};

	/// The kind's turns up to its action: each ends.
	static void TurnsEnd()
	{
		var enemy = EnterBattle();
		var battle = Singleton<BattleManager>.I;
		object[] ending = Endings[enemy.CharacterType.ToString()];
		var states = new List<Logic_Character_State.STATE>();
		enemy.State.StateChanged += (sender, e) => states.Add(enemy.State.Current);
		UnityEngine.Random.seed = 2;
		for (int turn = 0; turn < (int)ending[1]; turn++)
		{
			TakeTurn(enemy, () => true);
			Console.WriteLine("[test] turn " + turn + ": states " + string.Join(" ", states) + "; battle " + battle.State.CurrentStateNo);
			Assert.NotEqual(BATTLE_STATE.TURN_MAIN, battle.State.CurrentStateNo);
		}
		Assert.Contains((Logic_Character_State.STATE)ending[0], states);
	}

	/// What a kind's quest battle, played out, must show: the states it passes (in order) and a check.
	static readonly Dictionary<string, object[]> Battles = new Dictionary<string, object[]>
	{
		// It lands (the turn setup waits for its landing's flap), spits its fireballs on a turn and dies.
		{ "DRAGON", new object[] { new[] { Logic_Character_State.STATE.DRAGON_FLYING_FIRE_BALL, Logic_Character_State.STATE.DIE },
			(Func<CharacterBase, string>)(c => Singleton<BattleManager>.I.gameObject.GetComponent<State_Battle_TurnSetup>().m_DragonFirstLandingState ? "its landing never ended" : null) } },
		// Its charges stop at the wall (the test finds no "wallHit not found" in the log), and it dies.
		{ "BULL_FIRE", new object[] { new[] { Logic_Character_State.STATE.SKILL_ATTACK, Logic_Character_State.STATE.DIE }, (Func<CharacterBase, string>)(c => null) } },
		// Its charge stops at the wall; hurt, its damage motion passes into its damage wait, and its
		// dark attack, after a hurt, ends its turn; it dies.
		// Hurt by a glove's two hits, it waits out its damage once and acts on its turn; it dies.
		{ "MINI_DRAGON", new object[] { new[] { Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.WAIT,
			Logic_Character_State.STATE.DIE }, (Func<CharacterBase, string>)(c => null) } },
		{ "MINI_DRAGON_DARK", new object[] { new[] { Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.WAIT,
			Logic_Character_State.STATE.DIE }, (Func<CharacterBase, string>)(c => null) } },
		{ "DARK_MINOTAUR", new object[] { new[] { Logic_Character_State.STATE.MINOTAUR_CHARGE_ATTACK, Logic_Character_State.STATE.DAMAGE, Logic_Character_State.STATE.MINOTAUR_DARK_ATTACK,
			Logic_Character_State.STATE.DIE }, (Func<CharacterBase, string>)(c => null) } },
	};

	/// A quest battle with the kind, played out the game's way: the battle's own turn setup hands out
	/// the turns, each player's turn a shot at the monster, until the battle ends.
	static void QuestBattle()
	{
		var enemy = EnterBattle();
		var battle = Singleton<BattleManager>.I;
		object[] expected = Battles[enemy.CharacterType.ToString()];
		var sounds = new GameObject("sounds").AddComponent<BattleTests.SoundWatch>();
		var states = new List<Logic_Character_State.STATE> { enemy.State.Current };
		enemy.State.StateChanged += (sender, e) => states.Add(enemy.State.Current);
		UnityEngine.Random.seed = 1;
		for (int frame = 0; frame < 15000 && battle.State.CurrentStateNo < BATTLE_STATE.PHASE_END; frame++)
		{
			Engine.Step();
			var player = battle.CurrentPlayer;
			if (battle.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN && player != null && player.State.Current == Logic_Character_State.STATE.ATTACK_HOLD) BattleTests.Shoot(player, enemy);
		}
		Console.WriteLine("[test] " + enemy.CharacterType + ": states " + string.Join(" ", states) + "; HP " + enemy.Status.HP + "; battle " + battle.State.CurrentStateNo);
		foreach (string sound in sounds.Ended.Distinct()) Console.WriteLine("[test] sound ended: " + sound);
		var order = (Logic_Character_State.STATE[])expected[0];
		int at = 0;
		foreach (var s in states) if (at < order.Length && s == order[at]) at++;
		Assert.True(at == order.Length, "it never reached " + (at < order.Length ? order[at].ToString() : ""));
		Assert.Null(((Func<CharacterBase, string>)expected[1])(enemy));
	}

	/// The golem under a player's crushing hits (a hammer's): at each level of its breakdown it sheds
	/// parts, flying off as bodies (the head and left arm, then the hip and right arm), its meshes of
	/// them hidden; then it dies.
	static void GolemBreakdown()
	{
		var golem = (Golem)EnterBattle();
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

	/// Enemies: each monster class the stage data can name, created by the battle's enemy setup
	/// from its parameter class, plays its AI on its turn, the party within its reach, and hurts or
	/// moves a player.
	[Theory]
	[MemberData(nameof(Kinds))]
	public void EachMonsterKindActsOnItsTurn(string kind)
	{
		Environment.SetEnvironmentVariable(KindVariable, kind);
		Isolated.Run(typeof(EnemiesTests), nameof(MonsterTurn));
	}

	/// Enemies: the ballista beyond its bump's reach shoots, the party beyond its strong shot's
	/// reach or short of it.
	[Fact]
	public void BallistaShootsBeyondItsBump()
	{
		Environment.SetEnvironmentVariable(KindVariable, "BALLISTA");
		try
		{
			Environment.SetEnvironmentVariable(DistancesVariable, "14");
			Isolated.Run(typeof(EnemiesTests), nameof(BallistaStrongShot));
			Environment.SetEnvironmentVariable(DistancesVariable, "8");
			Isolated.Run(typeof(EnemiesTests), nameof(BallistaVolley));
		}
		finally { Environment.SetEnvironmentVariable(DistancesVariable, null); }
	}

	/// Enemies: a monster's turn ends after its action, the bomb's explosion, the frog's jump and the
	/// queen's summons (the party at its distances).
	[Theory]
	[InlineData("BOMB", null)]
	[InlineData("FROG", null)]
	[InlineData("QUEEN", "7 9")]
	public void EachMonsterKindsActionEndsItsTurn(string kind, string distances)
	{
		Environment.SetEnvironmentVariable(KindVariable, kind);
		Environment.SetEnvironmentVariable(DistancesVariable, distances);
		try { Isolated.Run(typeof(EnemiesTests), nameof(TurnsEnd)); }
		finally { Environment.SetEnvironmentVariable(DistancesVariable, null); }
	}

	/// Enemies: a kind's quest battle played out (the dragon lands, spits its fireballs on a turn and
	/// dies; the bull's and the dark minotaur's charges stop at the wall; the dark minotaur's dark
	/// attack ends its turn); each hurt passes from its damage motion into its damage wait; every
	/// sound asked for is named and found (the bull's and the minotaur's charges ask their own
	/// bundles first for the battle's collide sound, which the bull then plays from the battle's).
	[Theory]
	[InlineData("DRAGON", "Dragon_bullet_impact' loaded")] // a fireball landed
	[InlineData("BULL_FIRE", "sound ended: Bull_Attack")] // its own sound, from its bundle
	[InlineData("MINI_DRAGON", null)]
	[InlineData("MINI_DRAGON_DARK", null)]
	[InlineData("DARK_MINOTAUR", null)]
	public void EachMonsterKindsBattlePlaysOut(string kind, string seen)
	{
		Environment.SetEnvironmentVariable(KindVariable, kind);
		string[] log = Isolated.Run(typeof(EnemiesTests), nameof(QuestBattle), 300);
		Assert.DoesNotContain(log, line => line.Contains("wallHit not found"));
		Assert.DoesNotContain(log, line => line.Contains("Waiting for DAMAGE_WAIT is timeout"));
		Assert.DoesNotContain(log, line => line.Contains("AudioClip path is null") || line.Contains("not contain") && !line.EndsWith(": Common_Collide"));
		if (seen != null) Assert.Contains(log, line => line.Contains(seen));
	}

	/// Enemies: the golem breaks down under hits and sheds its parts, and dies.
	[Fact]
	public void GolemBreaksDownUnderHits()
	{
		Environment.SetEnvironmentVariable(KindVariable, "GOLEM");
		Isolated.Run(typeof(EnemiesTests), nameof(GolemBreakdown));
	}
}
