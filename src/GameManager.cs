/*
 * Game-wide services are exposed as static properties. Awake keeps the object across scene loads,
 * binds each FX field to a child sound and builds the managers. Update advances the score every
 * frame. When the loaded scene changes to gameplay, it finds the HUD, builds a reusable-object
 * factory from _prefabs and starts the next level. Analytics calls are forwarded to
 * Google.analytics. Purchases go through IABAndroid, and their outcome is queued on PopupScript as
 * a popup.
 */
using System;
using FrozenFramework.ReusableObject;
using UnityEngine;

/// <summary>
/// The scripts' hub: lives in the first scene and is kept across scenes. Its children hold the
/// sounds, and _prefabs the level's reusable objects.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Each prefab's IReusableObject component must give its type, because the factory keys prefabs
	/// by it. Two prefabs of the same type leave only the later one.
	/// </summary>
	public GameObject[] _prefabs;

	/// <summary>
	/// This is null at first, so the first Update always counts the current scene as newly loaded.
	/// </summary>
	private string _loadedLevelName;

	public static bool HaveInstance { get; private set; }

	public static DefaultFX FX_Button, FX_MenuOut, FX_Win, FX_Star, FX_PoolHole, FX_StreetHole, FX_Tire, FX_Duck, FX_Float, FX_Metal, FX_Car, FX_Wall, FX_Water, FX_Hay;

	public static LevelManager LevelManager { get; private set; }
	public static Score Score { get; private set; }
	public static ItemsManager ItemsManager { get; private set; }
	public static StoreScript StoreScript { get; private set; }
	public static ReusableObjectsFactory<ReusableObjectType> ReusableObjectsFactory { get; private set; }

	public static PopupScript PopupScript { get; set; }
	public static LevelStartScript LevelStartScript { get; set; }
	public static LevelClearScript LevelClearScript { get; set; }
	public static UIPanelManager HUD { get; private set; }

	public static UIManager UIManager
	{
		get { return UIManager.instance; }
	}

	/// <summary>
	/// The screen's width in UI units, seen through the UI camera.
	/// </summary>
	public static float ScreenWidth
	{
		// The height is 2 × orthographicSize, scaled by the aspect ratio. With a size of 5 on an
		// 800×480 screen, that is 2 × 5 × 800 / 480 ≈ 16.67.
		get { return 2 * UIManager.uiCameras[0].camera.orthographicSize * Screen.width / Screen.height; }
	}

	public static FrozenFacebook FrozenFacebook { get; private set; }
	public static FrozenTwitter FrozenTwitter { get; private set; }

	public static bool IsBallLost { get; set; }
	public static bool IsLevelClear { get; set; }
	public static bool TapJoyFeaturedAdLoaded { get; set; }
	public static bool TapJoyFeaturedAdError { get; set; }
	public static bool CanDoIAP { get; set; }

	public static int LevelsRank { get; private set; }
	public static int MissionsRank { get; private set; }
	public static int StarsRank { get; private set; }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		FX_Button = FX("FX_Button");
		FX_MenuOut = FX("FX_MenuOut");
		FX_Win = FX("FX_Win");
		FX_Star = FX("FX_Star");
		FX_PoolHole = FX("FX_PoolHole");
		FX_StreetHole = FX("FX_StreetHole");
		FX_Tire = FX("FX_Tire");
		FX_Duck = FX("FX_Duck");
		FX_Float = FX("FX_Float");
		FX_Metal = FX("FX_Metal");
		FX_Car = FX("FX_Car");
		FX_Wall = FX("FX_Wall");
		FX_Water = FX("FX_Water");
		FX_Hay = FX("FX_Hay");

		// Constants.CanShowAds, used by LevelManager, reads the items.
		ItemsManager = new ItemsManager();
		// The order matters because Constants.CanShowAds, used by LevelManager, reads the items.
		Score = new Score();
		LevelManager = new LevelManager();
		StoreScript = new StoreScript();
		FrozenFacebook = new FrozenFacebook();
		FrozenTwitter = new FrozenTwitter();

		// This is set last, once every static service exists.
		HaveInstance = true;
	}

	private DefaultFX FX(string name)
	{
		return transform.FindChild(name).GetComponent<DefaultFX>();
	}

	/// <summary>
	/// Runs after the Start of every script in a newly loaded scene, so the gameplay panels have
	/// registered before the first level is made.
	/// </summary>
	void Update()
	{
		Score.Update(Time.deltaTime);

		if (_loadedLevelName != Application.loadedLevelName)
		{
			_loadedLevelName = Application.loadedLevelName;
			if (_loadedLevelName == "gameplay")
			{
				HUD = GameObject.Find("HUD").GetComponent<UIPanelManager>();
				// A new factory is made on each gameplay load, so pooled objects from an earlier
				// factory are no longer tracked.
				ReusableObjectsFactory = new ReusableObjectsFactory<ReusableObjectType>(_prefabs);
				LevelManager.NextLevel();
			}
		}
	}

	public static void GoToMenu()
	{
		Application.LoadLevel("menu");
	}

	public static void LogPageView(string page)
	{
		Google.analytics.logPageView(page);
	}

	public static void LogEvent(string category, string action, string label)
	{
		Google.analytics.logEvent(category, action, label);
	}

	public static void LogEvent(string category, string action, string label, string detail, int value)
	{
		// The label and detail travel as one label joined by "/".
		Google.analytics.logEvent(category, action, label + "/" + detail, value);
	}

	public static void SetRanks(int levels, int missions, int stars)
	{
		LevelsRank = levels;
		MissionsRank = missions;
		StarsRank = stars;
	}

	public static void RemoveAds()
	{
		// CanDoIAP is set from outside this class. While it is false, no store call is made and
		// the failure popup is shown.
		if (CanDoIAP)
		{
			IABAndroid.purchaseProduct(Constants.VirtualItemId(ItemType.NoAds));
		}
		else
		{
			IAPFailed("billing not supported");
		}
	}

	public static void IAPSucceeded(string productId)
	{
		// Each item type whose lowercase name equals the product id gets one unit. An unknown id
		// adds nothing, but the success popup is still shown.
		foreach (ItemType itemType in Enum.GetValues(typeof(ItemType)))
		{
			if (Constants.VirtualItemId(itemType) == productId)
			{
				ItemsManager[itemType].Add(1);
			}
		}
		PopupScript.EnqueueShow(new PopupItem(Strings.Get(StringsKeys.PurchaseSuccessTitle), Strings.Get(StringsKeys.PurchaseSuccessContent), StringsKeys.Ok, () => { }, () => { }));
	}

	public static void IAPFailed(string error)
	{
		Debug.Log("purchase failed: " + error);
		PopupScript.EnqueueShow(new PopupItem(Strings.Get(StringsKeys.PurchaseFailedTitle), Strings.Get(StringsKeys.PurchaseFailedContent), StringsKeys.Ok, () => { }, () => { }));
	}
}
