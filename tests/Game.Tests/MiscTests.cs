using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiscTests
{
	[DebugCommand("misc-add", description = "adds two numbers", aliases = new[] { "madd" })]
	static int Add(int a, int b) { return a + b; }

	/// The debug console's steps: find every command by its attribute, then run one by name or
	/// alias. Run in a process of its own, as the test runner's own assemblies carry attributes
	/// that cannot be read.
	static void RunDebugCommands()
	{
		DebugCommand.Initialize_DebugCommand();
		Assert.Contains("misc-add", DebugCommand.GetCommands());
		Assert.Equal(5, DebugCommand.RunCommand("misc-add", new[] { "2", "3" }));
		Assert.Equal(7, DebugCommand.RunCommand("madd", new[] { "3", "4" }));
		Assert.Null(DebugCommand.RunCommand("no-such-command", new string[0]));
		Assert.Equal("misc-add <a> <b>/adds two numbers/Alias: madd", DebugCommand.GetCommandString("misc-add").Replace("\n", "/").Replace("\t", ""));
	}

	[Fact]
	public void DebugCommandIsFoundByItsAttributeAndRunByNameOrAlias()
	{
		Isolated.Run(typeof(MiscTests), nameof(RunDebugCommands));
	}

	/// Starts a battle as the UI scene does: its lasting managers hand the battle on, and the scene
	/// manager loads the Battle scene from the host's table; runs until the battle leaves SET_UP. Its
	/// network managers (the battle downloads its sound bundles) talk to the API stand-in.
	static void StartBattle(bool firstBattle)
	{
		Host.Register();
		SceneBuilder.Add("SceneManager", "SceneManager");
		SceneBuilder.Add("DataTransferManager", "DataTransferManager");
		SceneBuilder.Add("ResourceManager", "ResourceManager");
		GameServerStart.Run();
		GameServerStart.Build();
		Engine.Step();
		DataTransferManager.I.IsFirstBattle = firstBattle;
		SceneManager.I.Load(SceneManager.Scene.Battle);
		for (int i = 0; i < 300 && (BattleManager.I == null || BattleManager.I.State.CurrentStateNo == BATTLE_STATE.SET_UP); i++) Engine.Step();
		Assert.Equal(SceneManager.Scene.Battle, SceneManager.I.m_CurrentScene);
	}

	/// The battle's set-up prepares its music and switches the battle scene's Sounds to the battle
	/// track; the downloadable track is absent, so its built-in fallback plays on the BGM source.
	/// Twenty battle sound effects in a row each take a channel and end (their clips are empty), so
	/// the eight channels never fill; a looped one given a length ends after it.
	static void BattleStartSwitchesTheMusic()
	{
		StartBattle(false);
		Assert.Equal(BGMClips.BGM_Battle, Sounds.I.CurrentBGMId);
		Assert.Equal("BGM_Battle", Sounds.I.m_BGMPlayer.clip.name);
		Assert.True(Sounds.I.m_BGMPlayer.isPlaying);
		for (int i = 0; i < 20; i++)
		{
			AudioSource source = Sounds.I.PlayBattleSE("se_test_" + i, false);
			Assert.True(source.isPlaying);
			Engine.Step();
			Assert.False(source.isPlaying);
		}
		Assert.True(Sounds.I.m_BGMPlayer.isPlaying);
		// A looped sound given a length ends after it, though the music is turned off meanwhile.
		AudioSource loop = Sounds.I.PlaySE(Sounds.I.BattleSE.GetClip("se_test_loop"), 1f, 1f, true, 0.1f);
		Sounds.I.BGMEnabled = false;
		for (int i = 0; i < 30; i++) Engine.Step();
		Assert.False(loop.isPlaying);
	}

	[Fact]
	public void BattleStartSwitchesToTheBattleMusic()
	{
		Isolated.Run(typeof(MiscTests), nameof(BattleStartSwitchesTheMusic));
	}

	/// The first battle (no battle data) takes the tutorial party and battle the scene holds, queues
	/// the opening tutorial and sets up to its first phase; as the battle moves to the phase's start,
	/// the opening's first step suspends the battle and talks; a tap after the talk passes the step
	/// and the battle resumes in that state.
	static void FirstBattleRunsTheOpeningTutorialStep()
	{
		StartBattle(true);
		Assert.Equal(BGMClips.BGM_Boss, Sounds.I.CurrentBGMId);
		Assert.True(TutorialManager.I.TutorialEnabled);
		for (int i = 0; i < 600 && !TutorialManager.I.IsRunning; i++) Engine.Step();
		Assert.Equal(3, StageObjectManager.I.Players.Count());
		Assert.Contains("TUTORIAL_01_OPENING", TutorialManager.I.CurrentQueue.talkKeyStrings);
		var talk = GUIManager.GetMenu<Menu_TalkInGame>();
		Assert.Equal(BATTLE_STATE.SUSPEND, BattleManager.I.State.CurrentStateNo);
		Assert.Equal(EX2D_GUIController.State.Opened, talk.GetState());
		for (int i = 0; i < 600 && talk.IsTalking; i++) Engine.Step();
		Assert.False(talk.IsTalking);

		Input.ButtonsHeld.Add(0);
		Engine.Step();
		Input.ButtonsHeld.Clear();
		for (int i = 0; i < 5; i++) Engine.Step();
		Assert.False(TutorialManager.I.IsRunning);
		Assert.Empty(TutorialManager.I.TutorialParams);
		Assert.Equal(BATTLE_STATE.PHASE_START, BattleManager.I.State.CurrentStateNo);
	}

	[Fact]
	public void FirstBattleRunsTheFirstTutorialStep()
	{
		Isolated.Run(typeof(MiscTests), nameof(FirstBattleRunsTheOpeningTutorialStep));
	}

	/// The developer tools open as their scenes would: the model viewer, with no models kept, loads
	/// its default (the mannequin's, with its default weapon) onto its skeleton and shows the weapon
	/// in its place; the stage editor's root clears its lists and removes itself on its first frame.
	static void OpenTheTools()
	{
		Host.Register();
		Engine.LoadScene("ModelViewer");
		for (int i = 0; i < 10; i++) Engine.Step();
		SSB_PlayerSkeleton skeleton = SSB_ModelViewer.I.skeleton;
		Assert.Equal("b_0001_m1", skeleton.CharaModel.GetBodyModelPath());
		GameObject weapon = skeleton.CacheGenerator.GetWeaponObject();
		Assert.Equal("w_b_1001_03", weapon.name.Replace("(Clone)", ""));
		Assert.True(weapon.activeSelf);
		Assert.False(skeleton.gameObject.activeSelf);
		Assert.Equal(new Vector3(0.5f, 0.3f, -5f), weapon.transform.position);

		Engine.LoadScene("StageEditor");
		Assert.NotNull(GameObject.Find("StageEditor/Root"));
		Engine.Step();
		Assert.Null(GameObject.Find("StageEditor/Root"));
		Assert.NotNull(GameObject.Find("StageEditor"));
	}

	[Fact]
	public void TheModelViewerAndStageEditorOpen()
	{
		Isolated.Run(typeof(MiscTests), nameof(OpenTheTools));
	}

	/// The model viewer's controls, as a developer uses them: other models typed into its Head, Body
	/// and Weapon fields and "Reload Model" build them onto its skeleton and keep them for its next
	/// start, its T and U keys play the transformable glove's transformation and its way back; "Show
	/// Chara" shows the character, whose first slider moves it, and a motion plays on the animator
	/// its controller is set on; "Show Weapon" shows the weapon again.
	static void UseTheViewersControls()
	{
		Host.Register();
		Engine.LoadScene("ModelViewer");
		for (int i = 0; i < 10; i++) Engine.Step();
		SSB_ModelViewer viewer = SSB_ModelViewer.I;
		foreach (var typed in new[] { (0, "h_0002_f1"), (1, "b_0003_f1_1_1"), (2, "w_g_0004") }) GUI.Type(typed.Item1, typed.Item2);
		GUI.Press("Reload Model");
		for (int i = 0; i < 10; i++) Engine.Step();
		Assert.Equal("h_0002_f1", PlayerPrefs.GetString("head"));
		GameObject weapon = viewer.skeleton.CacheGenerator.GetWeaponObject();
		Assert.Equal("w_g_0004", weapon.name.Replace("(Clone)", ""));
		Assert.True(weapon.activeSelf);
		// The transformation goes on into its loop.
		Animator trans = SceneBuilder.Get<Animator>(weapon.GetComponent<WeaponTransAnimator>(), "m_Animator");
		Action<KeyCode> press = key => { Input.KeysUp.Add(key); Engine.Step(); Input.KeysUp.Clear(); };
		press(KeyCode.T);
		Assert.True(trans.GetCurrentAnimatorStateInfo(0).IsName("Trans"));
		UiTests.Until(() => trans.GetCurrentAnimatorStateInfo(0).IsName("TransLoop"), 5);
		Assert.True(trans.GetCurrentAnimatorStateInfo(0).IsName("TransLoop"));
		press(KeyCode.U);
		Assert.True(trans.GetCurrentAnimatorStateInfo(0).IsName("Untrans"));

		GUI.Press("Show Chara");
		for (int i = 0; i < 10; i++) Engine.Step();
		Assert.True(viewer.skeleton.gameObject.activeSelf);
		Assert.False(viewer.skeleton.CacheGenerator.GetWeaponObject().activeSelf);
		Assert.Equal(new Vector3(-0.1f, 0f, -5f), viewer.skeleton.transform.position);
		GUI.Drag(0, 1.5f);
		Engine.Step();
		Assert.Equal(new Vector3(1.5f, 0f, -5f), viewer.skeleton.transform.position);

		Animator animator = SceneBuilder.Get<Animator>(viewer, "skeletonAnim");
		Assert.Same(viewer.skeletonController, animator.runtimeAnimatorController);
		typeof(SSB_ModelViewer).GetMethod("PlayAnim", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(viewer, new object[] { Animator.StringToHash("Attack") });
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"));

		GUI.Press("Show Weapon");
		for (int i = 0; i < 10; i++) Engine.Step();
		Assert.False(viewer.skeleton.gameObject.activeSelf);
		Assert.True(viewer.skeleton.CacheGenerator.GetWeaponObject().activeSelf);

		Engine.LoadScene("ModelViewer");
		for (int i = 0; i < 10; i++) Engine.Step();
		Assert.Equal("b_0003_f1_1_1", SSB_ModelViewer.I.skeleton.CharaModel.GetBodyModelPath());
	}

	[Fact]
	public void TheModelViewersControlsLoadKeepShowAndMoveModels()
	{
		Isolated.Run(typeof(MiscTests), nameof(UseTheViewersControls));
	}
}
