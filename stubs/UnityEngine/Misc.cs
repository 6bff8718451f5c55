// Part of the engine stand-in: asset bundles, debug drawing, settings and device services, as plain holders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// A bundle made from bytes holds no assets here: loads from it give blank placeholders by name;
	/// one downloaded from a path the host describes holds the assets it names for it.
	public class AssetBundle : Object
	{
		public byte[] bytes;
		/// The path of a bundle the host describes (see Placeholder.Bundles), else null.
		string path;
		public Object mainAsset { get { return new TextAsset { bytes = bytes ?? new byte[0] }; } }
		internal static AssetBundle CreateFromMemoryImmediate(byte[] data) { return new AssetBundle { bytes = data }; }
		/// A bundle downloaded from the url: one the host describes if the url names its path.
		internal static AssetBundle CreateFromMemoryImmediate(byte[] data, string url)
		{
			string file = url.Split('?')[0];
			return new AssetBundle { bytes = data, path = Placeholder.Bundles.Keys.FirstOrDefault(p => file.EndsWith("/" + p) || file.Contains("/" + p + ".")) };
		}
		public static AssetBundleCreateRequest CreateFromMemory(byte[] data)
		{
			return new AssetBundleCreateRequest { assetBundle = CreateFromMemoryImmediate(data), isDone = true, progress = 1 };
		}
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return path == null ? Resources.Load(name, type) : Contains(name) ? Resources.Load(path + "/" + name, type) : null; }
		public bool Contains(string name) { return path != null && Placeholder.Bundles[path].Contains(name); }
		public Object[] LoadAll() { return new Object[0]; }
		public Object[] LoadAll(Type type) { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
	public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
	public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class QualitySettings
	{
		static int level;
		public static int antiAliasing { get; set; }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

}
