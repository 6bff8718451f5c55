using UnityEngine;

/// <summary>
/// The assets of one asset bundle (skill effects, parameters, animations), looked up by key.
/// </summary>
public class AssetMap : ScriptableObject
{
	public string[] Keys = new string[0];
	public Object[] Assets = new Object[0];

	/// <summary>
	/// Null when the key is not in the map.
	/// </summary>
	public Object GetAsset(string key)
	{
		int index = System.Array.IndexOf(Keys, key);
		return index < 0 ? null : Assets[index];
	}

	public T GetAsset<T>(string key) where T : Object
	{
		return GetAsset(key) as T;
	}
}
