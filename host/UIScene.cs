// The start: the UI scene's root objects (the managers and cameras its code looks up).
using UnityEngine;

public static class UIScene
{
	public static void Build()
	{
		SceneBuilder.Add("SceneManager", "SceneManager");
		GameServerStart.Build();
		SceneBuilder.AddEngine<Camera>("GUI").orthographic = true;
		SceneBuilder.AddEngine<Camera>("GUIPerspectiveCamera");
		SceneBuilder.AddEngine<Camera>("GUIClip").orthographic = true;
		SceneBuilder.AddEngine<Camera>("GUI/GUIBGManager").orthographic = true;
		SceneBuilder.Add("GUI/Mask", null);
		SceneBuilder.Add("GUI/GUIBGManager", "GUIBgManager");
		SceneBuilder.Add("GUIAtlasManager", "GUIAtlasManager");
		SceneBuilder.Add("GUI", "GUIManager");
	}
}
