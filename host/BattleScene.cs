// The start: the Battle scene's root objects (the managers and cameras its code looks up).
using UnityEngine;

public static class BattleScene
{
	public static void Build()
	{
		SceneBuilder.AddEngine<Camera>("Camera").tag = "MainCamera";
		SceneBuilder.AddEngine<Camera>("GUI").orthographic = true;
		// The battle's menus (the in-game face, dialogs), loaded by class name as in the UI scene.
		SceneBuilder.Add("GUI", "GUIManager", "m_MenuPrefabs", UIScene.MenuGroups("Menu"), "m_URLSetList", new System.Collections.Generic.List<URLSet>());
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
