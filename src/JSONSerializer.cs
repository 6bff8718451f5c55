using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Turns the server's and the co-op packets' JSON into models and back (public fields and
/// properties by name).
/// </summary>
public static class JSONSerializer
{
	private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {
		MissingMemberHandling = MissingMemberHandling.Ignore,
		NullValueHandling = NullValueHandling.Ignore,
		ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
		// A list read under a field and again under the property that aliases it is set, not
		// added to twice.
		ObjectCreationHandling = ObjectCreationHandling.Replace,
		ContractResolver = new EngineValueFieldsResolver(),
	};

	/// <summary>
	/// Engine value types (Vector3, Quaternion, Color, ...) travel as their fields only, as the
	/// engine writes them; their derived properties (normalized, eulerAngles) stay out.
	/// </summary>
	class EngineValueFieldsResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			var members = base.GetSerializableMembers(objectType);
			if (objectType.IsValueType && objectType.Namespace == "UnityEngine")
			{
				members.RemoveAll(m => m is PropertyInfo);
			}
			return members;
		}
	}

	public static T Deserialize<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json, Settings);
	}

	public static T Deserialize<T>(string json, Type type)
	{
		return (T)JsonConvert.DeserializeObject(json, type, Settings);
	}

	public static string Serialize<T>(T model)
	{
		return JsonConvert.SerializeObject(model, typeof(T), Settings);
	}

	public static string Serialize(object model, Type type)
	{
		return JsonConvert.SerializeObject(model, type, Settings);
	}
}
