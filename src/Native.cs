// Stand-in for the app's native platform plug-in (store billing, install referrer, store page,
// analytics page views, device settings, Google Play Games sign-in). None of these services can
// be had here: billing answers unpaid (a purchase ends without payment and the store lists no
// products), there is no install referrer, and the rest are logged.
using System;
using UnityEngine;

public static class Native
{
	public const string PAGE_TUT = "TUT";
	public const string PAGE_ERROR = "ERROR";
	public const string PAGE_TALK = "TALK";

	// Set once the player asks to sign in to Google Play Games.
	public static bool GooglePlayGamesSignedIn { get; private set; }

	public static string GetUUID()
	{
		return Guid.NewGuid().ToString();
	}

	public static UserFromAttributeData GetInstallReferrer()
	{
		return null;
	}

	public static void GetSkuDetails() { }

	// The store reports the purchase as finished without payment.
	public static void RequestPurchase(string productName, string productId, string url)
	{
		Debug.Log("[Native] purchase of " + productId + " not paid");
		ShopReceiver receiver = Singleton<ShopReceiver>.I;
		if (receiver != null)
		{
			receiver.paymentsFinished(productId);
		}
	}

	public static void RestorePurchasedItem(bool subscription) { }

	public static void TrackPageView(string page, string label)
	{
		Debug.Log("[Native] page view " + page + "/" + label);
	}

	public static void LaunchMyselfMarket() { Debug.Log("[Native] open store page"); }

	public static void goDeveloperSite() { Debug.Log("[Native] open developer site"); }

	public static void OpenLocationSetting() { Debug.Log("[Native] open location settings"); }

	public static void PublishInstallToFacebook() { }

	public static void RequestCheckReferrerSendToAppBrowser() { }

	public static void unlockOrientation() { }

	public static void applicationQuit() { Application.Quit(); }

	public static void goGooglePlayGamesSignIn()
	{
		GooglePlayGamesSignedIn = true;
	}
}
