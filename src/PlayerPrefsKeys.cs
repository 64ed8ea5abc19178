/// <summary>
/// Keys with explicit, non-consecutive numbers; values 4 to 9 and 12 are unassigned.
/// </summary>
public enum PlayerPrefsKeys {
	BestTime = 1,
	BestHits = 2,
	BestStars = 3,
	IsMute = 10,
	MyCoins = 11,
	DoneRating = 13,
	IsFollowingOnTwitter = 14,
	IsLikingQuaraLorStudios = 15,
	LastPlayedTime = 16,
	Coins = 17,
	PlayerId = 18
}
