// Stand-in for the app's native network plug-in (app version, user agent, device id, push
// registration, Google accounts and Google Play Games achievements). This machine has no Google
// accounts; the games service can be signed in to, and reports achievements only after that.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NetworkNative
{
	public static string getNativeVersionName()
	{
		return typeof(NetworkNative).Assembly.GetName().Version.ToString(3);
	}

	public static string getDefaultUserAgent()
	{
		return "Mozilla/5.0 (" + Environment.OSVersion + ")";
	}

	public static string getUniqueDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static void setHost() { }

	public static void setSidToken(string token) { }

	public static void createRegistrationId() { }

	public static GoogleAccountsModel getGoogleAccounts()
	{
		return null;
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

	public static void showAchievementsList() { }

	public static void unlockAchievement(AchievementModel achievement)
	{
		if (achievement != null && isAchievementServicesConnected())
		{
			Debug.Log("[NetworkNative] achievement unlocked");
		}
	}

	public static void unlockAchievements(List<AchievementModel> achievements)
	{
		if (achievements == null)
		{
			return;
		}
		foreach (AchievementModel achievement in achievements)
		{
			unlockAchievement(achievement);
		}
	}
}
