using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for the game's bridge to the phone's native side (version, device id, push
/// registration, the achievements service). There is no device here: it answers plain values, and
/// the achievements service reports connected only once the player has signed in (Native).
/// </summary>
public static class NetworkNative
{
	public static string getNativeVersionName()
	{
		return Application.version;
	}

	public static string getUniqueDeviceId()
	{
		string id = PlayerPrefs.GetString("deviceId", string.Empty);
		if (id.Length == 0)
		{
			id = System.Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString("deviceId", id);
			PlayerPrefs.Save();
		}
		return id;
	}

	public static string getDefaultUserAgent()
	{
		return "Mozilla/5.0 (Linux; Android)";
	}

	/// <summary>
	/// The device's Google accounts: the one account it holds (the setting GAME_GOOGLE_ACCOUNT, else
	/// the player's), keyed by its name, so another device holding it gives the same account.
	/// </summary>
	public static GoogleAccountsModel getGoogleAccounts()
	{
		string name = System.Environment.GetEnvironmentVariable("GAME_GOOGLE_ACCOUNT");
		if (string.IsNullOrEmpty(name)) name = "player@gmail.com";
		string key = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(name));
		return new GoogleAccountsModel { googleAccounts = new List<GoogleAccountModel> { new GoogleAccountModel { name = name, key = key } }, deviceId = getUniqueDeviceId() };
	}

	public static void setHost()
	{
	}

	public static void setSidToken(string token)
	{
	}

	public static void createRegistrationId()
	{
	}

	public static bool isGooglePlayServicesAvailable()
	{
		return true;
	}

	public static bool isAchievementServiceAvailable()
	{
		return true;
	}

	public static bool isAchievementServicesConnected()
	{
		return Native.GooglePlayGamesSignedIn;
	}

	public static void showAchievementsList()
	{
	}

	public static void unlockAchievement(AchievementModel achievement)
	{
	}

	public static void unlockAchievements(List<AchievementModel> achievements)
	{
	}
}
