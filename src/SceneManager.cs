/*
 * Persists across scenes and switches among Splash, UIScene and Battle by asynchronously loading
 * the level named after the enum value. Before loading, it swaps GUI atlases. For UIScene it also
 * adds handlers that other GUI managers can invoke once they initialize; for other scenes it
 * clears them. m_CurrentScene changes only after the level finishes loading.
 */
using UnityEngine;
using System.Collections;
using System;

public class SceneManager : Singleton<SceneManager> {
	public enum Scene {
		Splash,
		UIScene,
		Battle,
	}

	public Scene m_CurrentScene = Scene.UIScene;
	public bool m_LoadedUISceneFromBattle = false;
	public bool m_IsCleared = false;
	private SceneSettingModel m_SceneSettingModel;

	public SceneSettingModel SceneSettingModel{
		get{ return m_SceneSettingModel;}
	}
	
	
	public Action OnGUIBgManagerIntialized;
	public Action OnGUIManagerIntialized;

	protected override void Initialize()
	{
	}

	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
		m_CurrentScene = Scene.UIScene;
	}

	void Update()
	{
	}

	public void Load(Scene name, SceneSettingModel model = null) {
		Debug.Log("start scene load " + name);
		StartCoroutine(coroutine(name));
		// A null model keeps the previously stored one instead of clearing it.
		if (model != null) {
			m_SceneSettingModel = model;
		}
	}

	/// <summary>
	/// The flag is set only for loads of UIScene that come from Battle.
	/// </summary>
	private IEnumerator coroutine(Scene name) {
		m_LoadedUISceneFromBattle = (name == Scene.UIScene && Application.loadedLevelName == Scene.Battle.ToString());
		if (name == Scene.UIScene) {
			
			// Handlers are appended with +=, so each UIScene load without a Battle load in between
			// adds another copy of these handlers.
			OnGUIBgManagerIntialized += () => {
				Singleton<GUIBgManager>.I.FadeOut4Quest();
			};
			OnGUIManagerIntialized += () => {
				StartCoroutine(OnGUIManagerIntializedImpl());
			};
			if (Singleton<GUIAtlasManager>.I != null) {
				Singleton<GUIAtlasManager>.I.UnloadAtlases(Scene.Splash);
				Singleton<GUIAtlasManager>.I.LoadAtlases(Scene.UIScene);
				Singleton<GUIAtlasManager>.I.UnloadAtlases(Scene.Battle);
			}
		}
		else {
			// Loading any non-UI scene drops every handler added by earlier UIScene loads.
			OnGUIBgManagerIntialized = null;
			OnGUIManagerIntialized = null;
			if (Singleton<GUIAtlasManager>.I != null) {
				Singleton<GUIAtlasManager>.I.UnloadAtlases(Scene.UIScene);
				Singleton<GUIAtlasManager>.I.LoadAtlases(Scene.Battle);
			}
		}

		// The enum value's name is used as the level name, so each value must match a scene name
		// in the build.
		AsyncOperation async = Application.LoadLevelAsync(name.ToString());
		yield return async;
		
		m_CurrentScene = name;
	}

	private IEnumerator OnGUIManagerIntializedImpl() {
		
		Singleton<GUIBgManager>.I.FadeOut4Quest();
		
		yield return new WaitForEndOfFrame();
		// Each step waits for the end of a frame, so the opening panel opens one frame after the
		// fade starts.
		GUIManager.GetMenu<Menu_Opening>().OpenPanel("None", true);

		yield return new WaitForEndOfFrame();
		

	}

	public void ClearSceneSettingModel()
	{
		m_SceneSettingModel = null;
	}
} // SceneManager
