/*
 * Drives the level-clear panel. Start registers this instance with GameManager and caches the
 * child labels and check sprites. Reset fills them from the current score and from the selected
 * level's records and missions, and the Update that follows plays the mission check animations and
 * picks a tip. Each enable after the first counts a play in a static counter, queues a delayed win
 * sound when a new level was completed, and may show one ad or promotion chosen by that counter.
 * The Next, Retry and Menu handlers play a button sound, hand control to GameManager and cancel
 * any pending win sound.
 */
using UnityEngine;
using System;

public class LevelClearScript : MonoBehaviour {

	private SpriteText _name;

	private SpriteText _mission01;
	private SpriteText _mission02;
	private SpriteText _mission03;

	private SpriteText _label_Time;
	private SpriteText _label_Hits;
	private SpriteText _label_Stars;

	private SpriteText _label_TimeRecord;
	private SpriteText _label_HitsRecord;
	private SpriteText _label_StarsRecord;

	private SpriteText _tip;

	private PackedSprite _check01;
	private PackedSprite _check02;
	private PackedSprite _check03;

	/// <summary>
	/// Reset sets this flag and the next Update clears it. The check animations therefore start on
	/// a frame when this component is active and updating, not inside Reset.
	/// </summary>
	private bool _setChecksNextUpdate = false;

	//wait the panel to update itself
	private bool _isFirstUpdate = true;

	/// <summary>
	/// This is static, so every instance shares one count and it lasts for the life of the process
	/// across panel reopenings. It is not saved to PlayerPrefs. ShowAds uses it to pick which offer
	/// to show.
	/// </summary>
	private static int PlayedTimes
	{
		get;
		set;
	}

	/// <summary>
	/// Seconds left before the win sound plays; zero or less means no sound is pending. OnEnable
	/// sets it to 0.5 and Update counts it down.
	/// </summary>
	private float _timeToPlayWin = 0;

	/// <summary>
	/// Every lookup goes through the parent transform, except the check sprites. If a named child
	/// is missing, FindChild returns null and the GetComponent call on it throws here.
	/// </summary>
	public void Start () {
		GameManager.LevelClearScript = this;
		
		_name = this.transform.parent.FindChild("label_Name").GetComponent<SpriteText>();
		
		_mission01 = this.transform.parent.FindChild("label_Mission01").GetComponent<SpriteText>();
		_mission02 = this.transform.parent.FindChild("label_Mission02").GetComponent<SpriteText>();
		_mission03 = this.transform.parent.FindChild("label_Mission03").GetComponent<SpriteText>();

		// Each check sprite is a child of its own mission label, not of the panel.
		_check01 = _mission01.transform.FindChild("ps_Check01").GetComponent<PackedSprite>();
		_check02 = _mission02.transform.FindChild("ps_Check02").GetComponent<PackedSprite>();
		_check03 = _mission03.transform.FindChild("ps_Check03").GetComponent<PackedSprite>();
		
		_label_Time = this.transform.parent.FindChild("label_Time").GetComponent<SpriteText>();
		_label_Hits = this.transform.parent.FindChild("label_Hits").GetComponent<SpriteText>();
		_label_Stars = this.transform.parent.FindChild("label_Stars").GetComponent<SpriteText>();

		_tip = this.transform.parent.FindChild("lbl_Tip").GetComponent<SpriteText>();
		
		_label_TimeRecord = this.transform.parent.FindChild("label_TimeRecord").GetComponent<SpriteText>();
		_label_HitsRecord = this.transform.parent.FindChild("label_HitsRecord").GetComponent<SpriteText>();
		_label_StarsRecord = this.transform.parent.FindChild("label_StarsRecord").GetComponent<SpriteText>();
	}
	
	/// <summary>
	/// Shows this run's score next to the selected level's best records. GameManager.Score and
	/// LevelManager.LevelStatistic must already hold the finished run when this is called.
	/// </summary>
	public void Reset () {
		_name.Text = Strings.Get(StringsKeys.Level) + " "+ GameManager.LevelManager.LevelStatistic.Id.ToString();


		LevelStatistic _selectedLevel = GameManager.LevelManager.LevelStatistic;
		
		_label_Time.Text = GameManager.Score.TimeText;
		_label_Hits.Text 	= GameManager.Score.Hits.ToString();
		_label_Stars.Text 	= GameManager.Score.Coins.ToString();

		_label_TimeRecord.Text  = _selectedLevel.BestTimeText;
		_label_HitsRecord.Text  = _selectedLevel.BestHits.ToString();
		_label_StarsRecord.Text = _selectedLevel.BestStars.ToString();
		
		// The selected level must have at least three missions, because indexes 0 to 2 are read
		// without a bound check.
		_mission01.Text = _selectedLevel.Missions[0].Description;
		_mission02.Text = _selectedLevel.Missions[1].Description;
		_mission03.Text = _selectedLevel.Missions[2].Description;

		_setChecksNextUpdate = true;
	}

	private void Update () 
	{
		// The flag is cleared first, so the animations run once per Reset instead of restarting
		// every frame.
		if (_setChecksNextUpdate)
		{
			_setChecksNextUpdate = false;

			LevelStatistic _selectedLevel = GameManager.LevelManager.LevelStatistic;

			// The animation is chosen by name: "true" for a completed mission, "false" otherwise.
			_check01.PlayAnim( _selectedLevel.Missions[0].IsCompleted ? "true" : "false");
			_check02.PlayAnim( _selectedLevel.Missions[1].IsCompleted ? "true" : "false");
			_check03.PlayAnim( _selectedLevel.Missions[2].IsCompleted ? "true" : "false");

			// A fully completed level gets the second tip; any other level gets the first.
			if (_selectedLevel.IsCompleted)
			{
				_tip.Text = Strings.Get(StringsKeys.LevelCompletedTip02);
			}
			else
			{	
				_tip.Text = Strings.Get(StringsKeys.LevelCompletedTip01);
			}
		}

		//handle back key
		if (Input.GetKeyUp(KeyCode.Escape) && GameManager.PopupScript.State == PopupScript.PopupState.Hide) 
		{
			// This only runs when PopupScript reports Hide, so pressing back while a popup is
			// showing does not also leave this screen.
			MenuEvent();
		}

		// The countdown uses scaled deltaTime, so it stalls while Time.timeScale is zero. At 60
		// frames per second, 0.5 s runs out after about 30 frames. The two events and the sound
		// fire only on the frame the value crosses to zero or below, and not again until OnEnable
		// sets it.
		if (this._timeToPlayWin > 0)
		{
			this._timeToPlayWin -= UnityEngine.Time.deltaTime;

			if (this._timeToPlayWin <= 0)
			{
				GameManager.LogEvent( GameManager.LevelManager.Page, "Statistic", "UniqueComplete");
				GameManager.LogEvent( "Global", "Level", "Complete", GameManager.LevelManager.Page, 1);
				GameManager.FX_Win.PlayFX();
			}
		}
	}

	/// <summary>
	/// Zeroing _timeToPlayWin after handing off cancels a win sound that is still waiting, so it
	/// does not play once the player has moved on.
	/// </summary>
	public void NextEvent () 
	{
		GameManager.FX_Button.PlayFX();
		GameManager.LevelManager.NextLevel();

		this._timeToPlayWin = 0; 
	}
	
	public void RetryEvent () 
	{
		GameManager.FX_Button.PlayFX();
		GameManager.LevelManager.RetryLevel();

		this._timeToPlayWin = 0; 
	}
	
	/// <summary>
	/// Update also calls this when the back key is pressed.
	/// </summary>
	public void MenuEvent () 
	{
		GameManager.FX_Button.PlayFX();
		GameManager.GoToMenu();

		this._timeToPlayWin = 0;
	}

	/// <summary>
	/// The first enable is skipped. On each later enable this queues the win sound if the score
	/// marks a newly completed level, counts the play and lets ShowAds decide whether to show an
	/// offer.
	/// </summary>
	public void OnEnable () 
	{
		//avoid OnEnable first update
		if (_isFirstUpdate)
		{
			_isFirstUpdate = false;
			return;
		}

		//win sound
		if (GameManager.Score.NewLevelCompleted)
		{
			_timeToPlayWin = 0.5f;
		}

		// The count is incremented before ShowAds runs, so the first counted play is 1, which is
		// odd, and ShowAds returns without showing anything.
		PlayedTimes++;

		ShowAds();
	}

	/// <summary>
	/// If an interstitial is cached, it is shown and logged. The second check runs after that, so
	/// whenever nothing is cached at that point a new interstitial is requested for a later call.
	/// Nothing happens when Constants.CanShowAds is false.
	/// </summary>
	void CallChartBoost () 
	{
		if (!Constants.CanShowAds) return;

		//cache
		if (ChartBoostAndroid.hasCachedInterstitial(null))
		{
			ChartBoostAndroid.showInterstitial(null);
			GameManager.LogEvent("LevelClear", "Chartboost", "Show");
		}
		
		if (!ChartBoostAndroid.hasCachedInterstitial(null))
		{
			ChartBoostAndroid.cacheInterstitial(null);
		}
	}

	/// <summary>
	/// Shows a full-screen featured-app ad, unless Constants.CanShowAds is false.
	/// </summary>
	void CallTapJoy () 
	{
		if (!Constants.CanShowAds) return;

		TapjoyPlugin.ShowFeaturedAppFullScreenAd ();
	}

	/// <summary>
	/// Only even play counts do anything, and they map to six slots through _ad = (PlayedTimes/2) %
	/// 7 - 1. Counts 2, 4, 6, 8, 10 and 12 give 0 to 5: the upgrade offer, CallChartBoost,
	/// CallTapJoy, rating, follow and like. Count 14 gives 7 % 7 - 1 = -1, which matches no case,
	/// so nothing shows. Count 16 gives 0 again, so the cycle repeats every 14 plays.
	/// </summary>
	void ShowAds()
	{
		if (PlayedTimes % 2 != 0) return;

		int _ad = (PlayedTimes/2) % 7 - 1;

		switch(_ad) 
		{
			case 0:
			// Every case checks Constants.CanShowAds, either itself or in the helper it calls, so
			// nothing is shown while ads are off.
			if (Constants.CanShowAds)
			{
				Action deluxeGoAction = () => {
					GameManager.LogEvent("LevelClear", "Deluxe", "Try");
					GameManager.LogEvent("LevelClear", "Ads", "Deluxe", "Deluxe", 1);
					Application.OpenURL ("market://details?id=com.quaralorstudios.mazedeluxe");
				};

				// The No action is an empty lambda rather than null because PopupItem sets a
				// button label only when that button's action is non-null. The seven-argument
				// constructor places No on the left and Yes on the right, and the last lambda is
				// the close action.
				Action deluxeNoAction = () => {};	

				GameManager.PopupScript.EnqueueShow (new PopupItem( Strings.Get(StringsKeys.OfferDeluxeTitle), 
				                                                   Strings.Get(StringsKeys.OfferDeluxeContent), 
				                                                   StringsKeys.No, 
				                                                   deluxeNoAction, 
				                                                   StringsKeys.Yes, 
				                                                   deluxeGoAction, 
				                                                   () => {}));

				// This is logged right after EnqueueShow, whatever the player later chooses.
				GameManager.LogEvent("LevelClear", "Deluxe", "Show");
			} 
			break;

			case 1:
			Debug.Log("maze_cb");
			CallChartBoost();
			break;

			case 2:
			Debug.Log("maze_tj");
			CallTapJoy();
			break;

			case 3:
			Debug.Log("maze_rating");

			if (Constants.CanShowAds)
			{
				Action rateGoAction = () => {
					GameManager.LogEvent("LevelClear", "Rate", "Try");
					// The DoneRating flag is saved before Constants.RateUrl opens, so the choice
					// is stored even if the player then leaves the app for the store.
					PlayerPrefs.SetInt(PlayerPrefsKeys.DoneRating.ToString(), 1);
					PlayerPrefs.Save();
					Application.OpenURL (Constants.RateUrl);
				};
				
				string content = Strings.Get(StringsKeys.AskRatingContent2);

				GameManager.PopupScript.EnqueueShow (new PopupItem( Strings.Get(StringsKeys.AskRatingTitle), 
				                                                   content,
				                                                   StringsKeys.No, 
				                                                   () => {}, 
				                                                   StringsKeys.Yes, 
				                                                   rateGoAction, 
				                                                   () => {}));
				
				GameManager.LogEvent("LevelClear", "Rate", "Show");
			} 
			break;

			case 4:
			Debug.Log("maze_twitter");

			if (Constants.CanShowAds)
			{
				// The follow popup is skipped once the IsFollowingOnTwitter pref is 1. A missing
				// pref reads as 0.
				bool _isFollowing = PlayerPrefs.GetInt(PlayerPrefsKeys.IsFollowingOnTwitter.ToString(), 0) == 1;

				if (!_isFollowing)
				{
					Action followAction = () => 
					{
						GameManager.LogEvent("LevelClear", "Twitter", "Try");
						GameManager.FrozenTwitter.Follow();
					};

					string content = string.Format(Strings.Get(StringsKeys.FollowContent), 500);
					
					GameManager.PopupScript.EnqueueShow (new PopupItem( Strings.Get(StringsKeys.FollowTitle), 
					                                                   content,
					                                                   StringsKeys.No, 
					                                                   () => {}, 
					                                                   StringsKeys.Yes, 
					                                                   followAction, 
					                                                   () => {}));
					
					GameManager.LogEvent("LevelClear", "Twitter", "Show");
				}
			}
			break;

			case 5:
			Debug.Log("maze_fb");

			if (Constants.CanShowAds)
			{
				// This uses the same gate as the follow popup, but checks its own like pref.
				bool _isLiking = PlayerPrefs.GetInt(PlayerPrefsKeys.IsLikingQuaraLorStudios.ToString(), 0) == 1;
				
				if (!_isLiking)
				{
					Action likeAction = () => 
					{
						GameManager.LogEvent("LevelClear", "Facebook", "Try");
						GameManager.FrozenFacebook.Like();
						// Saves the like flag, then adds 250 Stars through ItemsManager. This is
						// the same amount that is formatted into the popup text below.
						PlayerPrefs.SetInt(PlayerPrefsKeys.IsLikingQuaraLorStudios.ToString(), 1);
						PlayerPrefs.Save();

						GameManager.ItemsManager[ItemType.Stars].Add (250);
					};
					
					string content = string.Format(Strings.Get(StringsKeys.LikeContent), 250);
						
					GameManager.PopupScript.EnqueueShow (new PopupItem( Strings.Get(StringsKeys.LikeTitle), 
					                                                   content,
					                                                   StringsKeys.No, 
					                                                   () => {}, 
					                                                   StringsKeys.Yes, 
					                                                   likeAction, 
					                                                   () => {}));
					
					GameManager.LogEvent("LevelClear", "Facebook", "Show");
				}
			}
			break;
		}
	}


	
}
