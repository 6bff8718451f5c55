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
			t = GameTypes().FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
			return types[name] = t;
		}

		static IEnumerable<Type> GameTypes()
		{
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Object).Assembly && !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } });
		}

		/// The game class a prefab field is named after ("m_EquipScrollView_Prefab": Equip_ScrollView), or null.
		static Type Named(string name)
		{
			Func<string, string> plain = n => n.Replace("_", "").ToLowerInvariant();
			string key = plain(name.StartsWith("m_") ? name.Substring(2) : name);
			Type t;
			if (named.TryGetValue(key, out t)) return t;
			if (key.Length == 0) return null;
			t = GameTypes().FirstOrDefault(x => plain(x.Name) == key && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
			return named[key] = t;
		}
		static readonly Dictionary<string, Type> named = new Dictionary<string, Type>();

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
					Action<Component> rule;
					if (game != null && typeof(Component).IsAssignableFrom(game)) Fill(go.AddComponent(game));
					else if (Rules.TryGetValue("GameObject", out rule)) rule(go.transform);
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
			if (depth <= 2) FillFields(c, c.GetType(), c.transform, depth);
			Action<Component> rule;
			for (Type type = c.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
				if (Rules.TryGetValue(type.Name, out rule)) rule(c);
			if (Rules.TryGetValue("*", out rule)) rule(c);
			return c;
		}

		/// What a prefab of the project would carry beside its class's fields (child objects,
		/// companion components), by class name ("*": every class; "GameObject": a prefab with no
		/// class, given its transform), as the host describes the project's prefabs.
		public static readonly Dictionary<string, Action<Component>> Rules = new Dictionary<string, Action<Component>>();

		/// Serialized fields come back as the engine loads them: object fields blank objects,
		/// arrays and lists empty, and plain serializable classes made with their own fields filled.
		static void FillFields(object o, Type top, Transform parent, int depth)
		{
			for (Type type = top; type != null && type.Assembly != typeof(Object).Assembly && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					if (f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					// A component field is the object's own component of that type where it carries one.
					else if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform) && parent != null && parent.GetComponent(ft) != null && parent.GetComponent(ft) != o) f.SetValue(o, parent.GetComponent(ft));
					else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(o, Blank(ft, f.Name, parent, depth));
					else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !ft.IsGenericType && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly && depth < 3 && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object plain = Activator.CreateInstance(ft);
						FillFields(plain, ft, parent, depth + 1);
						f.SetValue(o, plain);
					}
				}
		}

		/// A blank object of the type: a child object for a GameObject or component, else a bare instance.
		static Object Blank(Type type, string name, Transform parent, int depth)
		{
			if (type == typeof(GameObject) || type == typeof(Transform) || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract && type != typeof(Component)) return null;
				// A field named after a prefab holds the prefab (an asset), not a child object.
				bool prefab = name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase);
				Type named = prefab && type == typeof(GameObject) ? Named(name.Substring(0, name.Length - 6)) : null;
				if (named != null) return Asset(named.Name, typeof(GameObject));
				if (prefab && type != typeof(GameObject) && type != typeof(Transform)) return Asset(type.Name, type);
				var go = new GameObject(name);
				if (parent != null) go.transform.SetParent(parent, false);
				if (type == typeof(GameObject)) return go;
				if (type == typeof(Transform) || type == typeof(Component)) return go.transform;
				return Fill(go.AddComponent(type), depth + 1);
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return BlankWithArgs(type, name);
			Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
		static Object BlankWithArgs(Type type, string name)
		{
			Object o = null;
			if (type == typeof(Material)) o = new Material(Shader.Find("Default-Material"));
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
			if (o != null) o.name = name;
			return o;
		}
	}
}
