/// <summary>
/// Keys passed to Strings.Get. Values follow declaration order, so inserting a key shifts every
/// later value.
/// </summary>
public enum StringsKeys {
	PlayButton,
	StoreButton,
	MoreGamesButton,
	BackButton,
	LessHitsMission,
	LessTimeMission,
	MoreCoinsMission,
	Level,
	CoinDisplayName,
	TapjoyPrizeTitle,
	/// <summary>
	/// A String.Format pattern that CurrencyEarned fills with the star count as {0}.
	/// </summary>
	TapjoyPrizeContent,
	Ok,
	Yes,
	No,
	Free, 
	MenuButton,
	CreditsButton,
	RemoveAdsButton,
	//ask for deluxe::
	OfferDeluxeTitle,
	OfferDeluxeContent,
	//ask for rating::
	AskRatingTitle,
	AskRatingContent,
	//Facebook messages::
	MessageSentTitle,
	MessageSentContent,
	//Ping twitter followers::
	YouReceivedStarsTitle,
	YouReceivedStarsContent,
	//Twitter following::
	YouAreAlredyFollowingTitle,
	YouAreAlreadyFollowingContent,
	FollowTitle,
	FollowContent,
	LikeTitle,
	LikeContent,
	Hits,
	LevelRanking,
	MissionRanking,
	StarRanking,
	Loading,
	Levels,
	Missions,
	NextButton,
	RetryButton,
	ResumeButton,
	CreditsTitle,
	CreditsContent,
	Completed,
	LevelCompletedTip01, //{your} {current vs record} {hits/time/score} is {number}!!
	LevelCompletedTip02, //Play again to improve it!
	TimeWord, 
	HitsWord, 
	StarsWord,
	CurrentWord,
	RecordWord, 
	PurchaseFailedTitle,
	PurchaseFailedContent,
	LostBall,
	OneMissionAtTime,
	VisitFBPage,
	PurchaseSuccessTitle, 
	PurchaseSuccessContent,
	AskRatingContent2,
}
