// The start: the Battle scene's root objects (the managers and cameras its code looks up).
using System.Collections.Generic;
using UnityEngine;

public static class BattleScene
{
	public static void Build()
	{
		SceneBuilder.AddEngine<Camera>("Camera").tag = "MainCamera";
		SceneBuilder.AddEngine<Camera>("GUI").orthographic = true;
		SceneBuilder.AddEngine<Camera>("GUI/DialogCamera").orthographic = true;
		SceneBuilder.Add("GUI/Menu", null);
		// The battle's menus (face, talk, phase dialogs) load by their class names, as in UIScene.
		SceneBuilder.Add("GUI", "GUIManager",
			"m_MenuPrefabs", UIScene.MenuGroups("Menu"),
			"m_URLSetList", new List<URLSet>(),
			"m_DefaultPanelName", "",
			"m_CommonDialogPrefab", Resources.Load("Prefabs/UI/Dialog/Dialog", typeof(GameObject)),
			"m_CommonDialogCamera", GameObject.Find("GUI/DialogCamera").camera);
		SceneBuilder.Add("OrientationManager", "OrientationManager");
		SceneBuilder.Add("Sounds", "Sounds");
		SceneBuilder.Add("BuffUIRoot", null);
		// The battle's singletons; BattleManager finds the stage object manager and the screen
		// wipe on its own object.
		SceneBuilder.Add("BattleManager", "StageObjectManager");
		SceneBuilder.Add("BattleManager", "ScreenWipe");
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
		SceneBuilder.Add("BattleManager", "BattleManager");
	}
}
