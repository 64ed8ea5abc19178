// Stand-ins for the Chartboost and AdMob Android SDKs: each call prints what it would do.
using UnityEngine;

public static class ChartBoostAndroid
{
	private static bool _cached;

	public static void init(string appId, string appSignature) { Debug.Log("Chartboost: init " + appId); }

	public static void cacheInterstitial(string location)
	{
		_cached = true;
		Debug.Log("Chartboost: cache interstitial");
	}

	/// <summary>
	/// Here the cache counts as filled at once; the real SDK first downloads the ad.
	/// </summary>
	public static bool hasCachedInterstitial(string location) { return _cached; }

	public static void showInterstitial(string location)
	{
		_cached = false;
		Debug.Log("Chartboost: show interstitial");
	}
}

public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid
{
	public static void init(string publisherId) { Debug.Log("AdMob: init " + publisherId); }
	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement) { Debug.Log("AdMob: banner " + type + " " + placement); }
}
