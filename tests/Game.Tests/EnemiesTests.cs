using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemiesTests
{
	const string KindVariable = "ENEMIES_TEST_KIND";

	const string Model = "its setup reads its model's bones or sub-model colliders, downloaded asset bundles that nothing prepares here (no caller of CharacterResource.Prepare) and that the project lacks";
	const string EffectData = "its effects' paths come from the effect parameter asset or the downloaded effect map, which the project lacks, so its effect instance is null";

	/// Kinds that cannot act in the engine stand-in, and why.
	static readonly Dictionary<string, string> CannotAct = new Dictionary<string, string>
	{
		{ "BALLISTA", Model }, { "BAT", Model }, { "BULL", Model }, { "COCKATRICE", Model }, { "DRAIN_BAT", Model },
		{ "DRYARD", Model }, { "FROG", Model }, { "GIANT_BIT", Model }, { "MIMIC", Model }, { "MINI_DRAGON", Model },
		{ "MINI_DRYARD", Model }, { "MINOTAUR", Model }, { "MOLE", Model }, { "PLANT", Model }, { "SLIME_FLOWER", Model },
		{ "STICKY_FROG", Model }, { "WOLF_BLUE", Model },
		{ "BOMB", EffectData }, { "DARK_LIGHT_DEMON", EffectData }, { "MUSHROOM", EffectData }, { "QUEEN", EffectData },
		{ "DRAGON", "its move picks points inside the stage's wall polygon, read from the map's wall mesh that the stage setup loads" },
		{ "HOLY_DRAGON", "its move picks points inside the stage's wall polygon, read from the map's wall mesh that the stage setup loads" },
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

	/// One battle with one monster of the kind, set up by the battle's enemy setup from the stage
	/// data, and a slime on the player's side ten units away; then the monster's turn.
	static void MonsterTurn()
	{
		var kind = (CHARA_TYPE)Enum.Parse(typeof(CHARA_TYPE), Environment.GetEnvironmentVariable(KindVariable));
		Engine.Reset();
		Host.Register();
		UnityEngine.Random.seed = 1; // the AIs' choices, repeatable
		// The managers the UI scene leaves standing for the battle.
		SceneBuilder.Add("SceneManager", "SceneManager");
		SceneBuilder.Add("DataTransferManager", "DataTransferManager");
		SceneBuilder.Add("ResourceManager", "ResourceManager");
		SceneBuilder.Add("UserSettings", "UserSettings");
		// The stage data: the kinds' resources, and the index of monster and phase parameters.
		var resources = (CharacterResourceList)Resources.Load("resource/CharacterResourceList");
		SceneBuilder.Set(resources, "resources", new[] { kind, CHARA_TYPE.SLIME }.Distinct().Select(k =>
			Make<CharacterResource>("m_Id", (int)k, "prefabPath", CharacterParameter.GetPrefabPath(k), "name", k.ToString())).ToArray());
		var index = ScriptableObject.CreateInstance<ParameterIndex>();
		index.MonsterList = new[] { kind, CHARA_TYPE.SLIME }.Distinct().Select(k =>
		{
			var monster = (MonsterParameter)ScriptableObject.CreateInstance(ParameterClass(MonsterClass(k)));
			monster.CharaType = k;
			monster.Level = 1;
			monster.MaxHP = 1000;
			monster.AttackPowers = new int[0];
			return monster;
		}).ToList();
		var phase = ScriptableObject.CreateInstance<PhaseParameter>();
		phase.MainMonster = kind;
		phase.MonsterList = new List<Character> { new Character { Monster = kind, Position = new Vector3(0f, 0f, 10f), Rotation = 180 } };
		phase.PlayerLocation = new[] { new LocationParameter() };
		index.PhaseList = new List<PhaseParameter> { phase };

		Engine.LoadScene("Battle");
		var battle = Singleton<BattleManager>.I;
		for (int i = 0; i < 100 && battle.State.CurrentStateNo == BATTLE_STATE.SET_UP; i++) Engine.Step();
		battle.ParameterIndex = index;
		battle.SetOffsetResist(new int[0], new int[0]);
		battle.BattleData = Make<BattleData>("Phases", new List<PhaseData> { Make<PhaseData>("m_MainMonster", kind, "m_MonsterLevel", 1) });
		var slime = StageObjectResourceProvider.GetCharacterResource((int)CHARA_TYPE.SLIME);
		var target = (CharacterBase)UnityEngine.Object.Instantiate(slime.GetPrefab<CharacterBase>(), Vector3.zero, Quaternion.identity);
		target.Init(index.GetMonsterParameter(CHARA_TYPE.SLIME, 1), PLAYER_TYPE.FRIEND, slime);
		battle.StageObjectManager.AddStageObject(target);
		battle.State.Change(BATTLE_STATE.ENEMY_SETUP);
		// The phase's opening (a landing, say) plays out before the turn.
		for (int i = 0; i < 300; i++) Engine.Step();
		var enemy = battle.StageObjectManager.Characters.Single(c => c.PlayerType == PLAYER_TYPE.ENEMY);
		Assert.IsAssignableFrom(MonsterClass(kind), enemy);

		Vector3 enemyAt = enemy.transform.position, targetAt = target.transform.position;
		int hp = target.Status.HP;
		battle.ActivePlayerId = enemy.Id;
		battle.TakeNextTurn();
		battle.State.Change(BATTLE_STATE.TURN_MAIN);
		for (int i = 0; i < 600 && enemy.transform.position == enemyAt && target.transform.position == targetAt && target.Status.HP == hp; i++) Engine.Step();
		Console.WriteLine("[test] " + kind + ": moved " + (enemy.transform.position - enemyAt).magnitude + ", opponent moved " + (target.transform.position - targetAt).magnitude + ", opponent HP " + hp + " -> " + target.Status.HP);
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
