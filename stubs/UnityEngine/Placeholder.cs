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

		/// The game class of that name from the loaded assemblies, or null.
		public static Type GameType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Object).Assembly && !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
			return types[name] = t;
		}

		/// The asset type of an untyped load under a top folder that holds no prefabs (e.g. "BGM"
		/// holds audio clips), as the host describes the project's folders.
		public static readonly Dictionary<string, Type> FolderTypes = new Dictionary<string, Type>();

		internal static Object Asset(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Type game = GameType(name);
			Type folder;
			if (type == typeof(Object) && game == null && path.Contains("/") && FolderTypes.TryGetValue(path.Substring(0, path.IndexOf('/')), out folder)) type = folder;
			if (type == typeof(Object)) type = game != null && !typeof(Component).IsAssignableFrom(game) ? game : typeof(GameObject);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				bool outer = Engine.MakingAsset;
				Engine.MakingAsset = true;
				try
				{
					var go = new GameObject(name);
					if (game != null && typeof(Component).IsAssignableFrom(game)) Fill(go.AddComponent(game));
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

		/// Runs body making assets: the objects it creates are prefab contents, not scene objects
		/// (for a host that carries what a prefab the project lacks would hold).
		public static void Assets(Action body)
		{
			bool outer = Engine.MakingAsset;
			Engine.MakingAsset = true;
			try { body(); }
			finally { Engine.MakingAsset = outer; }
		}

		/// Fills the component's unset serialized object fields with blank objects; returns it.
		public static Component Fill(Component c) { Fill(c, 0); return c; }

		/// Fills unset serialized fields: object fields with blank objects, arrays and lists empty (as
		/// the engine never leaves a serialized array or list null).
		static T Fill<T>(T c, int depth) where T : Object
		{
			if (depth > 2) return c;
			for (Type type = c.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					if (f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Blank(ft, f.Name, c is Component ? (c as Component).transform : null, depth));
				}
			return c;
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
				return Fill(go.AddComponent(type), depth + 1);
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return BlankWithArgs(type, name);
			Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? Fill(ScriptableObject.CreateInstance(type), depth + 1) : (Object)Activator.CreateInstance(type, true);
			o.name = name;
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
