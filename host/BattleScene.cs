// The start: the Battle scene's root objects (the managers and cameras its code looks up), and a
// start at Battle as a quest start in the UI scene leaves it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class BattleScene
{
	public static void Build()
	{
		Placeholder.Assets(Prefabs);
		// The parameter index the battle's answer names holds that battle's assets (the lobby loads it);
		// a sling or link skill's bundle what its class reads.
		Placeholder.CompleteAsset = asset => {
			Host.NameSounds(asset);
			if (asset is ParameterIndex && DataTransferManager.I != null && DataTransferManager.I.BattleData != null) QuestAssets(DataTransferManager.I.BattleData, (ParameterIndex)asset);
			if (asset is AssetMap) SkillBundles.Fill((AssetMap)asset);
		};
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
		// The all-sling skill's title draws through its overlay camera.
		SceneBuilder.AddEngine<Camera>("Camera/CutInOverlayCamera");
		// A player's cut-in shows through a cut-in camera (the host's the upper, a guest's the lower), moved by its controller.
		foreach (string cutIn in new[] { "Camera/UpperCutInCameraController", "Camera/LowerCutInCameraController" })
		{
			SceneBuilder.AddEngine<Camera>(cutIn);
			SceneBuilder.Add(cutIn, "CutInCameraController");
		}
		SceneBuilder.Add("Camera/BattleCamera", "ChaseCameraController");
		SceneBuilder.Add("Camera/BattleCamera", "InputCameraController");
		// The effect camera's phase move: its path and its target's.
		foreach (string path in new[] { "paths", "targetPaths" })
		{
			var move = SceneBuilder.AddEngine<iTweenPath>("Camera/EffectCamera/" + path);
			move.nodes.AddRange(new[] { new Vector3(0, 8, -12), new Vector3(0, 6, -8) });
			SceneBuilder.Set(cameras[3], path, new System.Collections.Generic.List<iTweenPath> { move });
		}
		SceneBuilder.AddEngine<Camera>("GUI").orthographic = true;
		SceneBuilder.AddEngine<Camera>("GUIPerspectiveCamera");
		SceneBuilder.AddEngine<Camera>("GUI/DialogCamera").orthographic = true;
		// The GUI's background manager, whose fades the menus' touches wait out (no background here).
		SceneBuilder.AddEngine<Camera>("GUI/GUIBGManager").orthographic = true;
		SceneBuilder.Add("GUI/GUIBGManager", "GUIBgManager", "m_Background", SceneBuilder.Add("GUI/GUIBGManager/Background", "exSprite"));
		SceneBuilder.Add("GUI/Menu", null);
		// The battle's own GUI: the in-game menus by their class names, as in the UI scene.
		UIScene.AddGUIManager("");
		SceneBuilder.Add("OrientationManager", "OrientationManager", "m_GUICamera", GameObject.Find("GUI").camera); // it sizes the GUI camera to the screen's orientation
		SceneBuilder.Add("HTTPRequest2", "HTTPRequest2");
		SceneBuilder.Add("CookieManager", "CookieManager");
		SceneBuilder.Add("Sounds", "Sounds");
		SceneBuilder.Add("BuffUIRoot", null);
		// The battle's singletons; BattleManager finds the stage object manager and the screen
		// wipe on its own object.
		SceneBuilder.Add("BattleManager", "StageObjectManager");
		SceneBuilder.Add("BattleManager", "ScreenWipe");
		// The stage's lightmap (the scene is baked with one), whose far map the stage swaps.
		LightmapSettings.lightmaps = new[] { new LightmapData() };
		SceneBuilder.Add("Stage", "LightMapController");
		SceneBuilder.Add("Stage", "Stage");
		// The floor a touch is cast onto, the scene's own: a sling skill hides the map, not the floor.
		var floor = SceneBuilder.AddEngine<BoxCollider>("Floor");
		floor.gameObject.layer = LayerMask.NameToLayer("Floor");
		floor.center = Vector3.down * 0.5f;
		floor.size = new Vector3(40, 1, 40);
		SceneBuilder.Add("InputManager", "InputManager");
		SceneBuilder.Add("EffectManager", "EffectManager");
		SceneBuilder.Add("DropItemManager", "DropItemManager");
		SceneBuilder.Add("TutorialManager", "TutorialManager");
		SceneBuilder.Add("ExtraPhaseBossEffect", "ExtraPhaseBossEffect");
		// A long touch on a monster opens its info.
		SceneBuilder.Add("LibraInputHandler", "LibraInputHandler");
		// The players' emotes: the emote panel's picks shown and sent, the partner's shown.
		SceneBuilder.Add("PlayerEmoteHandler", "PlayerEmoteHandler");
		// The help page that a quest's first battle opens with (found by its class).
		SceneBuilder.Add("BattleHelpWindow", "BattleHelpWindow");
		// The co-op manager finds the all-sling skill manager on its own object, and the realtime
		// client by its singleton lookup; the all-sling skill manager finds its UI by path.
		var allSling = (AllSlingUI)SceneBuilder.Add("GUI/AllSlingUI", "AllSlingUI");
		// Its gems, frame and start button are anchored to the screen's edges; its time bar is drawn.
		AllSlingLowerUI lower = allSling.LowerUI;
		foreach (GameObject part in new[] { lower.HandGem1, lower.HandGem2, lower.Frame, lower.StartButton.gameObject, allSling.UpperUI.HandshakeGem })
			part.AddComponent<GUIAnchor>();
		allSling.UpperUI.TimeBar.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		// Its upper UI, the skill's timer, is off until the skill begins (which turns it on).
		allSling.UpperUI.gameObject.SetActive(false);
		// Its title fades in by its emission and out by its colour.
		allSling.Logo.gameObject.AddComponent<GUIEmissionFader>();
		allSling.Logo.gameObject.AddComponent<GUIColorFader>();
		// Its two co-op point bars stretch their sprite borders between two anchors.
		foreach (AllSlingCoopPointBar bar in new[] { lower.Bar1, lower.Bar2 })
		{
			bar.gameObject.AddComponent<exSpriteBorder>();
			Placeholder.Fill(bar.gameObject.AddComponent<FlexibleSpriteBorder>());
		}
		// The co-op turn's countdown.
		SceneBuilder.Add("GUI/CountDownUI", "CountDownUI");
		SceneBuilder.Add("ValnetixWebSocket", "ValnetixWebSocket");
		SceneBuilder.Add("CoopManager", "AllSlingSkillManager");
		SceneBuilder.Add("CoopManager", "CoopManager");
		SceneBuilder.Add("UIEventEffectPlayer", "UIEventEffectPlayer");
		SceneBuilder.Add("CharacterManager", "CharacterManager");
		SceneBuilder.Add("BattleManager", "BattleManager", cameras);
		TutorialBattle.Build();
		// A battle the game's own menus started (a tower floor's, or the next floor's, whose index was
		// loaded for the floor before): the quest's data assets, as a start at Battle makes them.
		DataTransferManager data = DataTransferManager.I;
		if (data != null && data.BattleData != null && data.ParameterIndex != null
			&& data.BattleData.battle.battle.Any(b => data.ParameterIndex.PhaseList.All(p => p.Difficulty != b.layoutNo))) data.ParameterIndex = QuestAssets(data.BattleData);
	}

	/// What the battle's prefabs hold that their placeholders lack (beside what Prefabs gives):
	/// the status rings' thumbnails, the player's parts, menu items, a wall's outlooks, shape and
	/// corners.
	static void Prefabs()
	{
		// The status rings' thumbnails are drawn by a renderer, of a quad mesh.
		var face = ((GameObject)Resources.Load("Prefabs/UI/Menu/Menu_FaceInGame")).GetComponent<Menu_FaceInGame>();
		foreach (StatusRingController ring in face.GetComponentsInChildren<StatusRingController>(true))
		{
			ring.transform.Find("thumbnail").gameObject.AddComponent<MeshRenderer>();
			ring.transform.Find("thumbnail").gameObject.AddComponent<MeshFilter>();
		}
		Placeholder.Fill(face.gameObject.AddComponent<ComboNumbersHelper>());
		// The player's weapon, sling, combo, input, trajectory and attack effect parts, and its model's generator.
		Prefab("Prefabs/Battle/Player/Player", "Logic_Player_Input", "Logic_Player_Shield", "Logic_Player_WeaponTrans", "Sling",
			"ComboCounter", "WeaponControl", "TrajectoryDrawer", "AttackTrajectoryController", "HumanBones", "EffectPlayer", "WeaponAttackEffectPlayer", "PlayerWeaponSettings");
		var player = (GameObject)Resources.Load("Prefabs/Battle/Player/Player");
		// A player makes its own resistances (its prefab names none, so passive skills stay its own).
		SceneBuilder.Set(player.GetComponent("Player"), "attack_resist_param", null);
		var model = Child(player.transform, "Model");
		// Its skeleton prefab, which the generator clones under the model as "Skeleton(Clone)": the
		// bones the player and its attack effects follow, the weapon nulls in its hands, and the
		// animator its weapon type's motions play on (PlayerMotions, which the generator sets).
		var generator = model.AddComponent<CharacterGenerator>();
		SceneBuilder.Set(generator, "m_SkeletonPrefab", Bones(new GameObject("Skeleton", typeof(Animator)), "Hips_root",
			"Spine/Spine1/Spine2/RightArm/RightForeArm/RightHand/Wep_null_R", "Spine/Spine1/Spine2/LeftArm/LeftForeArm/LeftHand/Wep_null_L"));
		Placeholder.Fill(generator);
		// The human enemy's and the friendly NPC's sling and weapon, and the generator of their looks (their equipment's models).
		foreach (string human in new[] { "KingShadow", "NPCFriend" })
		{
			Prefab("Prefabs/Battle/Monster/Human/" + human, "Sling", "WeaponControl", "CharacterGenerator");
			// Its skeleton: its animator (a character's motions), the bones its hits name, and its right hand's weapon null.
			var skeleton = SceneBuilder.Get<GameObject>(((GameObject)Resources.Load("Prefabs/Battle/Monster/Human/" + human)).GetComponent<CharacterGenerator>(), "m_SkeletonPrefab");
			global::Prefabs.Controller(skeleton.AddComponent<Animator>());
			Bones(skeleton, "Hips_root/Back_bone", "Hips_root/LeftUpLeg/LeftLeg", "Hips_root/RightUpLeg/RightLeg", "Spine/Spine1/Spine2/Head", "Spine/Spine1/Spine2/LeftArm/LeftForeArm",
				"Spine/Spine1/Spine2/RightArm/RightForeArm/Wep_null_R");
		}
		// The battle's logo animations (an asset map): the victory and clear banners move as one piece,
		// the clear and defeat logos play as animations.
		var logos = (AssetMap)Resources.Load("battle/ui/LogoAnimation");
		logos.Keys = new[] { "Victory", "Clear", "Defeat", "LevelUp", "YourTurn" };
		logos.Assets = logos.Keys.Select(key => {
			var logo = new GameObject(key);
			if (key == "Victory" || key == "Clear") logo.AddComponent<SmoothMoves.SmoothMove>();
			if (key == "Clear" || key == "Defeat") logo.AddComponent<Animation>();
			return logo;
		}).ToArray();
		// The face's retire button.
		SceneBuilder.Get<EX2D_Button>(face, "retireButton").name = "RetireButton";
		// The result's OK and NO buttons, each showing its label.
		Give("Menu_ResultInGame", "button", typeof(TextMesh), typeof(EX2D_Button)).name = "ButtonOK";
		Give("Menu_ResultInGame", "buttonNo", typeof(TextMesh), typeof(EX2D_Button)).name = "ButtonNO";
		// The bonus stage's result: its reward items' list item, and its stamp drawn by a renderer.
		Give("Menu_ResultBonusStage", "m_rewardPrefab", typeof(ListItemReward));
		Give("Menu_ResultBonusStage", "m_stamp", typeof(MeshRenderer));
		Give("Menu_PhaseDialog", "questTitle", typeof(TextWordWrapper)).GetComponent<TextMesh>().font = new Font();
		// The phase dialog's indicator: its line of four phase icons, each icon's animation on its sprite, a frame for each phase type.
		var phaseDialog = ((GameObject)Resources.Load("Prefabs/UI/Menu/Menu_PhaseDialog")).GetComponent<Menu_PhaseDialog>();
		var phaseIcons = SceneBuilder.Get<List<PhaseIconController>>(phaseDialog, "phaseIcons");
		for (int i = phaseIcons.Count; i < 4; i++)
		{
			var icon = (PhaseIconController)Placeholder.Fill(Child(SceneBuilder.Get<GameObject>(phaseDialog, "phaeIconLine").transform, "PhaseIcon" + i).AddComponent<PhaseIconController>());
			var animation = SceneBuilder.Get<exSpriteAnimation>(icon, "phaseIcon");
			animation.gameObject.AddComponent<exSprite>();
			foreach (int type in Enum.GetValues(typeof(PhaseIconController.PHASE_TYPE))) animation.defaultAnimation.frameInfos.Add(new exSpriteAnimClip.FrameInfo { index = type });
			phaseIcons.Add(icon);
		}
		Give("Menu_MonsterList", "listItemPrefab", typeof(MonsterListItem));
		Give("Menu_TurnList", "itemPrefab", typeof(TurnListItem));
		// The effect parameter assets: each entry names a blank effect prefab after its field.
		foreach (Type type in new[] { typeof(EffectParameter), typeof(EffectParameter_US) })
		{
			var effects = Resources.Load(EffectManager.DIRECTORY_PATH + (type == typeof(EffectParameter) ? "EffectParameter_JA" : "EffectParameter_US"), type);
			foreach (var field in type.GetFields())
				if (field.FieldType == typeof(string)) field.SetValue(effects, EffectManager.DIRECTORY_PATH + field.Name);
		}
		// The frog's sleeping bubble is the prefab of its class (its effect is a sleeping bubble).
		((EffectParameter)Resources.Load(EffectManager.DIRECTORY_PATH + "EffectParameter_JA", typeof(EffectParameter))).Frog_SleepingBubble = EffectManager.DIRECTORY_PATH + "SleepingBubble";
		var wall = (GameObject)Resources.Load("wall_square");
		Child(wall.transform, "DefaultOutlook");
		Child(wall.transform, "ExtendedOutlook");
		// The wall's shape: a square 16 wide, each corner a bottom and a top vertex, normals
		// facing in; it lies on the walls' layer, which a charge's cast looks for.
		var collider = Child(wall.transform, "Collider");
		collider.layer = LayerMask.NameToLayer("Wall");
		var corners = new[] { new Vector3(-8, 0, -8), new Vector3(8, 0, -8), new Vector3(8, 0, 8), new Vector3(-8, 0, 8) };
		var shape = new Mesh { vertices = new Vector3[8], normals = new Vector3[8] };
		for (int i = 0; i < 8; i++)
		{
			shape.vertices[i] = corners[i / 2] + Vector3.up * 2 * (i % 2);
			shape.normals[i] = -corners[i / 2] - corners[(i / 2 + 1) % 4];
			shape.normals[i].Normalize();
		}
		collider.AddComponent<MeshCollider>().sharedMesh = shape;
		// The field's corner markers.
		for (int i = 0; i < 4; i++) Child(wall.transform, "FieldCorner" + i).transform.localPosition = corners[i];
	}

	/// Gives the object in a menu prefab's field the components that the prefab has there.
	static GameObject Give(string menu, string field, params Type[] components)
	{
		var prefab = ((GameObject)Resources.Load("Prefabs/UI/Menu/" + menu)).GetComponent(Placeholder.GameType(menu));
		object part = prefab.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(prefab);
		GameObject go = part as GameObject ?? ((Component)part).gameObject;
		foreach (Type type in components) Placeholder.Fill(go.AddComponent(type));
		return go;
	}

	/// A prefab's game components beside those every character carries (see Prefabs), in order.
	static void Prefab(string path, params string[] classes)
	{
		var prefab = (GameObject)Resources.Load(path);
		foreach (string name in classes) Placeholder.Fill(prefab.GetComponent(Placeholder.GameType(name)) ?? prefab.AddComponent(Placeholder.GameType(name)));
	}

	/// A player's motions with a weapon of that type (the character manager's controller for it):
	/// waiting with the sling skill and pulling it hold the sling; its damage motion passes into its
	/// damage wait, then into its idle (as a monster's); the states its weapon's attack waits on.
	public static RuntimeAnimatorController PlayerMotions(WeaponParameter.TYPE type)
	{
		var motions = new RuntimeAnimatorController();
		motions.States["SlingWait"] = motions.States["SlingPull"] = "Base Layer.SlingHold";
		motions.Next["Damage"] = "DAMAGE_WAIT";
		motions.Next["DAMAGE_WAIT"] = "IDLE";
		if (type == WeaponParameter.TYPE.BLADE)
		{
			// A blade's attacks, by their attack type (the combo's upper passing into the combo).
			motions.States["Attack"] = "Attack{AttackType}";
			string[] blade = { "GREATUPPER", "FIRSTATTACK", "SLASH", "HAMMER", "GREATSLASH", "UPPERANDSMASH", "GROUNDSMASH" };
			for (int i = 0; i < blade.Length; i++) motions.Tags["Attack" + i] = blade[i];
			motions.Tags[motions.Next["Attack0"] = "Combo"] = "COMBO";
		}
		// A hammer's swing is its attack (tagged ATTACK, its name); a combo link's second swing its ATTACK2.
		if (type == WeaponParameter.TYPE.HAMMER) motions.States["secondAttack"] = "ATTACK2";
		return motions;
	}

	static GameObject Child(Transform parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// A human skeleton's bones at the paths below its hips (made where missing); returns the skeleton.
	static GameObject Bones(GameObject skeleton, params string[] bones)
	{
		foreach (string bone in bones)
		{
			Transform at = skeleton.transform;
			foreach (string name in ("chr_null/Hips/" + bone).Split('/')) at = at.Find(name) ?? Child(at, name).transform;
		}
		return skeleton;
	}

	/// Loads UIScene (its kept managers), logs in (past the quest lessons), asks the API server for
	/// the quest's battle, puts it in DataTransferManager as the quest menu does, and loads Battle
	/// the game's way. Quests 1 to 4 open with a help page; the default is past them.
	public static void Enter(int questId = 5)
	{
		Engine.LoadScene("UIScene");
		bool loggedIn = false;
		LoginManager.I.Login(e => loggedIn = true);
		for (var clock = Stopwatch.StartNew(); !loggedIn && clock.Elapsed < TimeSpan.FromSeconds(20); Thread.Sleep(1)) Engine.Step();
		// A player past the beginners' quest lessons.
		Answer<TutorialFlagModel>("/user/updatetutorialflag", "flag", ((int)TUTORIAL_FLAG.QUEST).ToString());
		string token = LoginManager.I.GenerateToken();
		DataTransferManager.I.BattleToken = token;
		DataTransferManager.I.BattleType = DataTransferManager.BATTLE_TYPE.NORMAL;
		DataTransferManager.I.BattleData = Answer<UserBattleModel>("/quest/battle", "token", token, "questId", questId.ToString(), "partnerId", "0");
		DataTransferManager.I.QuestInfo = new QuestInfo { PartnerId = string.Empty, QuestId = questId.ToString() };
		DataTransferManager.I.ParameterIndex = QuestAssets(DataTransferManager.I.BattleData);
		SceneManager.I.Load(SceneManager.Scene.Battle);
	}

	/// The quest's data assets, which the project does not hold: the parameter index (each phase's
	/// monsters and player places, the monsters' stats) and the character list entry of each phase's
	/// monster (its prefab, named after its class).
	internal static ParameterIndex QuestAssets(UserBattleModel battle, ParameterIndex index = null)
	{
		index = index ?? (ParameterIndex)Resources.Load(battle.parameterIndexPath);
		var characters = Resources.Load("resource/CharacterResourceList");
		index.MonsterList = new System.Collections.Generic.List<MonsterParameter>();
		index.PhaseList = new System.Collections.Generic.List<PhaseParameter>();
		// The human enemies' stats (their looks are the equipment the server names for them).
		index.HumanList.HumanList = new System.Collections.Generic.List<Human> { new Human { Level = 1, HP = 800, deffence = 50, Atb = 25, attackPower = 30 } };
		var resources = new System.Collections.Generic.List<CharacterResource>();
		foreach (BattleDataModel model in battle.battle.battle.SelectMany(WithExtraPhases))
		{
			var kind = (CHARA_TYPE)model.mainEnemy;
			var phase = ScriptableObject.CreateInstance<PhaseParameter>();
			phase.MainMonster = kind;
			phase.Difficulty = model.layoutNo;
			phase.No = model.no;
			phase.MonsterList = new System.Collections.Generic.List<Character> { new Character { Monster = kind, Position = new Vector3(0, 0, 4), Rotation = 180 } };
			// A kind that alone is no objective (a phase of it alone ends) has the quest's own monster beside it.
			if (Companioned.Contains(kind)) phase.MonsterList.Add(new Character { Monster = CHARA_TYPE.SLIME, Position = new Vector3(6, 0, 4), Rotation = 180 });
			// A quest to protect the friendly NPC (quest type 1) has it on the party's field, of its parameter's own variation.
			if (battle.battle.questType == (int)QuestType.ProtectNPC) phase.MonsterList.Add(new Character { Monster = CHARA_TYPE.NPC_FRIEND, VariationNo = 1, Position = new Vector3(7, 0, -7) });
			// The slime reaches the party at the field's near side; another kind's party stands within its reach, 2 before it.
			phase.PlayerLocation = kind == CHARA_TYPE.SLIME ? new[] { new LocationParameter { Position = new Vector3(-2, 0, -4) }, new LocationParameter { Position = new Vector3(2, 0, -4) } }
				: new[] { new LocationParameter { Position = new Vector3(-0.5f, 0, 2) }, new LocationParameter { Position = new Vector3(0.5f, 0, 2) } };
			index.PhaseList.Add(phase);
			foreach (CHARA_TYPE monster in phase.MonsterList.Select(c => c.Monster).Distinct().Where(m => !index.MonsterList.Any(p => p.CharaType == m)))
			{
				index.MonsterList.Add(MonsterStats(monster, model.level));
				resources.AddRange(MonsterResources(monster));
			}
		}
		SceneBuilder.Set(characters, "resources", resources.ToArray());
		// The players' combo damage rates and skill points of each weapon type.
		var player = Resources.Load("Data/Character/Player/Player", typeof(PlayerParameter));
		foreach (string weapon in new[] { "Blade", "Hammer", "Lance", "Rod", "Glove" })
		{
			SceneBuilder.Set(player, weapon + "ComboDamageUpRate", new[] { 1f, 1.1f, 1.2f, 1.3f });
			SceneBuilder.Set(player, weapon + "SkillPoints", new[] { 1f, 2f, 3f });
		}
		// Each party member's body and head models: a skinned mesh each.
		Placeholder.Assets(() =>
		{
			foreach (CharaModel chara in battle.deck)
				foreach (string path in new[] { chara.GetBodyModelPath(), chara.GetHeadModelPath() })
				{
					var skin = Child(((GameObject)Resources.Load(path)).transform, "Mesh").AddComponent<SkinnedMeshRenderer>();
					skin.sharedMesh = new Mesh();
					skin.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) };
				}
		});
		return index;
	}

	/// A phase and the extra phases that follow it (each its phase's `e`).
	static IEnumerable<BattleDataModel> WithExtraPhases(BattleDataModel phase)
	{
		for (; phase != null; phase = phase.e) yield return phase;
	}

	/// A kind's own attack table where its AI reads more than three attacks: the mole's (attacks, element
	/// rate, scratch and quake odds 0 so it dives, defence-up turn and rate, surfacing the next turn, skill
	/// resist, brave-skill rate).
	/// The holy dragon's: its six attacks and element rate; its actions' odds by its HP's quarter, its roar's and bomb's reach,
	/// its summons' counts and odds, as its code's own; the mini dragons it summons of the quest monsters' speed, HP, defence,
	/// level and attacks (else its code's fixed ones, past a quest's level, stand).
	static readonly Dictionary<CHARA_TYPE, int[]> Attacks = new Dictionary<CHARA_TYPE, int[]> { { CHARA_TYPE.MOLE, new[] { 30, 30, 30, 100, 0, 0, 0, 100, 1, 99, 0 } },
		{ CHARA_TYPE.HOLY_DRAGON, new[] { 30, 30, 30, 30, 30, 30, 100, 50, 40, 25, 10, 15, 20, 20, 25, 10, 10, 20, 25, 15, 15, 15, 15, 10, 2, 10, 15, 20, 25, 3, 5, 10, 7, 5, 3, 5, 10, 25,
			25, 800, 50, 1, 30, 30, 30, 100, 6 } } };

	/// A kind's HP where not 2400 (which lasts several of its turns; the slime's 800): the party ends the
	/// dragon's battle before the stones of its meteors come to stand between them, and the mole's after a
	/// few of its dives.
	static readonly Dictionary<CHARA_TYPE, int> Healths = new Dictionary<CHARA_TYPE, int> { { CHARA_TYPE.SLIME, 800 }, { CHARA_TYPE.DRAGON, 600 }, { CHARA_TYPE.MOLE, 1800 } };

	/// Kinds that are no objective: a phase of them alone ends.
	static readonly CHARA_TYPE[] Companioned = { CHARA_TYPE.BOMB, CHARA_TYPE.GIANT_BIT };

	/// A monster kind's stats, of the parameter class its monster class reads.
	static MonsterParameter MonsterStats(CHARA_TYPE kind, int level)
	{
		string prefab = CharacterParameter.GetPrefabPath(kind);
		var monster = (MonsterParameter)ScriptableObject.CreateInstance(ParameterClass(Placeholder.ClassOf(prefab.Substring(prefab.LastIndexOf('/') + 1))));
		monster.CharaType = kind;
		monster.Level = level;
		monster.MaxHP = Healths.ContainsKey(kind) ? Healths[kind] : 2400;
		monster.Defense = 50;
		monster.Atb = 25;
		monster.AttackPowers = Attacks.ContainsKey(kind) ? Attacks[kind] : new[] { 30, 30, 30 };
		monster.AttackRatios = new[] { new MonsterAttackRatio { MinHP = 0, MaxHP = 100, Ratio = new[] { 1f } } };
		return monster;
	}

	/// The parameter class a monster class reads: its own <Class>Parameter, else the type of the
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

	/// The bones (paths under the model), sub models (a collider, else a mesh), where not the one
	/// "mesh" its skinned meshes, and the bones with an animator (and controller) of their own, of each
	/// monster class whose code reads its downloaded model (a subclass's those of its base).
	static readonly Dictionary<string, string[][]> Models = new Dictionary<string, string[][]>
	{
		{ "Bat", new[] { new[] { "Root/Waist/Hip" }, new[] { "MainBodyCollider" } } },
		{ "Mushroom", new[] { new[] { "spine/spine2/spine3/spine4" }, new[] { "MushroomBodyCollider", "MushroomCoreCollider", "MushroomCapCollider" } } },
		{ "Dryard", new[] { new[] { "A", "B", "C" }.SelectMany(f => new[] { "Left", "Right" }.Select(side => "root/Waist/Hip/" + side + f + "Stalk01/" + side + f + "Stalk02/" + side + f
			+ "Stalk03/" + side + "Flower" + f + "/" + side + "Flower" + f + "A01/" + side + "Flower" + f + "A02/" + side + "Flower" + f + "A_end")).ToArray(),
			new[] { "DryardMainBodyCollider", "BodyCollider", "SlingSkillCollider", "Tentacle" } } },
		{ "Mole", new[] { new[] { "e_n_mole" }, new[] { "SlingSkillCollider" } } },
		{ "Mimic", new[] { new string[0], new string[0] } },
		{ "Queen", new[] { new string[0], new[] { "SlingSkillCollider" } } },
		{ "SlimeFlower", new[] { new[] { "chr_null/Waist/spine/head/Slime_Flower_hana" }, new string[0], new[] { "mesh" }, new[] { "chr_null/Waist/spine/head/Slime_Flower_hana" } } },
		{ "Ballista", new[] { new[] { "root/barisuta/houdan", "root/wheel_back_l", "root/wheel_back_r" }, new[] { "SubAssets_Ballista_Arrow", "SubAssets_Ballista_Barrel", "SubAssets_Ballista_BarrelProjectile",
			"SubAssets_Ballista_BrokenBallista", "SubAssets_Ballista_BrokenBarrel", "SubAssets_Ballista_Grenade", "SubAssets_Ballista_NakaNoHito" }, new[] { "slime" } } },
		{ "Frog", new[] { new[] { "chr_null/root/Spine_chn/back_a1/back_a1_middle/head_end", "chr_null/root/Spine_chn/Spine/back_a/back_a_middle/head_end 2",
			"chr_null/root/hip/back_a2/back_a2_middle/head_end 1" }, new string[0] } },
		{ "Bull", new[] { new[] { "chr_null/rot/b_root/b_spine/b_head_a/b_head_b", "chr_null/rot/b_root/b_hip/b_tail_a/b_tail_b/b_tail_b 1" },
			new[] { "HeadCollider", "FrontHipCollider", "RearHipCollider", "TailCollider" } } },
		{ "Cockatrice", new[] { new[] { "Waist/Spine01/Neck01/Neck02/Head/Jaw" }, new[] { "BodyCollider" } } },
		{ "GiantBit", new[] { new[] { "JT_GP/bit1_JT_GP/bit1_middle" }, new[] { "GiantBitBodyCollider" } } },
		{ "Wolf", new[] { new[] { "chr_root/root/top/spine/neck/head" }, new[] { "SlingSkillCollider" } } },
		{ "Plant", new[] { new[] { "chr_null/hip_Leftoot/spine/neck/head1", "chr_null/hip_Leftoot/arm1_Left", "chr_null/hip_Leftoot/arm1_Right" },
			new[] { "PlantNeckCollider" } } },
		{ "Minotaur", new[] { new[] { "Root/Waist/Spine01/Spine02/Neck/Head",
			"Root/Waist/Spine01/Spine02/RightShoulder/RightUpperArm/RightForeArm/RightHand/RightHand_end/Wep_null_R",
			"Root/Waist/Spine01/Spine02/LeftShoulder/LeftUpperArm/LeftForeArm/LeftHand/LeftHand_end/Wep_null_L" },
			new[] { "RightHandCollider", "LeftHandCollider", "HeadCollider", "AxeCollider", "ShieldCollider", "SlingSkillCollider" } } },
		{ "MiniDragon", new[] { new[] { "chr_null/Hips/Spine/Head/Mouse/Mouse_end", "chr_null/Hips/Spine/LeftWing1/LeftWing3/LeftWing_end",
			"chr_null/Hips/Spine/RightWing1/RightWing3/RightWing_end", "chr_null/Hips/Hips_root/Tail1/Tail2", "chr_null/Hips/Hips_root/UpLeg/Leg" },
			new[] { "MiniDragonMainBodyCollider", "MiniDragonSubBodyCollider", "MiniDragonHeadCollider", "MiniDragonLeftMainWingCollider",
				"MiniDragonLeftSubWingCollider", "MiniDragonRightMainWingCollider", "MiniDragonRightSubWingCollider", "MiniDragonTailCollider" } } },
		{ "Dragon", new[] { new[] { "b_head/b_jaw/b_jaw_end", "b_uparm_L/b_hand_L/b_wrist_L", "b_uparm_R/b_hand_R/b_wrist_R", "b_wing_L1/b_wing_L2/b_wing_L3", "b_wing_R1/b_wing_R2/b_wing_R3" }
			.Select(b => "chr_null/b_root/b_spine_a/b_spine_b/" + b).Concat(new[] { "b_femur_L/b_tibia_L/b_foot_L", "b_femur_R/b_tibia_R/b_foot_R", "b_tail1/b_tail2/b_tail4/b_tail5/b_tail6" }
			.Select(b => "chr_null/b_root/b_hip/" + b)).ToArray(), new[] { "Body", "Neck", "Head", "LeftUpperArm", "RightUpperArm", "LeftForearm", "RightForearm", "LeftThigh", "RightThigh",
			"LeftShank", "RightShank", "LeftMainWing", "RightMainWing", "LeftSubWing", "RightSubWing", "TailRoot", "TailMiddle", "TailEnd" }.Select(c => "Dragon" + c + "Collider").ToArray() } },
		{ "Golem", new[] { new[] { "chr_null/root/Spine/Spine2/LeftArm/LeftForeArm", "chr_null/root/Spine/Spine2/RightArm/RightForeArm", "chr_null/root/Hips" },
			new[] { "GolemBodyCollider", "GolemLeftShoulderCollider", "GolemRightShoulderCollider", "GolemLeftArmCollider", "GolemRightArmCollider", "HeadPart", "HipPart", "LeftArmPart",
				"RightArmPart" }, new[] { "Parts_A_2", "PartsB1", "Parts_A_1", "PartsB2", "core", "eye" } } },
		{ "DarkLightDemon", new[] { new[] { "root/top/Left_shoulder/Left_arm/Left_hand/Left_finger_01", "root/top/Right_shoulder/Right_arm/Right_hand/Right_finger_01",
			"root/top/tail_root/tail_middle_01/tail_middle_02/tail_end" },
			new[] { "DemonBodyCollider", "DemonLeftWingCollider", "DemonRightWingCollider", "DemonLeftArmCollider", "DemonRightArmCollider", "DemonTailCollider", "DemonTailEndCollider" } } },
		{ "IronGiant", new[] { new[] { "spine_world_JT", "head_world_JT/head_top_world_JT", "L_arm_world_JT/L_wrist_world_JT/L_handtop_world_JT", "body_world_JT", "L_shoulder_parts_world_JT",
			"R_shoulder_parts_world_JT", "R_arm_world_JT/R_wrist_world_JT" }.Select(bone => "JT/world_JT_GP/" + bone).ToArray(),
			new[] { "IronGiantBodyCollider", "IronGiantLshoulderCollider", "IronGiantLarmCollider", "IronGiantRshoulderCollider", "IronGiantRarmCollider" } } },
	};

	/// The effects (the keys of its downloaded effect map) of each monster class whose code reads them.
	static readonly Dictionary<string, string[]> Effects = new Dictionary<string, string[]>
	{
		{ "Bomb", new[] { "Die", "CountDown0", "CountDown1", "CountDown2", "CountDown3", "CountDown4", "CountDown5", "CountDown6" } },
		{ "MiniDryard", new[] { "Idle", "Recall", "Pollen", "Cure", "WindGuard", "WindGuardWave", "Magic", "Shell", "Die" } },
	};

	/// The motions of each monster class's model that its code waits on by a tag its parameter's name
	/// does not give (the parameter, or "-" for a state the code plays by name; the state, named by its
	/// tag or given one after a slash; and the states it passes into, one at each clip's end).
	static readonly Dictionary<string, string[]> Motions = new Dictionary<string, string[]>
	{
		{ "Dryard", new[] { "Guard WIND_GUARD", "Pollen POLLEN_ATTACK" } },
		{ "Dragon", new[] { "Fly FLYING_FLAP FLYING_IDLE", "Meteor METEOR METEOR_WAIT", "FirstLanding FIRST_LANDING_FLAP FIRST_ROAR", "FireBall ROAR IDLE", "- Dead DEAD" } },
		{ "GiantBit", new[] { "Charge CHARGE CHARGING" } },
		{ "Golem", new[] { "- stone_attack_start/SMASH_WAIT", "- stone_attack/SMASH_ATTACK" } },
		{ "IronGiant", new[] { "AttackBlade ATK_BLADE", "AttackMagic ATK_MAGIC", "AttackBeam ATK_BEAM" } },
		{ "Minotaur", new[] { "- Guard_Damage GUARD_DAMAGE_WAIT Guard_Idle" } },
		{ "Mole", new[] { "- DiveDamage DIVE_DAMAGE_WAIT" } },
		{ "Mimic", new[] { "- CloseDamage CLOSE_DAMAGE_WAIT" } },
		{ "UndeadKnight", new[] { "- DeadReversed IDLE" } },
		{ "DarkLightDemon", new[] { "NormalDamage Damage", "DownDamage DOWN_DAMAGE DOWN_DAMAGE_WAIT", "LightningWaitDamage LIGHTNING_WAIT_DAMAGE LIGHTNING_IDLE_DAMAGE_WAIT" } },
	};

	/// The shots of each monster class whose code loads them as sub models: each rides a bone by its
	/// chaser until shot (a slash names a child its code finds); the events of its model's clips
	/// (state, time in seconds, function), which loose them, sound its attacks or play its effects (a bat's, a
	/// minotaur's charge, a bull's idle, a dryard's guard); and the logic parts its model carries whose functions they call.
	static readonly Dictionary<string, string[][]> Shots = new Dictionary<string, string[][]>
	{
		{ "Ballista", new[] { new[] { "SubAssets_Ballista_BarrelProjectile/Trail", "SubAssets_Ballista_Grenade" }, new[] { "STRONG_SHOT 0.5 OnTakeStrongShot",
			"MACHINE_GUN 0.1 OnReloadMachineGunShot", "MACHINE_GUN 0.3 OnTakeMachineGunShot", "MACHINE_GUN 0.5 OnReloadMachineGunShot",
			"MACHINE_GUN 0.7 OnTakeMachineGunShot", "MACHINE_GUN 0.9 OnEndMachineGunShot" } } },
		{ "Bat", new[] { new string[0], new[] { "SP_ATTACK 0.3 SpAttackSE", "SP_ATTACK 0.3 SpAttackEffect", "SONIC_ATTACK 0.6 SonicAttackSE" }, new[] { "Logic_Bat_Sound", "Logic_Bat_Effect" } } },
		{ "Minotaur", new[] { new string[0], new[] { "Charge_Attack 0.1 ChargeSE" }, new[] { "Logic_Minotaur_Sound" } } },
		{ "Bull", new[] { new string[0], new[] { "IDLE 0.1 BeginIdleEffect" }, new[] { "Logic_Bull_Effect" } } },
		{ "Dryard", new[] { new string[0], new[] { "WIND_GUARD 0.8 StopWindGuard" }, new[] { "Logic_Dryard_Effect" } } },
	};

	/// The characters each monster class brings along (its resource's dependent characters, as its
	/// code reads them).
	static readonly Dictionary<string, CHARA_TYPE[]> Dependents = new Dictionary<string, CHARA_TYPE[]>
	{
		{ "Dryard", new[] { CHARA_TYPE.SLIME_FLOWER } },
		{ "HolyDragon", new[] { CHARA_TYPE.MINI_DRAGON } },
	};

	/// The gimmicks each monster class brings along (its resource's gimmicks in the order its code
	/// reads them), each prefab named after its class.
	static readonly Dictionary<string, object[]> Gimmicks = new Dictionary<string, object[]>
	{
		{ "Frog", new object[] { GIMMICK_TYPE.BUBBLE_BOMB, "BubbleBomb", GIMMICK_TYPE.BUBBLE_POISON, "BubblePoison", GIMMICK_TYPE.SLIDER_SLOW, "SliderSlow" } },
		{ "Ballista", new object[] { GIMMICK_TYPE.BARREL, "StageGimmick" } },
		{ "Golem", new object[] { GIMMICK_TYPE.GOLEMTONE, "GolemStone" } },
		{ "Mushroom", new object[] { GIMMICK_TYPE.SMALLMUSHROOM, "SmallMushroom" } },
		{ "DarkLightDemon", new object[] { GIMMICK_TYPE.DARK_LIGHT_DEMON_POINTER, "LightningRod" } },
		{ "Wolf", new object[] { GIMMICK_TYPE.WOLF_SOUL, "WolfSoul" } },
		{ "Dragon", new object[] { GIMMICK_TYPE.DRAGON_STONE, "DragonStone" } },
	};

	/// A monster kind's entry in the character resource list and those of the characters it brings
	/// along.
	public static IEnumerable<CharacterResource> MonsterResources(CHARA_TYPE kind)
	{
		CharacterResource resource = MonsterResource(kind);
		yield return resource;
		foreach (int id in (int[])typeof(CharacterResource).GetField("dependentCharacterIds", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(resource))
			yield return MonsterResource((CHARA_TYPE)id);
	}

	/// A monster kind's entry in the character resource list: its prefab (named after its class),
	/// thumbnail and attack attribute, and the model and sub models it downloads (see Models), each a
	/// blank object holding its animator, skinned mesh and bones (a sub model a collider).
	public static CharacterResource MonsterResource(CHARA_TYPE kind)
	{
		string prefab = CharacterParameter.GetPrefabPath(kind), folder = "Monster/" + kind + "/";
		Type main = Placeholder.ClassOf(prefab.Substring(prefab.LastIndexOf('/') + 1)); // a human's looks are its equipment's
		var resource = new CharacterResource { name = kind.ToString(), characterType = main == typeof(FriendlyHumanNPC) ? CharacterType.FriendlyHuman : main == typeof(HumanEnemy) ? CharacterType.Human
			: CharacterType.Monster, baseAttackAttributes = new[] { AttackAttributes.Blow } };
		SceneBuilder.Set(resource, "m_Id", (int)kind);
		SceneBuilder.Set(resource, "prefabPath", prefab);
		SceneBuilder.Set(resource, "thumbnailPath", "Textures/Thumbnail/" + kind);
		// A monster with no model or effect map holds blank ones (a serialized asset never holds null).
		SceneBuilder.Set(resource, "modelResource", new AssetBundleResource("", 0));
		SceneBuilder.Set(resource, "effectResource", new AssetBundleResource("", 0));
		string[][] model = null;
		string[] effects = null;
		CHARA_TYPE[] dependents = null;
		object[] gimmicks = null;
		string[][] shots = null;
		string[] motions = null;
		for (Type t = main; t != null; t = t.BaseType)
		{
			if (model == null) Models.TryGetValue(t.Name, out model);
			if (shots == null) Shots.TryGetValue(t.Name, out shots);
			if (motions == null) Motions.TryGetValue(t.Name, out motions);
			if (effects == null) Effects.TryGetValue(t.Name, out effects);
			if (dependents == null && Dependents.TryGetValue(t.Name, out dependents)) SceneBuilder.Set(resource, "dependentCharacterIds", dependents.Select(d => (int)d).ToArray());
			if (gimmicks == null && Gimmicks.TryGetValue(t.Name, out gimmicks)) AddGimmicks(resource, gimmicks);
		}
		// Its effect map (an asset named after its class), each effect a blank effect prefab.
		if (effects != null) SceneBuilder.Set(resource, "effectResource", new AssetBundleResource(folder + "AssetMap", 0));
		if (effects != null) Placeholder.Assets(() =>
		{
			var map = (AssetMap)Resources.Load(folder + "AssetMap");
			map.Keys = effects;
			map.Assets = effects.Select(key => Resources.Load("Effects/" + kind + "_" + key)).ToArray();
		});
		// Every monster downloads its model; Models names the bones and sub models of those whose code reads them.
		if (model == null && resource.characterType == CharacterType.Monster) model = new[] { new string[0], new string[0] };
		if (model == null) return resource;
		SceneBuilder.Set(resource, "modelResource", new AssetBundleResource(folder + "model", 0));
		SceneBuilder.Set(resource, "subModelNames", model[1]);
		SceneBuilder.Set(resource, "subModelResources", model[1].Select(name => new AssetBundleResource(folder + name, 0)).ToArray());
		Placeholder.Assets(() =>
		{
			var body = (GameObject)Resources.Load(folder + "model");
			var motion = global::Prefabs.Controller(body.AddComponent<Animator>());
			foreach (string[] m in (motions ?? new string[0]).Select(m => m.Split(' ')))
			{
				string[] states = m.Skip(1).Select(state => state.Split('/')[0]).ToArray();
				foreach (string[] tagged in m.Skip(1).Select(state => state.Split('/')).Where(state => state.Length > 1)) motion.Tags[tagged[0]] = tagged[1];
				if (m[0] != "-") motion.States[m[0]] = states[0];
				for (int i = 1; i < states.Length; i++) motion.Next[states[i - 1]] = states[i];
			}
			foreach (string mesh in model.Length > 2 ? model[2] : new[] { "mesh" })
			{
				var skin = Child(body.transform, mesh).AddComponent<SkinnedMeshRenderer>();
				skin.sharedMesh = new Mesh();
				skin.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) };
			}
			foreach (string bone in model[0])
			{
				Transform at = body.transform;
				foreach (string name in bone.Split('/')) at = at.Find(name) ?? Child(at, name).transform;
			}
			foreach (string bone in model.Length > 3 ? model[3] : new string[0]) body.transform.Find(bone).gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
			foreach (string name in model[1])
				if (name.EndsWith("Collider")) ((GameObject)Resources.Load(folder + name)).AddComponent<BoxCollider>();
				else ((GameObject)Resources.Load(folder + name)).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			// A part its monster throws off (a golem's head, say; the ballista's rider) flies as a body.
			foreach (string name in model[1].Where(name => name.EndsWith("Part") || name.EndsWith("NakaNoHito"))) ((GameObject)Resources.Load(folder + name)).AddComponent<Rigidbody>();
			// The broken ballista's parts lie under its first child.
			foreach (string name in model[1].Where(name => name.EndsWith("BrokenBallista")))
			{
				var parts = Child(((GameObject)Resources.Load(folder + name)).transform, "parts").transform;
				for (int i = 1; i <= 4; i++) Child(parts, "parts_0" + i).AddComponent<MeshRenderer>();
			}
			if (shots == null) return;
			foreach (string[] shot in shots[0].Select(path => path.Split('/')))
			{
				var chaser = ((GameObject)Resources.Load(folder + shot[0])).AddComponent<Chaser>();
				chaser.PositionType = chaser.RotationType = ChaserTransformType.Local;
				foreach (string child in shot.Skip(1)) Child(chaser.transform, child);
			}
			foreach (string[] e in shots[1].Select(e => e.Split(' ')))
			{
				if (!motion.Clips.ContainsKey(e[0])) motion.Clips[e[0]] = new AnimationClip();
				motion.Clips[e[0]].AddEvent(new AnimationEvent { time = float.Parse(e[1], System.Globalization.CultureInfo.InvariantCulture), functionName = e[2] });
			}
			foreach (string part in shots.Length > 2 ? shots[2] : new string[0]) body.AddComponent(Placeholder.GameType(part));
		});
		return resource;
	}

	/// Names the gimmicks (kind and class, in pairs) in the resource and adds them to the gimmick
	/// resource list.
	static void AddGimmicks(CharacterResource resource, object[] gimmicks)
	{
		var list = Resources.Load("resource/MonsterGimmickResourceList", typeof(GimmickResourceList));
		var field = typeof(StageObjectResourceList<GimmickResource>).GetField("resources", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		var entries = ((GimmickResource[])field.GetValue(list) ?? new GimmickResource[0]).ToList();
		var ids = new List<int>();
		for (int i = 0; i < gimmicks.Length; i += 2)
		{
			var gimmick = (GimmickResource)Activator.CreateInstance(typeof(GimmickResource), true);
			string path = GimmickCreator.GetPrefabPath((GIMMICK_TYPE)gimmicks[i]);
			SceneBuilder.Set(gimmick, "m_Id", (int)gimmicks[i]);
			SceneBuilder.Set(gimmick, "modelResource", new AssetBundleResource("", 0)); // no model: its prefab is all
			SceneBuilder.Set(gimmick, "prefabPath", path.Substring(0, path.LastIndexOf('/') + 1) + gimmicks[i + 1]);
			entries.Add(gimmick);
			ids.Add(gimmick.id);
		}
		field.SetValue(list, entries.ToArray());
		SceneBuilder.Set(resource, "gimmickIds", ids.ToArray());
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
