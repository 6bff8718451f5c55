// Part of the engine stand-in: the screen (a fixed size unless a caller turns it; a locked screen stands
// in its orientation's; under auto-rotation it answers the orientation its size stands in) and the input
// devices (no touches or keys unless a caller sets them; the location on only where a setting gives its place).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		static int deviceWidth = 1136, deviceHeight = 640;
		/// The screen's size: the device's as a caller turns it (its width and height swapped); a screen locked to an orientation
		/// stands in it whichever way the device is held (the engine turns it there).
		public static int width { get { return orientationSet == ScreenOrientation.AutoRotation ? deviceWidth : Upright ? Mathf.Min(deviceWidth, deviceHeight) : Mathf.Max(deviceWidth, deviceHeight); } set { deviceWidth = value; } }
		public static int height { get { return orientationSet == ScreenOrientation.AutoRotation ? deviceHeight : Upright ? Mathf.Max(deviceWidth, deviceHeight) : Mathf.Min(deviceWidth, deviceHeight); } set { deviceHeight = value; } }
		static bool Upright { get { return orientationSet == ScreenOrientation.Portrait || orientationSet == ScreenOrientation.PortraitUpsideDown; } }
		static ScreenOrientation orientationSet = ScreenOrientation.LandscapeLeft;
		/// The orientation set; under auto-rotation the one the screen stands in (as a device does).
		public static ScreenOrientation orientation
		{
			get { return orientationSet != ScreenOrientation.AutoRotation ? orientationSet : width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
			set { orientationSet = value; }
		}
		public static int sleepTimeout { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None, Backspace = 8, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2 }

	public static class Input
	{
		/// Touches of the current frame; empty unless a caller sets them.
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		/// Mouse buttons and keys held this frame, pressed this frame and released this frame.
		public static readonly HashSet<int> ButtonsHeld = new HashSet<int>(), ButtonsDown = new HashSet<int>(), ButtonsUp = new HashSet<int>();
		public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>(), KeysDown = new HashSet<KeyCode>(), KeysUp = new HashSet<KeyCode>();
		public static bool GetMouseButton(int b) { return ButtonsHeld.Contains(b); }
		public static bool GetMouseButtonDown(int b) { return ButtonsDown.Contains(b); }
		public static bool GetMouseButtonUp(int b) { return ButtonsUp.Contains(b); }
		public static bool GetKey(KeyCode k) { return KeysHeld.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return KeysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return KeysUp.Contains(k); }
		public static bool GetKey(string k) { return false; }
		public static bool GetKeyDown(string k) { return false; }
		public static bool GetKeyUp(string k) { return false; }
		public static bool GetButtonDown(string name) { return false; }
		public static float GetAxis(string name) { return 0; }
		public static LocationService location { get; } = new LocationService();
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public class LocationService
	{
		public LocationServiceStatus status { get { return LocationServiceStatus.Stopped; } }
		/// The device's location is on where the setting GAME_LOCATION gives its place ("latitude,longitude").
		public bool isEnabledByUser { get { return !string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("GAME_LOCATION")); } }
		public void Start() { }
		public void Stop() { }
	}
}
