/*
 * Runs the main menu screen. Awake does one-time setup per process, guarded by a static flag: it
 * instantiates the SDK, analytics and music prefabs and configures ads and in-app billing. Start
 * is a coroutine that sends the player's progress totals to a server, waits for the reply, parses
 * rank numbers from its XML, passes them to GameManager and then refreshes the stats labels.
 * Update refreshes stats and sets up the banner on the first frame, applies the saved mute setting
 * on the frame after each enable, and quits on the back key. The button handlers play sounds,
 * switch panels or open external pages.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class MainScript : MonoBehaviour {

	public GameObject _callJavaCode;
	public GameObject _tapjoyPlugin;
	public GameObject _chartBoostAndroidManager;
	public GameObject _facebookManager;
	public GameObject _twitterAndroidManager;
	public GameObject _iABAndroidManager;
	public GameObject _googleAnalytics;
	public GameObject _storeKitManager;
	public GameObject _chartboostManager_iOS;
	public GameObject _twitterManager_iOS;
	public GameObject _adMobManager;
	public GameObject _adMobManager_iOS;
	public GameObject _musicPrefab;

	private bool _firstUpdate = true;

	private SpriteText _missionsDone;
	private SpriteText _levelsDone;
	private SpriteText _stars;

	private SpriteText _levelRanking;
	private SpriteText _missionRanking;
	private SpriteText _starRanking;

	/// <summary>
	/// This flag is static, so Init runs only on the first Awake in the process, even if this menu
	/// scene loads again.
	/// </summary>
	private static bool _doneInit = false;
	/// <summary>
	/// True while the ranking request is pending. While it is set, RefreshStats shows the loading
	/// text for every rank.
	/// </summary>
	private bool _isLoading = true;
	private bool _setSoundNextUpdate = false;

	private UIStateToggleBtn SoundButton
	{
		get;
		set;
	}

	/// <summary>
	/// The toggle is found on first use and cached. A missing IsMute pref reads as 0, so a new
	/// player starts unmuted at volume 1.
	/// </summary>
	private void SetSound () 
	{
		if (SoundButton == null)
		{
			SoundButton = this.transform.parent.FindChild("ps_Panel").FindChild("tb_Sounds").GetComponent<UIStateToggleBtn>();
		}

		bool _isMute = PlayerPrefs.GetInt(PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
		
		if (!_isMute)
		{
			SoundButton.SetToggleState("on");
			AudioListener.volume = 1f;
		}
		else
		{
			SoundButton.SetToggleState("off");
			AudioListener.volume = 0f;
		}
	}

	/// <summary>
	/// Sound is applied on the next Update rather than here. A page view is logged on every enable.
	/// </summary>
	void OnEnable ()
	{
		_setSoundNextUpdate = true;
		GameManager.LogPageView("Main");
	}

	void Awake () 
	{
		if (!_doneInit)
		{
			_doneInit = true;
			Init();
		}
	}

	/// <summary>
	/// As a coroutine, this sends the request and resumes only when the download finishes. Only
	/// then does it clear _isLoading and parse the reply.
	/// </summary>
	IEnumerator Start()
	{
		if (Strings.MyLanguage == SystemLanguage.Portuguese)
		{
			GameObject _obj = GameObject.Find("ps_Logo");
			PackedSprite _logoSpr = _obj.GetComponent<PackedSprite>();
			_logoSpr.PlayAnim("pt");
		}

		// The query carries the player id, the done-level count, the completed-mission count and
		// the Stars quantity.
		string _url = string.Format("http://www.maze-server.example/server/Maze/save.php?id={0}&levels={1}&missions={2}&coins={3}", Constants.PlayerId, GameManager.LevelManager.TotalDoneLevels, GameManager.LevelManager.TotalCompletedMissions, GameManager.ItemsManager[ItemType.Stars].Quantity);
		
		WWW _www = new WWW(_url);
		_isLoading = true;

		yield return _www;
		
		_isLoading = false;

		try
		{
			XmlDocument _xmlDocument = new XmlDocument();
			// A null XmlResolver stops the parser from fetching external resources, such as DTDs,
			// that the reply might reference.
			_xmlDocument.XmlResolver = null;
			_xmlDocument.LoadXml(_www.text);
			
			// Only children of a root element named rankings are read. The levels, missions and
			// coins values are parsed as integers; any that are absent stay 0, which RefreshStats
			// shows as the loading text. A malformed reply or a non-numeric value throws, the
			// catch logs it, and SetRanks is not called.
			XmlNodeList _xnList = _xmlDocument.SelectNodes("/rankings");
			
			int _levels  = 0;
			int _missions  = 0;
			int _coins  = 0;

			foreach (XmlNode _xn in _xnList)
			{
				foreach (XmlNode _node in _xn.ChildNodes)
				{
					if (_node.Name == "levels")
						_levels = Convert.ToInt32(_node.InnerText);
					
					else if (_node.Name == "missions")
						_missions = Convert.ToInt32(_node.InnerText);

					else if (_node.Name == "coins")
						_coins = Convert.ToInt32(_node.InnerText);
				}
			}

			GameManager.SetRanks(_levels, _missions, _coins);
			RefreshStats();
		}
		catch (Exception _e)
		{
			Debug.Log(_e);
		}
	}
	
	private void Update () 
	{
		// On the first frame only, the stats are drawn and the banner is set up. The ranks show
		// the loading text while _isLoading is true.
		if (_firstUpdate)
		{
			_firstUpdate = false;

			RefreshStats();
			ConfigureAdMob();
		}

		//handle back key
		if (Input.GetKeyUp(KeyCode.Escape) && GameManager.PopupScript.State == PopupScript.PopupState.Hide) 
		{	
			// When no popup is showing, back quits the application from this screen.
			Application.Quit();
		}

		if (_setSoundNextUpdate)
		{
			_setSoundNextUpdate = false;
			SetSound();

			// With ads off, the remove-ads label gets the VisitFBPage text. This matches
			// RemoveAdsEvent, which then opens Constants.FacebookURL instead.
			if (!Constants.CanShowAds)
			{
				GameObject.Find("label_RemoveAds").GetComponent<SpriteText>().Text = Strings.Get(StringsKeys.VisitFBPage);
			}
		}
	}

	void Init()
	{
		// A sleep timeout of -1 keeps the device screen from dimming while the game runs.
		Screen.sleepTimeout = -1;

		//Instantiate all the sdks

		GameObject googleAnalytics = (GameObject)Instantiate(_googleAnalytics);
		// Instantiated objects get "(Clone)" appended to their names. Stripping it gives these
		// objects the same names as their prefabs; the other managers instantiated below keep the
		// suffix.
		googleAnalytics.name = googleAnalytics.name.Replace("(Clone)", string.Empty);

		GameObject callJavaCode = (GameObject)Instantiate(_callJavaCode);
		callJavaCode.name = callJavaCode.name.Replace("(Clone)", string.Empty);

		GameObject tapjoyPlugin = (GameObject)Instantiate(_tapjoyPlugin);
		tapjoyPlugin.name = tapjoyPlugin.name.Replace("(Clone)", string.Empty);

		GameObject facebookManager = (GameObject)Instantiate(_facebookManager);
		facebookManager.name = facebookManager.name.Replace("(Clone)", string.Empty);

		Instantiate(_iABAndroidManager);

		Instantiate(_chartBoostAndroidManager);
		
		Instantiate(_twitterAndroidManager);

		Instantiate(_adMobManager);
		
		// These configure calls run after the manager objects above have been instantiated.
		ConfigureChartBoost();
		ConfigureTapjoy();
		ConfigureIAP();

		GameObject music = (GameObject)Instantiate(_musicPrefab);
		music.name = music.name.Replace("(Clone)", string.Empty);
	}

	/// <summary>
	/// Unlike Init, this runs on the first Update of every MainScript instance. When ads are
	/// allowed, it creates a smart banner at the bottom center.
	/// </summary>
	void ConfigureAdMob()
	{
		if (Constants.CanShowAds)
		{
			AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
			AdMobAndroid.createBanner(AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter);
		}
	}

	void ConfigureChartBoost ()
	{
		if (Constants.CanShowAds)
		{
			Debug.Log ("maze_"+ Constants.ChartBoostAppID);
			ChartBoostAndroid.init(Constants.ChartBoostAppID, Constants.ChartBoostAppSignature);
			
			if (Constants.CanShowAds)
			{
				ChartBoostAndroid.cacheInterstitial(null);
			}
		}
	}

	void ConfigureTapjoy ()
	{
	}

	/// <summary>
	/// Billing is initialised with the app's public key. CanDoIAP and the purchase success and
	/// failure handlers are set only when billingSupportedEvent reports back.
	/// </summary>
	void ConfigureIAP ()
	{
		IABAndroid.init(Constants.AndroidPublickKey);
		
		IABAndroidManager.billingSupportedEvent += (bool result) =>
		{
			GameManager.CanDoIAP = result;

			IABAndroidManager.purchaseSucceededEvent += GameManager.IAPSucceeded;
			IABAndroidManager.purchaseFailedEvent += GameManager.IAPFailed;
		};
	}

	/// <summary>
	/// Each label is looked up once and cached. On that first lookup, the level and star ranking
	/// labels are moved to the left and right screen edges, one unit in from ScreenWidth/2. A rank
	/// of 0, or a pending request, shows the loading text; otherwise "#" is followed by the rank,
	/// so rank 12 shows #12. Totals are shown as done/total.
	/// </summary>
	public void RefreshStats ()
	{
		if (_missionsDone == null)
		{
			_missionsDone = this.transform.parent.FindChild("ps_Panel").FindChild("label_MissionsDone").GetComponent<SpriteText>();
		}

		if (_levelsDone == null)
		{
			_levelsDone = this.transform.parent.FindChild("ps_Panel").FindChild("label_LevelsDone").GetComponent<SpriteText>();
		}

		if (_stars == null)
		{
			_stars = this.transform.parent.FindChild("ps_Panel").FindChild("label_Coins").GetComponent<SpriteText>();
		}

		if (_levelRanking == null)
		{
			Transform _pai = this.transform.parent.FindChild("lbl_LevelRanking");
			_pai.position = new Vector3(-GameManager.ScreenWidth/2 + 1, _pai.position.y, _pai.position.z);
			_levelRanking = _pai.FindChild("lbl_Value").GetComponent<SpriteText>();
		}

		if (_missionRanking == null)
		{
			_missionRanking = this.transform.parent.FindChild("lbl_MissionRanking").FindChild("lbl_Value").GetComponent<SpriteText>();
		}

		if (_starRanking == null)
		{
			Transform _pai = this.transform.parent.FindChild("lbl_StarRanking");
			_pai.position = new Vector3(GameManager.ScreenWidth/2 - 1, _pai.position.y, _pai.position.z);
			_starRanking = _pai.FindChild("lbl_Value").GetComponent<SpriteText>();
		}

		if (GameManager.LevelsRank == 0 || _isLoading)
			_levelRanking.Text = Strings.Get(StringsKeys.Loading);
		else
			_levelRanking.Text = "#"+ GameManager.LevelsRank;

		if (GameManager.MissionsRank == 0 || _isLoading)
			_missionRanking.Text = Strings.Get(StringsKeys.Loading);
		else
			_missionRanking.Text = "#"+ GameManager.MissionsRank;

		
		if (GameManager.StarsRank == 0 || _isLoading)
			_starRanking.Text = Strings.Get(StringsKeys.Loading);
		else
			_starRanking.Text = "#"+ GameManager.StarsRank;

		_levelsDone.Text 	= Strings.Get(StringsKeys.Levels) +": "+ GameManager.LevelManager.TotalDoneLevels +"/"+ GameManager.LevelManager.TotalLevels;
		_missionsDone.Text 	= Strings.Get(StringsKeys.Missions) +": "+ GameManager.LevelManager.TotalCompletedMissions +"/"+ GameManager.LevelManager.TotalMissions;
		_stars.Text 		= GameManager.ItemsManager[ItemType.Stars].Quantity.ToString();
	}
	
	/// <summary>
	/// Plays the click, schedules the menu-out sound 0.1 s later and brings in the Loading panel
	/// through the scene's PanelManager object.
	/// </summary>
	public void PlayEvent () 
	{
		GameManager.FX_Button.PlayFX();
		GameManager.FX_MenuOut.PlayDelayedFX(0.1f);
		GameObject.Find("PanelManager").GetComponent<UIPanelManager>().BringIn("Loading", UIPanelManager.MENU_DIRECTION.Forwards);
	}

	/// <summary>
	/// Opens a store search page and logs both an event and a page view.
	/// </summary>
	public void MoreGamesEvent () 
	{
		GameManager.FX_Button.PlayFX ();	
		Application.OpenURL("market://search?q=pub:\"QuaraLor Studios\"");

		GameManager.LogEvent ("Title", "MoreGames", "Show");
		GameManager.LogPageView ("MoreGames");
	}
	
	public void CreditsEvent () 
	{
		GameManager.FX_Button.PlayFX();
		GameManager.FX_MenuOut.PlayDelayedFX(0.1f);
		GameObject.Find("PanelManager").GetComponent<UIPanelManager>().BringIn("Credits", UIPanelManager.MENU_DIRECTION.Forwards);
	}

	/// <summary>
	/// With ads on, this logs the try and starts GameManager.RemoveAds. With ads off, it opens
	/// Constants.FacebookURL instead.
	/// </summary>
	public void RemoveAdsEvent () 
	{
		if (Constants.CanShowAds)
		{
			GameManager.LogEvent ("Main", "RemoveAds", "Try");

			GameManager.FX_Button.PlayFX ();

			GameManager.RemoveAds();
		}
		else
		{
			Application.OpenURL(Constants.FacebookURL);
		}
	}
	
	/// <summary>
	/// Reads the toggle's current StateName. "on" saves IsMute as 0 and sets full volume, "off"
	/// saves 1 and silences audio, and any other state name changes nothing.
	/// </summary>
	public void SoundEvent () 
	{
		if (SoundButton.StateName == "on")
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.IsMute.ToString(), 0);
			PlayerPrefs.Save();
			
			AudioListener.volume = 1f;
		}
		else
			if (SoundButton.StateName == "off")
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.IsMute.ToString(), 1);
			PlayerPrefs.Save();
			
			AudioListener.volume = 0f;
		}
	}
	
}
