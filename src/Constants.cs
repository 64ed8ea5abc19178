using UnityEngine;

/// <summary>
/// App keys, store pages and the edition; the keys are placeholders to fill before a release.
/// </summary>
public static class Constants
{
	public const string TapjoyAppID = "YOUR_TAPJOY_APP_ID";
	public const string TapjoyAppSecret = "YOUR_TAPJOY_APP_SECRET";
	public const string ChartBoostAppID = "YOUR_CHARTBOOST_APP_ID";
	public const string ChartBoostAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
	public const string AndroidPublickKey = "YOUR_ANDROID_PUBLIC_KEY";

	public const string RateUrl = "market://details?id=YOUR_PACKAGE_NAME";
	public const string FacebookURL = "http://www.facebook.com/QuaraLorStudios";

	public const ProductType Product = ProductType.Freemium;

	public static bool CanShowAds
	{
		get { return Product == ProductType.Freemium && GameManager.ItemsManager[ItemType.NoAds].Quantity == 0; }
	}

	/// <summary>
	/// Also the item's PlayerPrefs key and its product id in the store.
	/// </summary>
	public static string VirtualItemId(ItemType itemType)
	{
		return itemType.ToString().ToLowerInvariant();
	}

	/// <summary>
	/// Made on first use and kept in PlayerPrefs.
	/// </summary>
	public static string PlayerId
	{
		get
		{
			var id = PlayerPrefs.GetString(PlayerPrefsKeys.PlayerId.ToString(), "");
			if (id == "")
			{
				id = System.Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(PlayerPrefsKeys.PlayerId.ToString(), id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}
}
