// Part of the engine stand-in: frame time, advanced by the frame loop.
namespace UnityEngine
{
	public static class Time
	{
		internal static float levelStart;
		static float frameDeltaTime;
		/// In a fixed step (FixedUpdate), the fixed step's time, as the engine gives it.
		public static float deltaTime { get { return fixedStep ? fixedDeltaTime : frameDeltaTime; } private set { frameDeltaTime = value; } }
		internal static bool fixedStep;
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			unscaledTime += seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
		}
		internal static void Restart()
		{
			frameCount = 0; unscaledTime = time = deltaTime = unscaledDeltaTime = levelStart = 0; timeScale = 1;
		}
	}
}
