/*
 * Shows the startup splash while it prepares the UI scene. Awake runs the static packet
 * initialization. Start launches a coroutine that waits wait_sec, then loads UIScene
 * asynchronously with activation held back. After that it fades a white mask in over half a second
 * and lets the scene activate when the fade ends. Every frame, the portrait or landscape camera is
 * switched on to match the screen orientation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ゲーム開始時のスプラッシュコントローラ
/// </summary>
public class SplashController : MonoBehaviour
{
	[SerializeField]
	private exSprite white_mask;

	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField]
	private exSprite bg;
	/// <summary>
	/// カメラ
	/// </summary>
	/// <remarks>
	/// 縦、横、それぞれにスプラッシュ映像用カメラによる
	/// レンダリングを割り当てている。
	/// いずれか有効になるように交互に制御
	/// </remarks>
	[SerializeField]
	private Camera portrait_camera;
	[SerializeField]
	private Camera landscape_camera;
	/// <summary>
	/// 各機能強化機能初期化が終了するまでの待機量
	/// </summary>
	[SerializeField]
	private float wait_sec;

	private void Awake()
	{
		// 静的コンストラクタを呼び覚まし
		StaticInitializer.Initialize();
	}
	// Use this for initialization
	void Start()
	{
		OnRotationChange();
		Screen.orientation = ScreenOrientation.AutoRotation;
		StartCoroutine(BackGroundLoad());
	}

	/// <summary>
	/// 背景ロード
	/// </summary>
	/// <remarks>
	/// 事前にいくつかの機能強化機能を初期化しておく
	/// </remarks>
	private IEnumerator BackGroundLoad()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
		while (wait_sec > 0.0f)
		{
			wait_sec -= Time.deltaTime;
			yield return null;
		}
		// 次のシーンを読み込んでおく
		var async = Application.LoadLevelAsync("UIScene");
		async.allowSceneActivation = false; // 本体ロードは止める
		// While activation is held back, Unity stops progress at 0.9, so waiting for 0.8 ends once
		// loading is nearly done.
		while (async.progress < 0.8f)
		{
			yield return null;
		}
		// フェードアウトしてからシーンを有効にする
		iTween.ValueTo(white_mask.gameObject, iTween.Hash(
			"from", new Color(1.0f, 1.0f, 1.0f, 0.0f),
			"to", Color.white,
			"time", 0.5,
			"onupdate", (Action<Color>)((Color c) =>
			{
				white_mask.color = c;
			}),
			"oncomplete", (Action)(() =>
			{
				async.allowSceneActivation = true; // 本体ロードを再開
			})));
 	}
 
 	// Update is called once per frame
 	void Update()
 	{
		OnRotationChange();
 	}
 
	private void OnRotationChange()
	{
		switch (	
			Screen.orientation
			)
		{
			case ScreenOrientation.Portrait:
			case ScreenOrientation.PortraitUpsideDown:	
				portrait_camera.gameObject.SetActive(true);
				landscape_camera.gameObject.SetActive(false);
				break;
			case ScreenOrientation.LandscapeRight:
			case ScreenOrientation.LandscapeLeft:
			// Any orientation other than the two portrait values falls through to the landscape
			// camera.
			default:
				portrait_camera.gameObject.SetActive(false);
				landscape_camera.gameObject.SetActive(true);
				// ランドスケープ用のカメラ
				float ratio = (float)Screen.height / (float)Screen.width;
				// For example, a 1920x1080 landscape screen gives ratio 0.5625 and size 288, and a
				// 1024x768 screen gives ratio 0.75 and size 384.
				landscape_camera.orthographicSize = 288.0f * ratio / 0.5625f;
				break;
		}
	}
}
