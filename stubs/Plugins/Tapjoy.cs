// Stand-in for the Tapjoy Android SDK: each call prints what it would do. The player plays the
// Tapjoy server's part, sending the callbacks to the handler object named here.
using UnityEngine;

public static class TapjoyPlugin
{
	public static string CallbackHandler { get; private set; }
	public static int TapPoints;

	public static void EnableLogging(bool enable) { Debug.Log("Tapjoy: logging " + enable); }
	public static void SetCallbackHandler(string handlerName) { CallbackHandler = handlerName; }
	public static void RequestTapjoyConnect(string appId, string secretKey) { Debug.Log("Tapjoy: connect " + appId); }
	public static void SetEarnedPointsNotifier() { }
	public static void SetUserDefinedColorWithIntValue(int color) { }
	public static void GetFeaturedApp() { Debug.Log("Tapjoy: get featured app"); }
	public static void GetTapPoints() { Debug.Log("Tapjoy: get tap points"); }
	public static int QueryTapPoints() { return TapPoints; }

	public static void SpendTapPoints(int points)
	{
		TapPoints -= points;
		Debug.Log("Tapjoy: spend " + points + " points, balance " + TapPoints);
	}

	public static void ShowDisplayAd() { Debug.Log("Tapjoy: show display ad"); }
	public static void ShowFeaturedAppFullScreenAd() { Debug.Log("Tapjoy: show featured app"); }
}

public static class JavaVM
{
	public static void AttachCurrentThread() { }
}
