// The start: the Battle scene's root objects (the managers and cameras its code looks up), and a
// start at Battle as a quest start in the UI scene leaves it.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class BattleScene
{
	public static void Build()
	{
		SceneBuilder.AddEngine<Camera>("Camera").tag = "MainCamera";
		// BattleManager's cameras under the camera root, each with its camera; the black one shows
		// first.
		var cameras = new object[] { "m_BattleCamera", "NewBattleCamera", "m_EffectCamera", "EffectCamera",
			"m_LoadingCamera", "LoadingCamera", "m_SkillCamera", "SkillCamera", "m_BlackCamera", null };
		for (int i = 0; i < cameras.Length; i += 2)
		{
			string path = "Camera/" + ((string)cameras[i]).Substring(2);
			Camera camera = SceneBuilder.AddEngine<Camera>(path);
			cameras[i + 1] = cameras[i + 1] == null ? camera : SceneBuilder.Add(path, (string)cameras[i + 1]);
		}
		SceneBuilder.AddEngine<Camera>("GUI").orthographic = true;
		SceneBuilder.AddEngine<Camera>("GUIPerspectiveCamera");
		SceneBuilder.AddEngine<Camera>("GUI/DialogCamera").orthographic = true;
		// The battle's own GUI: the in-game menus by their class names, as in the UI scene.
		SceneBuilder.Add("GUI", "GUIManager",
			"m_MenuPrefabs", UIScene.MenuGroups("Menu"),
			"m_URLSetList", new System.Collections.Generic.List<URLSet>(),
			"m_DefaultPanelName", "",
			"m_CommonDialogPrefab", Resources.Load("Prefabs/UI/Dialog/Dialog", typeof(GameObject)),
			"m_CommonDialogCamera", GameObject.Find("GUI/DialogCamera").camera);
		SceneBuilder.Add("OrientationManager", "OrientationManager");
		SceneBuilder.Add("HTTPRequest2", "HTTPRequest2");
		SceneBuilder.Add("CookieManager", "CookieManager");
		SceneBuilder.Add("Sounds", "Sounds");
		SceneBuilder.Add("BuffUIRoot", null);
		// The battle's singletons; BattleManager finds the stage object manager and the screen
		// wipe on its own object.
		SceneBuilder.Add("BattleManager", "StageObjectManager");
		SceneBuilder.Add("BattleManager", "ScreenWipe");
		SceneBuilder.Add("Stage", "LightMapController");
		SceneBuilder.Add("Stage", "Stage");
		SceneBuilder.Add("InputManager", "InputManager");
		SceneBuilder.Add("EffectManager", "EffectManager");
		SceneBuilder.Add("DropItemManager", "DropItemManager");
		SceneBuilder.Add("TutorialManager", "TutorialManager");
		// The co-op manager finds the all-sling skill manager on its own object, and the realtime
		// client by its singleton lookup.
		SceneBuilder.Add("ValnetixWebSocket", "ValnetixWebSocket");
		SceneBuilder.Add("CoopManager", "AllSlingSkillManager");
		SceneBuilder.Add("CoopManager", "CoopManager");
		SceneBuilder.Add("UIEventEffectPlayer", "UIEventEffectPlayer");
		SceneBuilder.Add("CharacterManager", "CharacterManager");
		SceneBuilder.Add("BattleManager", "BattleManager", cameras);
	}

	/// Loads UIScene (its kept managers), logs in and asks the API server for the quest's battle, puts
	/// it in DataTransferManager as the quest menu does, and loads Battle the game's way.
	public static void Enter(int questId = 1)
	{
		Engine.LoadScene("UIScene");
		Answer<LoginModel>("/user/login");
		string token = LoginManager.I.GenerateToken();
		DataTransferManager.I.BattleToken = token;
		DataTransferManager.I.BattleType = DataTransferManager.BATTLE_TYPE.NORMAL;
		DataTransferManager.I.BattleData = Answer<UserBattleModel>("/quest/battle", "token", token, "questId", questId.ToString(), "partnerId", "0");
		DataTransferManager.I.QuestInfo = new QuestInfo { PartnerId = string.Empty, QuestId = questId.ToString() };
		DataTransferManager.I.ParameterIndex = QuestAssets(DataTransferManager.I.BattleData);
		SceneManager.I.Load(SceneManager.Scene.Battle);
	}

	/// The quest's data assets, which the project does not hold: the parameter index (each phase's
	/// monsters and player places, the monsters' stats) and the character list entry of each main
	/// monster (its prefab, named after its class).
	static ParameterIndex QuestAssets(UserBattleModel battle)
	{
		var index = (ParameterIndex)Resources.Load(battle.parameterIndexPath);
		var characters = Resources.Load("resource/CharacterResourceList");
		index.MonsterList = new System.Collections.Generic.List<MonsterParameter>();
		index.PhaseList = new System.Collections.Generic.List<PhaseParameter>();
		var resources = new System.Collections.Generic.List<CharacterResource>();
		foreach (BattleDataModel model in battle.battle.battle)
		{
			var kind = (CHARA_TYPE)model.mainEnemy;
			var monster = ScriptableObject.CreateInstance<SlimeParameter>();
			monster.CharaType = kind;
			monster.Level = model.level;
			monster.MaxHP = 300;
			monster.Defense = 50;
			monster.AttackPowers = new[] { 30, 30, 30 };
			monster.AttackRatios = new[] { new MonsterAttackRatio { MinHP = 0, MaxHP = 100, Ratio = new[] { 1f } } };
			index.MonsterList.Add(monster);
			var phase = ScriptableObject.CreateInstance<PhaseParameter>();
			phase.MainMonster = kind;
			phase.Difficulty = model.layoutNo;
			phase.No = model.no;
			phase.MonsterList = new System.Collections.Generic.List<Character> { new Character { Monster = kind, Position = new Vector3(0, 0, 4), Rotation = 180 } };
			phase.PlayerLocation = new[] { new LocationParameter { Position = new Vector3(-2, 0, -4) }, new LocationParameter { Position = new Vector3(2, 0, -4) } };
			index.PhaseList.Add(phase);
			var resource = new CharacterResource { name = kind.ToString(), characterType = CharacterType.Monster };
			SceneBuilder.Set(resource, "m_Id", (int)kind);
			SceneBuilder.Set(resource, "prefabPath", CharacterParameter.GetPrefabPath(kind));
			resources.Add(resource);
		}
		SceneBuilder.Set(characters, "resources", resources.ToArray());
		return index;
	}

	static T Answer<T>(string api, params string[] fields) where T : BaseModel<T>, new()
	{
		T answer = null;
		HTTPRequest2.I.RequestAPI<T>(api, HTTP.MakePostParams2(fields), m => answer = m);
		var clock = Stopwatch.StartNew();
		while (answer == null && clock.Elapsed < TimeSpan.FromSeconds(20)) { Engine.Step(); Thread.Sleep(1); }
		if (answer == null || answer.IsError()) throw new InvalidOperationException(api + " got no answer");
		return answer;
	}
}
