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
			t = GameTypes().Where(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && typeof(Object).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition)
				.OrderBy(x => x.Name == name ? 0 : 1).FirstOrDefault();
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
		/// holds audio clips; so a sound named like a component class is no prefab of it), as the
		/// host describes the project's folders.
		public static readonly Dictionary<string, Type> FolderTypes = new Dictionary<string, Type>();

		/// The components that a placeholder object carrying the class of that name also carries
		/// (e.g. the camera a camera controller draws through), as the host describes the
		/// project's prefabs; they are added first, as the class's required components are.
		public static readonly Dictionary<string, Type[]> Carries = new Dictionary<string, Type[]>();

		/// Bundles the game downloads, which the project's Resources do not hold (a sound parameter's
		/// bundle), by path, with the names of the assets each holds, as the host describes them; a
		/// blank bundle downloaded from the path holds the blank asset of each name under the path.
		public static readonly Dictionary<string, string[]> Bundles = new Dictionary<string, string[]>();

		/// Top folders that hold models rather than prefabs: their assets carry no game class, even one
		/// of their name, as the host describes the project's folders.
		public static readonly HashSet<string> ModelFolders = new HashSet<string>();

		/// The class that a prefab under a top folder carries when no game class has its name (e.g.
		/// every effect carries an effect component), as the host describes the project's folders.
		public static readonly Dictionary<string, string> FolderClasses = new Dictionary<string, string>();

		/// The class that an asset named apart from every game class carries (a variant prefab carries
		/// its base monster's class), as the host describes the project's prefabs.
		public static readonly Dictionary<string, string> NamedClasses = new Dictionary<string, string>();

		/// The game class an asset of the name carries: the class of its name, else the one the host names.
		public static Type ClassOf(string name)
		{
			string named;
			return GameType(name) ?? (NamedClasses.TryGetValue(name, out named) ? GameType(named) : null);
		}

		/// Adds to a prefab of a game class (given its filled component) what the project's prefab
		/// holds beside it, as the host describes the prefabs (nothing unless it does).
		public static Action<Component> Complete = main => { };

		/// A component an object lacks when the game's code asks it for one, which the project's prefab
		/// holds as the code uses it (an effect flown as a bullet), as the host describes it; else null.
		public static Func<GameObject, Type, Component> Asked = (go, type) => null;

		/// A child (by its index; the first when the code counts an object's children and it has none) an object lacks when the
		/// game's code asks for it, which the project's prefab holds (an effect's parts), as the host describes it; else null.
		public static Func<Transform, int, Transform> AskedChild = (parent, i) => null;

		/// Fills a data asset (given blank) as the project's asset holds it, as the host describes it.
		public static Action<Object> CompleteAsset = asset => { };

		internal static Object Asset(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Type game = path.Contains("/") && ModelFolders.Contains(path.Substring(0, path.IndexOf('/'))) ? null : ClassOf(name);
			string folderClass;
			// A folder's prefabs carry its class, or one of that kind their name holds (an effect named after a skill carries an effect).
			if (path.Contains("/") && FolderClasses.TryGetValue(path.Substring(0, path.IndexOf('/')), out folderClass) && (game == null || !GameType(folderClass).IsAssignableFrom(game))) game = GameType(folderClass);
			Type folder;
			if (type == typeof(Object) && (game == null || typeof(Component).IsAssignableFrom(game)) && path.Contains("/") && FolderTypes.TryGetValue(path.Substring(0, path.IndexOf('/')), out folder)) type = folder;
			if (type == typeof(Object)) type = game != null && !typeof(Component).IsAssignableFrom(game) ? game : typeof(GameObject);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				bool outer = Engine.MakingAsset;
				Engine.MakingAsset = true;
				try
				{
					var go = new GameObject(name);
					Action<Component> rule;
					if (game != null && typeof(Component).IsAssignableFrom(game)) Complete(Fill(AddCarrying(go, game)));
					else if (Rules.TryGetValue("GameObject", out rule)) rule(go.transform);
					if (type == typeof(GameObject)) return go;
					return go.GetComponent(type) ?? (type.IsAbstract ? null : Fill(AddCarrying(go, type)));
				}
				finally { Engine.MakingAsset = outer; }
			}
			if (game != null && type.IsAssignableFrom(game)) type = game;
			else if (type.IsAbstract) type = null;
			if (type == null) return null;
			Object asset = Blank(type, name, null, 0);
			if (asset != null) CompleteAsset(asset);
			return asset;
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

		/// Fills unset serialized fields: object fields with blank objects; arrays, lists, strings and
		/// serializable classes as the engine loads them, never null.
		static T Fill<T>(T c, int depth) where T : Object
		{
			if (depth <= 2) FillFields(c, c is Component ? (c as Component).transform : null, depth);
			var component = c as Component;
			Action<Component> rule;
			for (Type type = c.GetType(); component != null && type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
				if (Rules.TryGetValue(type.Name, out rule)) rule(component);
			if (component != null && Rules.TryGetValue("*", out rule)) rule(component);
			return c;
		}

		/// What a prefab of the project would carry beside its class's fields (child objects,
		/// companion components), by class name ("*": every class; "GameObject": a prefab with no
		/// class, given its transform), as the host describes the project's prefabs.
		public static readonly Dictionary<string, Action<Component>> Rules = new Dictionary<string, Action<Component>>();

		static void FillFields(object target, Transform parent, int depth)
		{
			for (Type type = target.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					if (f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (ft == typeof(string)) f.SetValue(target, "");
					else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(target, Blank(ft, f.Name, parent, depth));
					else if (depth < 3 && ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !ft.IsGenericType && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						object o = Activator.CreateInstance(ft, true);
						f.SetValue(target, o);
						FillFields(o, parent, depth + 1);
					}
				}
		}

		static Component AddCarrying(GameObject go, Type type)
		{
			Type[] carried;
			if (Carries.TryGetValue(type.Name, out carried))
				foreach (Type t in carried) if (go.GetComponent(t) == null) AddCarrying(go, t);
			return go.AddComponent(type);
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
				return Fill(AddCarrying(go, type), depth + 1);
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
			if (type == typeof(Material)) o = new Material(Shader.Find("Default-Material"));
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
			if (o != null) o.name = name;
			return o;
		}
	}
}
