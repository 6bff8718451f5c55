/*
 * Acts as a one-frame start-up screen. On Start it queues the talk portrait downloads when no
 * cookie is stored, then hands over to the opening menu and enables auto-rotation to all four
 * orientations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_Movie : EX2D_GUIController
{
	private static bool		m_PlayedAnimation = false;

	private readonly string[] REQ_DOWNLOAD_IMAGE_PATH = {
		"talk/erie_languid.png",
		"talk/erie_normal.png",
		"talk/erie_serious.png",
		"talk/erie_sleep.png",
		"talk/erie_smile.png",
		"talk/erie_kirakira.png",
		"talk/erie_smile2.png",
		"talk/erie_anger.png",
		"talk/erie_think.png",
		"talk/erie_surprise.png",
		"talk/boris_lough.png",
		"talk/boris_normal.png",
		"talk/boris_smile.png",
	};

	void Awake()
	{
		Singleton<Sounds>.I.PrepareUIBGM();
	}

	void Start()
	{
		LoadInitAssets();
		StartCoroutine(PlayVideoCoroutine());
	}

	void LoadInitAssets()
	{
		if (CookieManager.HasCookie()) {
			return;
		}
		for (var i = 0; i < REQ_DOWNLOAD_IMAGE_PATH.Length; i++) {			
			// The fourth argument grows by 0.4 per entry, from 0 for the first path to 4.8 for the
			// thirteenth.
			Singleton<HTTPRequest2>.I.LoadImage(REQ_DOWNLOAD_IMAGE_PATH[i], null, null, 0.4f * i, false);
		}
	}

	IEnumerator PlayVideoCoroutine()
	{
		// This static flag is true when a saved battle exists or the login is loading the lobby
		// scene.
		m_PlayedAnimation = BattleSaveHelper.HasKey(SerializeHelper.BATTLE_SAVE_DATA) || Singleton<LoginManager>.I.IsLoadingLobbyScene;

		// Waits one frame before switching menus.
		yield return null;

		var next = GUIManager.GetMenu<Menu_Opening>();
		next.OpenPanel("None");
		ClosePanel("None");

		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToLandscapeLeft = true;
		Native.unlockOrientation();
	}
		
	public override void OnOpened()
	{
		base.OnOpened();
	}

}
