using UnityEngine;

/// <summary>
/// The battle saves kept by SerializeHelper: whether one is there, and dropping them.
/// </summary>
public static class BattleSaveHelper
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}

	public static void ClearBattleSaves()
	{
		DeleteKey(SerializeHelper.BATTLE_SAVE_DATA);
		DeleteKey(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);
	}
}
