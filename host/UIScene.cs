// The start: the UI scene's root objects (the managers and cameras its code looks up).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class UIScene
{
	public static void Build()
	{
		UIPrefabs.Register();
		LightmapSettings.lightmaps = new[] { new LightmapData() };
		SceneBuilder.Add("SceneManager", "SceneManager");
		SceneBuilder.Add("Sounds", "Sounds");
		SceneBuilder.Add("ResourceManager", "ResourceManager");
		GameServerStart.Build();
		Camera gui = SceneBuilder.AddEngine<Camera>("GUI");
		gui.orthographic = true;
		gui.transform.position = new Vector3(0, 0, -100); // its cameras stand back from the plane where the menus are made (the origin), which their place below it keeps
		SceneBuilder.AddEngine<Camera>("GUIPerspectiveCamera");
		SceneBuilder.AddEngine<Camera>("GUIClip").orthographic = true;
		SceneBuilder.AddEngine<Camera>("GUI/GUIBGManager").orthographic = true;
		SceneBuilder.AddEngine<exSpriteBorder>("GUI/Mask"); // the transitions' fade
		SceneBuilder.Add("GUI/GUIBGManager", "GUIBgManager", "m_Background", SceneBuilder.Add("GUI/GUIBGManager/Background", "exSprite"));
		SceneBuilder.Add("GUIAtlasManager", "GUIAtlasManager");
		SceneBuilder.AddEngine<Camera>("GUI/DialogCamera").orthographic = true;
		SceneBuilder.Add("GUI/Menu", null).transform.localPosition = new Vector3(0, 0, 100); // the menus stand in front of the GUI camera, which touches them through its rays
		// GUIManager loads every menu by its class name from the menu list of its one group "Menu";
		// the prefab is the stand-in's placeholder carrying that class. The common dialog is made
		// from its prefab in Initialize and drawn by its own camera. The first panel is the movie,
		// which hands on to the title (Menu_Opening).
		AddGUIManager("Menu_Movie");
		SceneBuilder.Add("LayerActivator", "LayerActivator"); // the stack of layers the menus push and pop (a layer's back key pops)
		SceneBuilder.Add("ShopReceiver", "ShopReceiver");
		// The receiver the app's Java Facebook helper answers; that helper's stand-in: no one signs in
		// here, so a login answers an error.
		SceneBuilder.Add("FacebookReceiver", "FacebookReceiver");
		AndroidJavaObject.Classes[Property.BundleIdentifier + ".FacebookHelper"] = (method, args) => {
			if (method == "login") GameObject.Find("FacebookReceiver").SendMessage("OnLoginCompleted", "{\"error\":\"not signed in\"}");
		};
		// The location manager, which the app's Java helper answers with the device's place (the setting
		// GAME_LOCATION, "latitude,longitude"; the engine's location is off without it).
		SceneBuilder.Add("LocationManager", "LocationManager");
		AndroidJavaObject.Classes[Property.BundleIdentifier + ".AppHelper"] = (method, args) => {
			string[] place = (Environment.GetEnvironmentVariable("GAME_LOCATION") ?? "").Split(',');
			if (method == "startLocationUpdate" && place.Length == 2)
				GameObject.Find("LocationManager").SendMessage("LocationChanged", "{\"lat\":\"" + place[0].Trim() + "\",\"lon\":\"" + place[1].Trim() + "\"}");
		};
		SceneBuilder.Add("CharacterManager", "CharacterManager");
		SceneBuilder.Add("OrientationManager", "OrientationManager", "m_GUICamera", GameObject.Find("GUI").camera); // it sizes the GUI camera to the screen's orientation
		UITutorial.Build();
		TalkEvents.Build();
		// The scene's tutorial manager holds no arrow or frame: it loads their prefabs.
		Component tutorial = SceneBuilder.Add("UITutorialManager", "UITutorialManager");
		foreach (string loaded in new[] { "m_Arrow", "m_ArrowSprite", "m_Frame", "m_FrameSprite" }) SceneBuilder.Set(tutorial, loaded, null);
		SceneBuilder.Add("GameString", "GameString");
		SceneBuilder.Add("LocalizationManager", "LocalizationManager"); // the language a talk's lines and names are read in
		SceneBuilder.Add("DataTransferManager", "DataTransferManager");
		SceneBuilder.Add("LoadingTipsWindow", "LoadingTipsWindow");
		TitlePrefabs.Scene();
	}

	/// The gacha's scene, added to the UI scene: its root holding the gacha's controller (and the
	/// fade it draws), the background's stand (its weapon stands' motions) and model root, and the camera controller with its camera and motion.
	public static void Gacha()
	{
		SceneBuilder.Add("GachaRoot/GachaController", "GachaController");
		SceneBuilder.AddEngine<MeshRenderer>("GachaRoot/GachaController/Fade");
		foreach (string stand in new[] { "gacha_weapon_anim", "gacha_smallweapon_anim" })
			SceneBuilder.AddEngine<Animation>("GachaRoot/gacha_background/loc_root/stand_loc/" + stand);
		SceneBuilder.Add("GachaRoot/gacha_background/model_root", null);
		SceneBuilder.Add("GachaRoot/CameraController", "GachaCamera");
		SceneBuilder.AddEngine<Animation>("GachaRoot/CameraController");
	}

	/// The GUI manager with every menu of the game, its common dialog drawn by the dialog camera, and
	/// the men's and women's UI motions, one animator controller for each UI motion type.
	internal static void AddGUIManager(string defaultPanel)
	{
		Func<RuntimeAnimatorController[]> motions = () => Enum.GetValues(typeof(UI_MOTION_TYPE)).Cast<UI_MOTION_TYPE>().Select(m => new RuntimeAnimatorController()).ToArray();
		SceneBuilder.Add("GUI", "GUIManager",
			"m_MenuPrefabs", MenuGroups("Menu"),
			"m_URLSetList", new List<URLSet>(),
			"m_DefaultPanelName", defaultPanel,
			"m_CommonDialogPrefab", Resources.Load("Prefabs/UI/Dialog/Dialog", typeof(GameObject)),
			"m_CommonDialogCamera", GameObject.Find("GUI/DialogCamera").camera,
			"m_MenAnimatorContrioller", motions(),
			"m_WomenAnimatorContrioller", motions());
	}

	/// One group holding the name of every menu class of the game.
	static Array MenuGroups(string name)
	{
		Type manager = Placeholder.GameType("GUIManager");
		Type menu = Placeholder.GameType("EX2D_GUIController");
		if (manager == null || menu == null) return null;
		Type groupType = manager.GetNestedType("MenuGroup");
		string[] names = menu.Assembly.GetTypes().Where(t => menu.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType).Select(t => t.Name).OrderBy(n => n).ToArray();
		object group = Activator.CreateInstance(groupType);
		SceneBuilder.Set(group, "m_Name", name);
		SceneBuilder.Set(group, "m_PrefabNames", names);
		SceneBuilder.Set(group, "m_Prefabs", new GameObject[names.Length]);
		Array groups = Array.CreateInstance(groupType, 1);
		groups.SetValue(group, 0);
		return groups;
	}
}
