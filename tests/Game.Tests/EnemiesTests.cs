using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemiesTests
{
	const string KindVariable = "ENEMIES_TEST_KIND";

	const string Model = "its setup reads its model's bones or sub-model colliders, downloaded asset bundles that nothing prepares here (no caller of CharacterResource.Prepare) and that the project lacks";
	const string Camera = "its opening landing reads the battle camera's chase controller, which the battle scene's camera does not carry";
	const string EffectData = "its effects' paths come from the effect parameter asset or the downloaded effect map, which the project lacks, so its effect instance is null";

	/// Kinds that cannot act in the engine stand-in, and why.
	static readonly Dictionary<string, string> CannotAct = new Dictionary<string, string>
	{
		{ "BALLISTA", Model }, { "BAT", Model }, { "BULL", Model }, { "COCKATRICE", Model }, { "DRAIN_BAT", Model },
		{ "DRYARD", Model }, { "FROG", Model }, { "GIANT_BIT", Model }, { "MIMIC", Model }, { "MINI_DRAGON", Model },
		{ "MINI_DRYARD", Model }, { "MINOTAUR", Model }, { "MOLE", Model }, { "PLANT", Model }, { "SLIME_FLOWER", Model },
		{ "STICKY_FROG", Model }, { "WOLF_BLUE", Model },
		{ "BOMB", EffectData }, { "DARK_LIGHT_DEMON", EffectData }, { "MUSHROOM", EffectData }, { "QUEEN", EffectData },
		{ "DRAGON", Camera + "; past that, its move picks points inside the stage's wall polygon, read from the wall's mesh collider, which the wall placeholder lacks" },
		{ "HOLY_DRAGON", Camera },
		{ "IRON_GIANT", "its magic waits on its animation's progress, which the animator stand-in does not play" },
		{ "BEE", "the code gives it no AI (it is the queen's summon)" },
	};

	/// Each monster class that the game's prefab table (CharacterParameter.GetPrefabPath) names for
	/// some kind, with the first kind naming it; those that can act in the stand-in.
	public static IEnumerable<object[]> Kinds()
	{
		return Enum.GetValues(typeof(CHARA_TYPE)).Cast<CHARA_TYPE>().Where(t => MonsterClass(t) != null)
			.GroupBy(MonsterClass).Select(g => g.First().ToString()).Where(k => !CannotAct.ContainsKey(k)).Select(k => new object[] { k });
	}

	static Type MonsterClass(CHARA_TYPE kind)
	{
		string path = CharacterParameter.GetPrefabPath(kind);
		Type type = Placeholder.GameType(path.Substring(path.LastIndexOf('/') + 1));
		return type != null && typeof(CharacterBase).IsAssignableFrom(type) && type != typeof(Player) ? type : null;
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

	static T Make<T>(params object[] fields) where T : new()
	{
		var o = new T();
		for (int i = 0; i + 1 < fields.Length; i += 2) SceneBuilder.Set(o, (string)fields[i], fields[i + 1]);
		return o;
	}

	/// A quest battle entered as the quest menu enters it, its phase holding one monster of the
	/// kind (from the stage data: its resource and its parameter class) beside the party; once the
	/// battle's own setup has placed players and monster, the monster's turn.
	static void MonsterTurn()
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
		monster.MaxHP = 1000;
		monster.AttackPowers = new int[0];
		index.MonsterList.Add(monster);
		index.PhaseList[0].MonsterList[0].Monster = kind;
		var resources = (CharacterResourceList)Resources.Load("resource/CharacterResourceList");
		var list = ((CharacterResource[])typeof(StageObjectResourceList<CharacterResource>).GetField("resources", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(resources)).ToList();
		list.Add(Make<CharacterResource>("m_Id", (int)kind, "prefabPath", CharacterParameter.GetPrefabPath(kind), "name", kind.ToString()));
		SceneBuilder.Set(resources, "resources", list.ToArray());

		BattleManager battle = null;
		for (int i = 0; i < 2000 && (battle == null || battle.State == null || battle.State.CurrentStateNo < BATTLE_STATE.PHASE_START); i++) { Engine.Step(); battle = Singleton<BattleManager>.I; }
		for (int i = 0; i < 300; i++) Engine.Step(); // the phase's opening (a landing, say) plays out
		Console.WriteLine("[test] state " + battle.State.CurrentStateNo);
		var enemy = battle.StageObjectManager.Characters.Single(c => c.PlayerType == PLAYER_TYPE.ENEMY);
		var target = battle.StageObjectManager.NonReservePlayers.First();
		Assert.IsAssignableFrom(MonsterClass(kind), enemy);

		Vector3 enemyAt = enemy.transform.position, targetAt = target.transform.position;
		int hp = target.Status.HP;
		UnityEngine.Random.seed = 1; // the AI's choices, repeatable
		battle.ActivePlayerId = enemy.Id;
		battle.TakeNextTurn();
		battle.State.Change(BATTLE_STATE.TURN_MAIN);
		for (int i = 0; i < 600 && enemy.transform.position == enemyAt && target.transform.position == targetAt && target.Status.HP == hp; i++) Engine.Step();
		Console.WriteLine("[test] " + kind + ": moved " + (enemy.transform.position - enemyAt).magnitude + ", player moved " + (target.transform.position - targetAt).magnitude + ", player HP " + hp + " -> " + target.Status.HP);
		Assert.True(enemy.LastTurnAIPlayed == battle.TurnNo, "its AI did not play");
		Assert.True(enemy.transform.position != enemyAt || target.transform.position != targetAt || target.Status.HP != hp, "its turn moved nobody and hurt nobody");
	}

	/// Enemies: each monster class the stage data can name, created by the battle's enemy setup
	/// from its parameter class, plays its AI on its turn and moves or hurts.
	[Theory]
	[MemberData(nameof(Kinds))]
	public void EachMonsterKindActsOnItsTurn(string kind)
	{
		Environment.SetEnvironmentVariable(KindVariable, kind);
		Isolated.Run(typeof(EnemiesTests), nameof(MonsterTurn));
	}
}
