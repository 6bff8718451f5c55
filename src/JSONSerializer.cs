using System;
using Newtonsoft.Json;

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
	};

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
