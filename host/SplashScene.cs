// The start: the Splash scene's root objects.
using UnityEngine;

public static class SplashScene
{
	/// Seconds the splash waits before it loads the next scene.
	public const float WaitSeconds = 1.0f;

	public static void Build()
	{
		// The splash draws through one of two cameras (portrait or landscape) and fades a white
		// mask sprite over its background.
		SceneBuilder.AddEngine<Camera>("SplashPortraitCamera");
		SceneBuilder.AddEngine<Camera>("SplashLandscapeCamera").orthographic = true;
		SceneBuilder.Add("SplashController", "SplashController",
			"portrait_camera", GameObject.Find("SplashPortraitCamera").camera,
			"landscape_camera", GameObject.Find("SplashLandscapeCamera").camera,
			"wait_sec", WaitSeconds);
	}
}
