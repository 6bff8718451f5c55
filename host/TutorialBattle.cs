// The start: what the Battle scene and the game's data hold for the first battle, which comes with
// no battle data from the server, in their plainest working form: the battle manager's party list
// of three slots and its tutorial battle (a map and one phase against a slime, with the phase's
// parameter index), the tutorial party's parameters, and the steps of the opening and of the quest
// lesson (which a quest battle takes while the server's tutorial flag lacks QUEST).
using System.Collections.Generic;
using UnityEngine;

public static class TutorialBattle
{
	public static void Build()
	{
		var manager = GameObject.Find("BattleManager").GetComponent<BattleManager>();
		// The three slots the tutorial party fills (a quest's party replaces the list).
		manager.PlayerParamList = new List<PlayerParameter>(new PlayerParameter[3]);
		var index = (TutorialParamIndex)Resources.Load("Data/TutorialParam/TutorialParamIndex");
		if (index.TutorialOpParams.Count == 0) // the data asset is filled once
		{
			// Each lesson's first step: its first talk as the battle's first phase starts.
			index.TutorialOpParams.Add(PhaseStartTalk(Message.Ingame_msg.TUTORIAL_01_OPENING));
			index.TutorialQuest2Params.Add(PhaseStartTalk(Message.Ingame_msg.TUTORIAL_02_SKILL1));
		}
		// The rest is the first battle's alone; a quest's battle brings its own assets.
		if (DataTransferManager.I == null || !DataTransferManager.I.IsFirstBattle) return;
		// The tutorial battle's assets, as a quest's battle data would name them; the party wears one
		// head and body.
		var chara = new CharaModel { avatar = new AvatarModel { face = "m1" }, head = new HeadModel { model = "h_0001_%s" }, body = new BodyModel { model = "b_0001_%s" } };
		var battle = new UserBattleModel { parameterIndexPath = "tutorial/ParameterIndex", deck = new List<CharaModel> { chara },
			environment = new EnvironmentModel { modelName = "map_0001" },
			battle = new BattleModel { battle = new List<BattleDataModel> { new BattleDataModel { mainEnemy = (int)CHARA_TYPE.SLIME, level = 1, no = 1 } } } };
		manager.ParameterIndex = BattleScene.QuestAssets(battle);
		var phase = new PhaseData { MainMonster = CHARA_TYPE.SLIME, MonsterLevel = 1, PlaceNo = 1, Items = new List<ItemModel>(),
			Wall = new WallData { Path = "wall_square", LocalScale = Vector2.one } };
		manager.BattleData = new BattleData { MapPath = battle.environment.modelName, MapSphere = new Sphere(Vector3.zero, 20),
			Phases = new List<PhaseData> { phase }, QuestType = QuestType.Normal };
		// The tutorial party: one sling skill each (rising, falling, all round), which the parameter
		// setup names.
		string[] skills = { "SlingSkill_FireBird", "SlingSkill_IceBlast", "SlingSkill_Hammer" };
		for (int i = 0; i < 3; i++)
		{
			var player = (PlayerParameter)Resources.Load("Data/Character/Player/TutorialPlayer_" + i, typeof(PlayerParameter));
			if (player.WeaponParam.Skills.Count > 0) return; // the data assets are filled once
			player.MaxHP = 100;
			player.HeadPath = chara.GetHeadModelPath();
			player.BodyPath = chara.GetBodyModelPath();
			player.BodyParam = new BodyParameter(new BodyModel());
			player.WeaponParam.Name = "w_b_0001";
			player.WeaponParam.Skills.Add(new SkillModel { classname = skills[i] });
		}
	}

	static TutorialParam PhaseStartTalk(Message.Ingame_msg talk)
	{
		var step = ScriptableObject.CreateInstance<TutorialParam>();
		step.targetBattleState = BATTLE_STATE.PHASE_START.ToString();
		step.talkKeyStrings.Add(talk.ToString());
		step.autoCloseTalk = true;
		return step;
	}
}
