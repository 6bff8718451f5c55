// The start: what a sling skill's bundle holds (the project holds none of them), by one rule from the
// skill's class: each name its code reads the bundle by, a parameter (its numbers the names the code
// reads) for a name of a parameter, else a blank effect of that name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SkillBundles
{
	/// Fills the bundle named after a sling or link skill class (battle/skill/<class>); others are left.
	public static void Fill(AssetMap bundle)
	{
		Type skill = Placeholder.GameType(bundle.name);
		if (skill != null && typeof(LinkSkillBase).IsAssignableFrom(skill)) { Link(bundle, skill); return; }
		if (skill == null || !typeof(SlingSkillBase).IsAssignableFrom(skill)) return;
		var chain = new List<Type>();
		for (Type t = skill; t != typeof(SlingSkillBase); t = t.BaseType) chain.Add(t);
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// The names the bundle is read by: the strings of its PrepareAssets and of its string properties (the keys).
		string[] keys = chain.SelectMany(t => t.GetMethods(all).Where(m => m.Name == "PrepareAssets" || m.IsSpecialName && m.Name.StartsWith("get_") && m.ReturnType == typeof(string)))
			.SelectMany(Strings).Where(s => !s.Contains("/")).Distinct().ToArray();
		// The parameters the class holds (its sling skill parameter, a sound parameter), by their fields and properties.
		var parameters = chain.SelectMany(t => t.GetFields(all).Select(f => (f.Name, f.FieldType)).Concat(t.GetProperties(all).Select(p => (p.Name, p.PropertyType))))
			.Where(p => typeof(ScriptableObject).IsAssignableFrom(p.Item2)).ToArray();
		string[] numbers = chain.SelectMany(t => t.GetMethods(all)).SelectMany(Strings).Where(s => s.Length > 1 && s.All(c => char.IsLetterOrDigit(c) || c == '_')).Distinct().ToArray();
		// The numbers a fresh skill's fields start with, by the names of the parameters its code stores in them.
		object fresh = Activator.CreateInstance(skill);
		var starts = chain.SelectMany(t => t.GetMethods(all)).SelectMany(Loads).Where(l => l.Value != null && (l.Value.FieldType == typeof(int) || l.Value.FieldType == typeof(float)))
			.Select(l => new KeyValuePair<string, object>(l.Key, l.Value.GetValue(fresh))).Where(l => Convert.ToSingle(l.Value) != 0).GroupBy(l => l.Key).ToDictionary(g => g.Key, g => g.First().Value);
		bundle.Keys = keys;
		bundle.Assets = keys.Select(key => {
			Type type = parameters.Where(p => Stem(p.Item1) == key.ToLowerInvariant() || key.ToLowerInvariant().Contains("param") && typeof(SlingSkillParameter).IsAssignableFrom(p.Item2))
				.Select(p => p.Item2).OrderByDescending(Depth).FirstOrDefault() ?? (key.ToLowerInvariant().Contains("param") ? typeof(SlingSkillParameter) : null);
			if (type == null) return Resources.Load("Effects/" + skill.Name + "/" + key);
			var parameter = ScriptableObject.CreateInstance(type);
			Host.NameSounds(parameter);
			if (parameter is SlingSkillParameter) Numbers((SlingSkillParameter)parameter, numbers, starts);
			return (UnityEngine.Object)parameter;
		}).ToArray();
	}

	/// A link skill's bundle: its parameter list (named "parameter"), whose entry of each id the battle's skills of the class
	/// have names its effects by its fields (EffectNameKey: "effect"), a power 300, a length 10, a time half a second, every
	/// other number 1 and switch on, a list of directions straight ahead and no attributes; and the effects it names.
	static void Link(AssetMap bundle, Type skill)
	{
		var list = ScriptableObject.CreateInstance(skill.Assembly.GetType(skill.Name + "ListParameter"));
		FieldInfo entries = list.GetType().GetField("LinkSkillList");
		object entry = Activator.CreateInstance(entries.FieldType.GetGenericArguments()[0]);
		var keys = new List<string> { "parameter" };
		foreach (FieldInfo f in entry.GetType().GetFields())
		{
			string name = f.Name;
			if (f.FieldType == typeof(string)) keys.Add(name = char.ToLowerInvariant(name[0]) + name.Substring(1).Replace("NameKey", ""));
			object value = f.FieldType == typeof(string) ? name : f.FieldType == typeof(bool) ? true : f.FieldType == typeof(List<float>) ? new List<float> { 0f }
				: f.Name == "Id" ? 1 : f.FieldType == typeof(float) ? (name.Contains("Power") ? 300f : name.Contains("Radius") || name.Contains("Range") || name.Contains("EndPoint") ? 10f : name.Contains("Time") ? 0.5f : 1f)
				: f.FieldType == typeof(int) ? (object)1 : f.FieldType.IsGenericType ? Activator.CreateInstance(f.FieldType) : f.GetValue(entry);
			f.SetValue(entry, value);
		}
		var one = (System.Collections.IList)Activator.CreateInstance(entries.FieldType);
		foreach (int id in BattleManager.I.PlayerParamList.Where(p => p != null).SelectMany(p => p.Skills).Where(k => k.classname == skill.Name).Select(k => k.id).Distinct())
		{
			object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(entry, null);
			entry.GetType().GetField("Id").SetValue(copy, id);
			one.Add(copy);
		}
		entries.SetValue(list, one);
		bundle.Keys = keys.ToArray();
		bundle.Assets = keys.Select(key => key == "parameter" ? list : Resources.Load("Effects/" + skill.Name + "/" + key)).ToArray();
	}

	static int Depth(Type type) { return type.BaseType == null ? 0 : 1 + Depth(type.BaseType); }

	/// A parameter field's name as the bundle's key ("m_separameter": "se").
	static string Stem(string field)
	{
		return field.ToLowerInvariant().Replace("m_", "").Replace("parameter", "");
	}

	/// The parameter's numbers, each the one its field starts with, else 1 (a length, which reaches across the field, and a speed ahead, not a sideways one (_X), 10; a vector list a zero vector for each of the most things the class counts), sorted by name as its searches need.
	static void Numbers(SlingSkillParameter parameter, string[] names, Dictionary<string, object> starts)
	{
		foreach (FieldInfo list in parameter.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Concat(typeof(SlingSkillParameter).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)).Where(f => f.FieldType.IsArray).Distinct())
		{
			Type entry = list.FieldType.GetElementType();
			Array values = Array.CreateInstance(entry, names.Length);
			for (int i = 0; i < names.Length; i++)
			{
				object value = Activator.CreateInstance(entry, names[i]);
				FieldInfo number = entry.GetField("value");
				object one = names[i].EndsWith("DISTANCE") || names[i].EndsWith("RANGE") || names[i].EndsWith("RADIUS") || names[i].Contains("SPEED") && !names[i].EndsWith("_X") ? 10 : 1;
				if (starts.ContainsKey(names[i])) one = starts[names[i]];
				number.SetValue(value, number.FieldType == typeof(int) || number.FieldType == typeof(float) ? Convert.ChangeType(one, number.FieldType) : (object)Enumerable.Repeat(Vector3.zero, starts.Values.OfType<int>().DefaultIfEmpty(1).Max()).ToArray());
				values.SetValue(value, i);
			}
			Array.Sort((string[])names.Clone(), values);
			list.SetValue(parameter, values);
		}
	}

	/// The strings a method's code loads (its ldstr instructions).
	static IEnumerable<string> Strings(MethodBase method)
	{
		return Loads(method).Select(l => l.Key);
	}

	/// The strings a method's code loads (its ldstr instructions), each with the field the call it is handed to stores its result in (a call, an stfld), else null.
	static IEnumerable<KeyValuePair<string, FieldInfo>> Loads(MethodBase method)
	{
		byte[] code = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
		for (int i = 0; i + 4 < code.Length; i++)
		{
			if (code[i] != 0x72 || code[i + 4] != 0x70) continue;
			string s = null;
			FieldInfo stored = null;
			try { s = method.Module.ResolveString(BitConverter.ToInt32(code, i + 1)); } catch (ArgumentException) { }
			if (i + 14 < code.Length && (code[i + 5] == 0x6F || code[i + 5] == 0x28) && code[i + 10] == 0x7D && (code[i + 14] == 0x04 || code[i + 14] == 0x0A))
				try { stored = method.Module.ResolveField(BitConverter.ToInt32(code, i + 11)); } catch (ArgumentException) { }
			if (s != null) yield return new KeyValuePair<string, FieldInfo>(s, stored);
		}
	}
}
