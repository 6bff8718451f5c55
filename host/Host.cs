// The start: does the engine's part only. It fills the engine stand-in's scene table with the
// game's three scenes, loads the first one, runs the frame loop (the game asks for the next scene
// itself) and ends after a frame budget or once the game has settled.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	public const string FirstScene = "Splash";

	/// Fills the scene table, in the order of SceneManager.Scene.
	public static void Register()
	{
		Assembly.Load("Game"); // the game's classes, looked up by name by the scenes and placeholders
		Engine.Scenes.Clear();
		Engine.SceneOrder.Clear();
		// Folders of Resources that hold sounds rather than prefabs.
		Placeholder.FolderTypes["BGM"] = typeof(AudioClip);
		Placeholder.FolderTypes["SE"] = typeof(AudioClip);
		Placeholder.CompleteAsset = NameSounds;
		// The sound bundles the game downloads (the skills', each monster's, the six voices') hold the
		// clips their parameters name.
		foreach (Type bundled in typeof(AssetBundleSEParameter).Assembly.GetTypes().Where(t => typeof(AssetBundleSEParameter).IsAssignableFrom(t) && !t.IsAbstract))
			Placeholder.Bundles[((AssetBundleSEParameter)ScriptableObject.CreateInstance(bundled)).ASSETBUNDLE_URL] = SoundNames(bundled);
		foreach (FieldInfo voices in typeof(VoiceParameter).GetFields().Where(f => f.IsLiteral))
		{
			Placeholder.FolderTypes[(string)voices.GetRawConstantValue()] = typeof(AudioClip);
			Placeholder.Bundles[(string)voices.GetRawConstantValue()] = SoundNames(typeof(VoiceParameter));
		}
		// The battle's bundles (its logo animations) are asset maps, of no game class.
		Placeholder.FolderTypes["battle"] = typeof(AssetMap);
		Placeholder.ModelFolders.Add("battle");
		// The folder of Resources that holds models, which carry no game class.
		Placeholder.ModelFolders.Add("Model");
		// Every effect prefab carries an effect, which the effect manager pools and plays.
		Placeholder.FolderClasses["Effects"] = "EffectBase";
		// An effect whose code asks for its own class carries it (the combo and damage numbers, the
		// labels, the coin and treasure drops); a sling skill's trajectory and impact points carry their point.
		foreach (string effect in new[] { "Common_ComboLinkLabel ComboLinkLabelEffect", "Common_ComboNumbers ComboNumbers", "Common_DamageNumbers DamageNumbers",
			"Common_Weakness WeaknessEffect", "EmotionBalloon EmotionBalloon", "Coin_Drop DropItemEffect", "TreasureBoxGimmick DropItemEffect" })
			Placeholder.NamedClasses[effect.Split(' ')[0]] = effect.Split(' ')[1];
		Placeholder.Rules["EffectBase"] = c => {
			if (c.name == "SlingSkill_TrajectoryPoint" || c.name == "SlingSkill_ImpactPoint") Placeholder.Fill(c.gameObject.AddComponent(c.name.EndsWith("ImpactPoint") ? typeof(TrajectoryImpactPoint) : typeof(TrajectoryPoint)));
			// A beam effect holds its beams, children named "Beam", each a capsule: a piercing beam one ahead, a lightning cross four.
			for (int i = 0; i < (c.name.EndsWith("beam_effect") || c.name == "beam" ? 1 : c.name.EndsWith("_cross") ? 4 : 0); i++)
			{
				var beam = new GameObject("Beam");
				beam.transform.SetParent(c.transform, false);
				beam.transform.localRotation = Quaternion.Euler(0, 90 * i, 0);
				beam.AddComponent<CapsuleCollider>();
			}
		};
		// An effect the code asks for a game behaviour (its bullet, its beam's or sword's controller) carries it; a bullet flies as
		// a kinematic body on the sling skill layer, whose colliders alone it meets.
		Placeholder.Asked = (go, type) => {
			// An effect's model (its hand, its summoned monster) is drawn by a renderer and played by an animator.
			if ((typeof(Renderer).IsAssignableFrom(type) || type == typeof(Animator)) && !type.IsAbstract && go.GetComponent<EffectBase>() != null) return go.AddComponent(type);
			if (type.Assembly != typeof(EffectBase).Assembly || !typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(EffectBase).IsAssignableFrom(type)
				|| type.IsAbstract || go.GetComponentInParent<EffectBase>() == null) return null;
			Component bullet = Placeholder.Fill(go.AddComponent(type));
			if (!(bullet is SlingSkillBullet)) return bullet;
			go.AddComponent<SphereCollider>();
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.layer = LayerMask.NameToLayer("SlingSkillCollider");
			return bullet;
		};
		// A sticky bomb flies as a kinematic body whose collider is a trigger (its failure sets the body loose and the collider solid).
		Placeholder.Rules["StickyBomb"] = c => { c.gameObject.AddComponent<SphereCollider>().isTrigger = true; c.gameObject.AddComponent<Rigidbody>().isKinematic = true; };
		// An effect holds the parts its code reads by index (a sorcerer's bullet holder) or counts (one: a sword of a ring), each a blank
		// object a unit ahead of its centre.
		Placeholder.AskedChild = (parent, i) => {
			if (parent.GetComponent<EffectBase>() == null) return null;
			while (parent.GetChildCount() <= i)
			{
				var part = new GameObject(parent.name + "_" + parent.GetChildCount());
				part.transform.SetParent(parent, false);
				part.transform.localPosition = Vector3.forward;
			}
			return parent.GetChild(i);
		};
		// The project's physics: the sling skill layer meets no other layer.
		for (int layer = 0; layer < 32; layer++) if (layer != LayerMask.NameToLayer("SlingSkillCollider")) Physics.IgnoreLayerCollision(LayerMask.NameToLayer("SlingSkillCollider"), layer);
		// An effect can follow its owner (a chaser, idle unless given a target).
		Placeholder.Carries["EffectBase"] = new[] { typeof(Chaser) };
		// What the prefabs carry beside their class: the battle talk menu's frame turns with the
		// screen (the battle tutorial sets its type), and its speech text is wrapped to its width.
		Placeholder.Carries["Menu_TalkInGame"] = new[] { typeof(TwoTypePositionOrientationHandler) };
		Placeholder.Carries["SpeechText"] = new[] { typeof(TextMesh), typeof(TextWordWrapper) };
		// The scene's music source loops.
		Placeholder.Rules["Sounds"] = c => ((Sounds)c).m_BGMPlayer.loop = true;
		// A text helper sits on its text mesh.
		Placeholder.Carries["TextMeshHelper"] = new[] { typeof(TextMesh) };
		// A kind's variant prefab (a fire slime, a king mini dragon) carries the monster class its name holds.
		var monsters = typeof(CharacterBase).Assembly.GetTypes().Where(t => typeof(CharacterBase).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
		foreach (CHARA_TYPE kind in Enum.GetValues(typeof(CHARA_TYPE)))
		{
			string path = CharacterParameter.GetPrefabPath(kind), name = path.Substring(path.LastIndexOf('/') + 1);
			Type monster = monsters.Where(t => name.Contains(t.Name)).OrderByDescending(t => t.Name.Length).FirstOrDefault();
			if (Placeholder.GameType(name) == null && monster != null) Placeholder.NamedClasses[name] = monster.Name;
		}
		// The human prefabs carry the human classes: the king's shadow a human enemy (its parameter the
		// human enemy's), the friend a friendly human NPC.
		Placeholder.NamedClasses["KingShadow"] = "HumanEnemy";
		Placeholder.NamedClasses["NPCFriend"] = "FriendlyHumanNPC";
		// The event area point effect is its turn counter.
		Placeholder.NamedClasses["eventareapoint"] = "EventAreaPointUI";
		Placeholder.Complete = main => { Prefabs.Complete(main); TitlePrefabs.Complete(main); UIPrefabs.Buttons(main); };
		Add("Splash", SplashScene.Build);
		Add("UIScene", UIScene.Build);
		Add("Battle", BattleScene.Build);
		Add("Gacha", UIScene.Gacha);
		Add("ModelViewer", ToolScenes.ModelViewer);
		Add("StageEditor", ToolScenes.StageEditor);
	}
	/// The sound parameters (the battle's, the menus', the skills', a monster's, the voices') name
	/// each sound as the game's code asks for it (by its field's name), its clip a blank one under
	/// SE/ or in the parameter's bundle.
	public static void NameSounds(UnityEngine.Object asset)
	{
		if (asset is SEParameter || asset is VoiceParameter)
			foreach (string name in SoundNames(asset.GetType())) asset.GetType().GetField(name).SetValue(asset, name);
	}

	/// The sounds a sound parameter of the type names: its string fields.
	static string[] SoundNames(Type parameter)
	{
		return parameter.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType == typeof(string)).Select(f => f.Name).ToArray();
	}

	static void Add(string name, Action build)
	{
		Engine.Scenes[name] = build;
		Engine.SceneOrder.Add(name);
	}

	/// Starts afresh at the first scene and runs frames until maxFrames have run, the game quits or,
	/// once the game has nothing pending (no scene load, coroutine, delayed call or destroy), for
	/// settleFrames more frames. Returns the number of frames run. A start at Battle enters it as a
	/// quest start leaves it.
	public static int Run(int maxFrames, int settleFrames = 30, string firstScene = FirstScene)
	{
		Start(firstScene);
		int frames = 0, quiet = 0;
		while (frames < maxFrames && quiet < settleFrames && !Engine.QuitRequested)
		{
			string scene = Application.loadedLevelName;
			Step();
			frames++;
			quiet = Engine.Busy || scene != Application.loadedLevelName ? 0 : quiet + 1;
		}
		Engine.Quit();
		Console.WriteLine("[host] stopped after " + frames + " frames (" + Time.time.ToString("F2") + " s) in scene " + Application.loadedLevelName);
		return frames;
	}

	/// Starts the servers' stand-ins and the engine afresh at the first scene.
	public static void Start(string firstScene = FirstScene)
	{
		CoopServerStart.Run();
		GameServerStart.Run();
		Engine.Reset();
		Register();
		if (firstScene == "Battle") BattleScene.Enter(); else Engine.LoadScene(firstScene);
	}

	/// Runs one frame of the loop.
	public static void Step()
	{
		PlayerHand.Step();
		Engine.Step();
	}
}
