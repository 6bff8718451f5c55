// Part of the engine stand-in: the application state, and level loads handed to the host's scene table.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// The application state here is fixed or freely settable. Level loads queue with the engine,
	/// and each log report reaches the one registered handler, except reports logged from inside
	/// that handler.
	/// </summary>
	public enum SystemLanguage { Japanese = 22, English = 10, Chinese = 6, Korean = 23, Unknown = 43 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static LogCallback logHandler;
		static bool reporting;
		static string dataRoot;

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static string version { get; set; } = "1.0.0";
		public static int targetFrameRate { get; set; } = -1;

		/// Local data folder; the GAME_DATA_DIR environment variable may point it elsewhere.
		static string Root
		{
			get
			{
				if (dataRoot == null)
					dataRoot = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "game-data");
				return dataRoot;
			}
		}
		static string Dir(string name) { string d = Path.Combine(Root, name); Directory.CreateDirectory(d); return d; }
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }

		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(name, true); }

		/// <summary>
		/// Only logs the address, where Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		public static void RegisterLogCallback(LogCallback handler) { logHandler = handler; }
		internal static void Report(string text, string stack, LogType type)
		{
			if (logHandler == null || reporting) return;
			reporting = true;
			try { logHandler(text, stack, type); }
			finally { reporting = false; }
		}
	}
}
