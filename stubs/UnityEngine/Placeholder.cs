// Part of the engine stand-in: blank placeholders for prefabs and assets the project does not hold.
// A prefab is a GameObject carrying the game class of its name (when there is one); serialized
// object fields of its components are filled with blank objects of the right type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Placeholder
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// The game class of that name from the loaded assemblies (else one whose name differs only in
		/// case, as the editor's file names do), or null.
		public static Type GameType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Object).Assembly && !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.Where(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && typeof(Object).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition)
				.OrderBy(x => x.Name == name ? 0 : 1).FirstOrDefault();
			return types[name] = t;
		}

		/// The asset type of an untyped load under a folder (or at a path) that holds no prefabs
		/// (e.g. "BGM" holds audio clips), or the class that its prefabs carry when they are not
		/// named after one, as the host describes the project's folders.
		public static readonly Dictionary<string, Type> FolderTypes = new Dictionary<string, Type>();

		/// Adds to a prefab of a game class (given its filled component) what the project's prefab
		/// holds beside it, as the host describes the prefabs (nothing unless it does).
		public static Action<Component> Complete = main => { };

		internal static Object Asset(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Type game = GameType(name);
			string key = FolderTypes.Keys.Where(k => path.StartsWith(k + "/") || path == k).OrderByDescending(k => k.Length).FirstOrDefault();
			if (key != null && typeof(Component).IsAssignableFrom(FolderTypes[key])) game = game ?? FolderTypes[key];
			else if (key != null && type == typeof(Object)) { type = FolderTypes[key]; game = null; }
			if (type == typeof(Object)) type = game != null && !typeof(Component).IsAssignableFrom(game) ? game : typeof(GameObject);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				bool outer = Engine.MakingAsset;
				Engine.MakingAsset = true;
				try
				{
					var go = new GameObject(name);
					if (game != null && typeof(Component).IsAssignableFrom(game)) Complete(Fill(go.AddComponent(game)));
					if (type == typeof(GameObject)) return go;
					return go.GetComponent(type) ?? (type.IsAbstract ? null : Fill(go.AddComponent(type)));
				}
				finally { Engine.MakingAsset = outer; }
			}
			if (game != null && type.IsAssignableFrom(game)) type = game;
			else if (type.IsAbstract) type = null;
			if (type == null) return null;
			return Blank(type, name, null, 0);
		}

		/// Fills the component's unset serialized object fields with blank objects; returns it.
		public static Component Fill(Component c) { Fill(c, 0); return c; }

		static Component Fill(Component c, int depth)
		{
			if (depth <= 2) Fill((Object)c, c.transform, depth);
			return c;
		}

		/// Sets the object's unset serialized fields as the engine's serializer leaves them: strings
		/// empty, arrays and lists empty, and (on a component) object fields blank objects.
		static void Fill(Object c, Transform parent, int depth)
		{
			for (Type type = c.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					if (f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (typeof(Object).IsAssignableFrom(ft) && parent != null) f.SetValue(c, Blank(ft, f.Name, parent, depth));
				}
		}

		/// A blank object of the type: a child object for a GameObject or component, else a bare instance.
		static Object Blank(Type type, string name, Transform parent, int depth)
		{
			if (type == typeof(GameObject) || type == typeof(Transform) || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract && type != typeof(Component)) return null;
				var go = new GameObject(name);
				if (parent != null) go.transform.SetParent(parent, false);
				if (type == typeof(GameObject)) return go;
				if (type == typeof(Transform) || type == typeof(Component)) return go.transform;
				Component blank = Fill(go.AddComponent(type), depth + 1);
				Complete(blank);
				return blank;
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return BlankWithArgs(type, name);
			Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
			o.name = name;
			Fill(o, null, depth);
			return o;
		}
		static Object BlankWithArgs(Type type, string name)
		{
			Object o = null;
			if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
			if (o != null) o.name = name;
			return o;
		}
	}
}
