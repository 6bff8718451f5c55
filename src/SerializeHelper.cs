using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Keeps a [Serializable] object on the device under a key (in PlayerPrefs), so a battle can be
/// taken up again after the app was closed.
/// </summary>
public static class SerializeHelper
{
	public const string BATTLE_SAVE_DATA = "BattleSaveData";
	public const string CHECK_BATTLE_EXIST_SAVE_DATA = "CheckBattleExistSaveData";

	public static void Serialize<T>(string key, T value)
	{
		using (var stream = new MemoryStream()) {
			new BinaryFormatter().Serialize(stream, value);
			PlayerPrefs.SetString(key, Convert.ToBase64String(stream.ToArray()));
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The object saved under the key, or default when there is none or it can't be read.
	/// </summary>
	public static T Deserialize<T>(string key)
	{
		string saved = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(saved))
			return default(T);
		try {
			using (var stream = new MemoryStream(Convert.FromBase64String(saved)))
				return (T)new BinaryFormatter().Deserialize(stream);
		} catch (Exception e) {
			Debug.LogWarning("[SerializeHelper] " + key + " can't be read: " + e.Message);
			return default(T);
		}
	}
}
