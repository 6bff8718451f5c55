/*
 * Starts the scene black and fades the camera in over one second when the object wakes.
 */
using UnityEngine;

public class InitialCameraFade : MonoBehaviour
{
	[SerializeField]
	private Texture2D fullBlack;

	private void Awake()
	{
		Debug.LogWarning("StartFade");
		iTween.CameraFadeAdd(fullBlack);
		iTween.CameraFadeFrom(1.0f, 0.0f);
		// CameraFadeFrom with time 0 sets full opacity at once, then CameraFadeTo clears it over
		// one second.
		iTween.CameraFadeTo(0.0f, 1.0f);
	}
}
