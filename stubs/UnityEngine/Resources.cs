// Part of the engine stand-in: assets loaded by name. The project holds no asset files, so each
// load gives a blank placeholder (see Placeholder), the same one for the same path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			// A bundle the game downloads is none of the project's resources.
			if (Placeholder.Bundles.ContainsKey(path)) return null;
			// A prefab is one asset whatever type it is asked for.
			var prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) ? Load(path) as GameObject : null;
			Object found = prefab == null || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
			if (found != null) return found;
			string key = path + "|" + type.FullName;
			Object o;
			if (!loaded.TryGetValue(key, out o) || o == null) loaded[key] = o = Placeholder.Asset(path, type);
			return o;
		}
		public static Object LoadAssetAtPath(string path, Type type) { return Load(path, type); }
		public static void UnloadAsset(Object asset) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
	}
}
