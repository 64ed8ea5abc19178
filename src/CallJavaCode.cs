using UnityEngine;
using System;

/// <summary>
/// Receives Tapjoy callbacks by method name. The GameObject must be named CallJavaCode to match
/// SetCallbackHandler.
/// </summary>
public class CallJavaCode : MonoBehaviour {

	private bool hideBanner = false;

	void Start () {

		// Tapjoy is set up only on Android.
		if(Application.platform != RuntimePlatform.Android) {
			return;
		}

		// Manually create JVM if needed by Unity 4.1 or ealier
		JavaVM.AttachCurrentThread();
		
		// Turn on logging for debugging when needed
		TapjoyPlugin.EnableLogging(true);
		
		// Set CallbackHandler to receive callback messages from Tapjoy server
		// CallbackGameObject should match this game object that set as CallbackHandler
		TapjoyPlugin.SetCallbackHandler("CallJavaCode");
		
		// Connect to the Tapjoy server.
		// Call it only once (on startup or login).
		TapjoyPlugin.RequestTapjoyConnect(Constants.TapjoyAppID, Constants.TapjoyAppSecret);
		
		// Set callback notifier for when virtual currency is awarded by Tapjoy
		TapjoyPlugin.SetEarnedPointsNotifier();
		
		// Set a custom color for the Tapjoy offers user interface
		TapjoyPlugin.SetUserDefinedColorWithIntValue(0x5599);
		
		// create newly designed full screen offer
		if(Constants.CanShowAds) {
			// The result arrives through FeaturedAppLoaded or FeaturedAppError.
			TapjoyPlugin.GetFeaturedApp();
		}
		
		// Request Tap points on startup
		TapjoyPlugin.GetTapPoints();
	}

	void Awake() {
		// Kept across scene loads so callbacks still find this handler.
		DontDestroyOnLoad(gameObject);
	}

	// Get Tap Points notifications
	
	public void TapPointsLoaded(string message) {
		Debug.Log ("TapPointsLoaded: " + message);
		Debug.Log("Total TapPoints: " + TapjoyPlugin.QueryTapPoints());
	}
	public void TapPointsLoadedError(string message) {
		Debug.Log ("TapPointsLoadedError: " + message);
	}
	
	
	// Spend Tap Points notifications
	
	public void TapPointsSpent(string message) {
		Debug.Log ("TapPointsSpent: " + message);
		Debug.Log("Total TapPoints: " + TapjoyPlugin.QueryTapPoints());
	}
	public void TapPointsSpendError(string message) {
		Debug.Log ("TapPointsSpendError: " + message);
	}
	
	
	// Award Tap Points notifications
	
	public void TapPointsAwarded(string message) {
		Debug.Log ("TapPointsAwarded: " + message);
		Debug.Log("Total TapPoints: " + TapjoyPlugin.QueryTapPoints());
	}
	public void TapPointsAwardError(string message) {
		Debug.Log ("TapPointsAwardError: " + message);
	}
	
	
	// Currency earned notification
	// If you have set this object as CallbackObject, it should receive currency with this callback

	public void CurrencyEarned(string message) {
		// With no StoreScript, the award is ignored: no stars are added and no points are spent.
		if(GameManager.StoreScript != null) {
			// The message must be an integer; int.Parse throws on anything else, before any stars
			// are added.
			var tapPointsEarned = int.Parse(message);
			GameManager.ItemsManager[ItemType.Stars].Add(tapPointsEarned);
			
			Action action = () => {};
			// Spends what was just granted, turning points into stars. An award of 50 gives +50
			// stars and spends 50 points.
			TapjoyPlugin.SpendTapPoints (tapPointsEarned);
			GameManager.StoreScript.RefreshValues();
			var popupMessage = String.Format(Strings.Get(StringsKeys.TapjoyPrizeContent), tapPointsEarned);
			
			// Queued so it waits behind any popup already showing.
			GameManager.PopupScript.EnqueueShow(new PopupItem(
				Strings.Get(StringsKeys.TapjoyPrizeTitle), 
				popupMessage,
				StringsKeys.Ok, 
				action,
				() => {}));
			
			Google.analytics.logEvent("TapJoy", "CurrencyEarned", message);
		}
	}
	
	
	// FeaturedApp notifications
	
	public void FeaturedAppLoaded(string message) {
		GameManager.TapJoyFeaturedAdLoaded = true;
	}
	
	public void FeaturedAppError(string message) {
		// The loaded flag is cleared and the error flag set, for GameManager readers.
		GameManager.TapJoyFeaturedAdLoaded = false;
		GameManager.TapJoyFeaturedAdError = true;
		Debug.Log ("FeaturedAppError: " + message);	
	}
	
	
	// DisplayAd notifications

	public void DisplayAdLoaded(string message) {
		Debug.Log ("DisplayAdLoaded: " + message);
		// The banner shows as soon as it loads unless hideBanner is set.
		if(!hideBanner) {
			TapjoyPlugin.ShowDisplayAd();
		}
	}
	public void DisplayAdError(string message) {
		Debug.Log ("DisplayAdError: " + message);
	}
	
	
	// Video notifications

	public void VideoReady(string message) {
		Debug.Log ("VideoReady: " + message);
	}
	public void VideoError(string message) {
		Debug.Log ("VideoError: " + message);
	}
	public void VideoComplete(string message) {
		Debug.Log ("VideoComplete: " + message);
	}
	
	
	// Virtual Goods Download callback handler
	
	public void VirtualGoodsDownloadListener(string message) {
		Debug.Log ("VirtualGoodsDownloadListener: " + message);
	}
}
