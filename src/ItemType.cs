/// <summary>
/// Stars (0) and NoAds (1); earned Tapjoy points are added under Stars.
/// </summary>
public enum ItemType {
	Stars, NoAds
}
