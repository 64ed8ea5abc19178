/// <summary>
/// Three members naming banner dimensions, with implicit values 0, 1 and 2.
/// </summary>
public enum TapjoyBannerAdSize {
	TJC_AD_BANNERSIZE_320X50, 
	TJC_AD_BANNERSIZE_640X100, 
	TJC_AD_BANNERSIZE_768X90
}
