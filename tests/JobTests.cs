/*
 * Runs the game end to end through the Game helper. Each test boots afresh with its own
 * PlayerPrefs file and drives the player with text commands such as wait, click, touch and key. It
 * then checks the printed log, the loaded level, the game's statics and the saved prefs. Engine
 * statics such as Time, Input and AudioListener are shared, so the assembly turns off parallel
 * runs, and each test begins with Game.Start, Game.Boot or Game.Gameplay.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
	/// <summary>
	/// Goes through FindSceneObjectsOfType, which counts inactive objects but skips prefab assets
	/// and destroyed objects, so a duplicated kept object would count as 2.
	/// </summary>
	private static int Count<T>()
	{
		return UnityEngine.Object.FindSceneObjectsOfType(typeof(T)).Length;
	}

	[Fact]
	public void StartUpLoadsTheMenuAndMakesTheSdkObjectsOnce()
	{
		Game.Start();
		Game.Run("wait 0.02");
		Assert.Equal("menu", Application.loadedLevelName);
		// After the first wait the menu is loaded but CanDoIAP is still false; it must turn true
		// only on the next wait.
		Assert.False(GameManager.CanDoIAP);
		Game.Run("wait 0.02");
		Assert.True(GameManager.CanDoIAP);

		// A round trip to gameplay and back builds the menu again, and each SDK object must still
		// exist exactly once.
		Game.Run("click btn_Play", "wait 1.1", "click btn_Menu", "wait 0.1");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(1, Count<CallJavaCode>());
		Assert.Equal(1, Count<IABAndroidManager>());
		Assert.Equal(1, Count<Imortal>());
	}

	[Fact]
	public void TheTitleShowsTotalsAndSavesTheSoundToggle()
	{
		// Calls NewPrefs rather than Start, so the values set below are already in place when Boot
		// starts the title screen.
		Game.NewPrefs();
		PlayerPrefs.SetInt("BestTime_1", 1000);
		PlayerPrefs.SetInt("BestHits_1", 0);
		PlayerPrefs.SetInt("BestStars_1", 5);
		PlayerPrefs.SetInt("BestTime_2", 3000);
		PlayerPrefs.SetInt(Constants.VirtualItemId(ItemType.Stars), 40);
		Game.Boot();
		var shown = Game.Run("wait 0.1", "show");
		// Level 1 has a time, hits and stars, and level 2 has only a time; the title must count 2
		// levels, 4 missions and the 40 stars.
		Assert.Contains("label_LevelsDone: Levels: 2/36", shown);
		Assert.Contains("label_MissionsDone: Missions: 4/108", shown);
		Assert.Contains("label_Coins: 40", shown);
		Assert.Contains("tb_Sounds: on", shown);

		Assert.Contains("tb_Sounds: off", Game.Run("click tb_Sounds", "show"));
		Assert.Equal(0, AudioListener.volume);
		// The stub's AudioSource.Play appends muted while AudioListener.volume is 0, so this shows
		// that the toggle silenced button sounds.
		Assert.Contains("sound: FX_Button (blank) muted", Game.Run("click btn_Credits"));
		// Booting again without NewPrefs keeps the same PlayerPrefs, so the title must read the
		// toggle back as off.
		Game.Boot();
		Assert.Contains("tb_Sounds: off", Game.Run("wait 0.1", "show"));
	}

	[Fact]
	public void MenuButtonsAndEscapeNavigate()
	{
		Game.Start();
		Assert.DoesNotContain("page Credits", Game.Run("wait 0.1"));
		Assert.Contains("page Credits", Game.Run("click btn_Credits", "wait 0.1"));
		Assert.NotNull(GameObject.Find("CreditsScript"));
		Game.Run("click btn_Back");
		Assert.NotNull(GameObject.Find("MainScript"));
		// Escape on the Credits page returns to the main page, and Escape on the main page quits.
		Game.Run("click btn_Credits", "key Escape");
		Assert.NotNull(GameObject.Find("MainScript"));
		Assert.Contains("OpenURL: market://search", Game.Run("click btn_MoreGames"));
		Assert.Contains("Application.Quit", Game.Run("key Escape"));

		// At 0.9 seconds the Loading screen is up but the menu scene is still loaded; by 1.1
		// seconds gameplay has replaced it.
		Game.Run("click btn_Play", "wait 0.9");
		Assert.NotNull(GameObject.Find("LoadingScript"));
		Assert.Equal("menu", Application.loadedLevelName);
		Game.Run("wait 0.2");
		Assert.Equal("gameplay", Application.loadedLevelName);
	}

	[Fact]
	public void RemoveAdsFailsUnpaidAndOffersThePageOnceBought()
	{
		Game.Start();
		// With no Succeed call, the purchase ends in the failure popup and NoAds stays at 0.
		var log = Game.Run("wait 0.1", "click btn_RemoveAds", "wait 0.5");
		Assert.Contains("IAB: purchase noads", log);
		Assert.Contains("popup: Purchase failed | The purchase could not be completed. | [Ok]", log);
		Assert.Equal(0, GameManager.ItemsManager[ItemType.NoAds].Quantity);

		Game.Run("click CenterButton", "wait 0.5");
		// Succeed reports the purchase for the NoAds id; the thank-you popup and one NoAds item
		// must follow.
		IABAndroidManager.Succeed(Constants.VirtualItemId(ItemType.NoAds));
		Assert.Contains("popup: Thank you! | Your purchase is complete.", Game.Run("wait 0.5"));
		Assert.Equal(1, GameManager.ItemsManager[ItemType.NoAds].Quantity);
		// Going to Credits and back builds the title page again, and the page now labels the
		// button as a link to the page.
		Assert.Contains("label_RemoveAds: Visit our page", Game.Run("click CenterButton", "wait 0.5", "click btn_Credits", "click btn_Back", "show"));
		Assert.Contains("OpenURL: " + Constants.FacebookURL, Game.Run("click btn_RemoveAds"));
	}

	[Fact]
	public void CreditsRewardTheLikeAndFollow()
	{
		Game.Start();
		Game.Run("wait 0.1", "click btn_Credits");
		// The popup already shows the 250-star reward, but Stars stays 0 until CenterButton closes
		// the popup.
		Assert.Contains("popup: Thank you! | You received 250 stars! | [Ok]", Game.Run("click btn_Facebook", "wait 0.5"));
		Assert.Equal(0, Game.Stars);
		Game.Run("click CenterButton", "wait 0.5");
		Assert.Equal(250, Game.Stars);
		Assert.Contains("OpenURL: " + Constants.FacebookURL, Game.Run("click btn_Facebook"));
		Assert.Contains("Twitter: follow", Game.Run("click btn_Twitter"));
	}

	[Fact]
	public void TheStartPanelShowsRecordsMissionsAndChecks()
	{
		Game.Gameplay();
		var shown = Game.Run("show");
		Assert.Contains("label_Name: Level 1", shown);
		Assert.Contains("label_Time: ?", shown);
		Assert.Contains("label_Hits: ? hits", shown);
		Assert.Contains("label_Mission01: Finish in 5 seconds or less", shown);
		Assert.Contains("ps_Check02: [false]", shown);

		Assert.Contains("label_Clock: 00:01", Game.Run("click btn_Play", "wait 1", "show"));
		// EndCollider finishes a one-second run with no hits; Retry must show that run as the
		// record, with mission 2 checked.
		shown = Game.Run("touch EndCollider", "wait 0.1", "click btn_Retry", "wait 0.1", "show");
		Assert.Contains("label_Time: 00:01.0", shown);
		Assert.Contains("label_Hits: 0 hits", shown);
		Assert.Contains("ps_Check02: [true]", shown);

		Game.Run("click btn_Menu", "wait 0.1");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void TiltTurnsTheCameraAndGravity()
	{
		Game.Gameplay();
		Game.Run("click btn_Play");
		var camera = GameObject.Find("Main Camera").transform;
		var ball = GameObject.Find("BallPool").rigidbody;
		// Holding D must move the camera to negative x, while gravity and the ball's velocity
		// point to positive x.
		Input.Press(KeyCode.D);
		Game.Run("wait 0.5");
		Assert.True(camera.position.x < -2);
		Assert.True(Physics.gravity.x > 1);
		Assert.True(ball.velocity.x > 0);
		// D is released before the Android run; there a tilt of 0.5 0 0 must show on the z axis of
		// the camera, gravity and the ball.
		Input.Release(KeyCode.D);

		Game.Gameplay("--platform", "Android");
		Game.Run("click btn_Play", "tilt 0.5 0 0", "wait 0.5");
		ball = GameObject.Find("BallPool").rigidbody;
		Assert.True(GameObject.Find("Main Camera").transform.position.z < -4);
		Assert.True(Physics.gravity.z > 1);
		Assert.True(ball.velocity.z > 0);
	}

	[Fact]
	public void BlocksAndStarsCountOnTheHud()
	{
		Game.Gameplay();
		Game.Run("click btn_Play");
		Assert.Contains("sound: FX_Duck", Game.Run("touch Duck1 8"));
		var log = Game.Run("touch Star1", "wait 1", "show");
		Assert.Contains("sound: FX_Star", log);
		Assert.Contains("label_Clock: 00:01", log);
		Assert.Contains("label_Hits: 1 hits", log);
		Assert.Contains("label_Stars: 1", log);
		// Find skips inactive and destroyed objects, so null means the collected star has left
		// play.
		Assert.Null(GameObject.Find("Star1"));
	}

	[Fact]
	public void ALostBallOffersARetry()
	{
		Game.Gameplay();
		Game.Run("click btn_Play", "hold W 0.5");
		// Moving the ball to y -11 counts as losing it: the Retry popup shows and timeScale is 0.
		Assert.Contains("popup: OOOPS! | You lost the ball! | [Retry]", Game.Run("move BallPool 0 -11 0", "wait 0.5"));
		Assert.Equal(0, Time.timeScale);

		Game.Run("click CenterButton", "wait 0.5");
		// Retry puts the ball back at y 0.5 and z -6 and reopens the start panel.
		var ball = GameObject.Find("BallPool");
		Assert.Equal(-6, ball.transform.position.z);
		Assert.Equal(0.5f, ball.transform.position.y);
		Assert.NotNull(GameObject.Find("LevelStartScript"));
	}

	[Fact]
	public void TheLevelEndsInTheHoleAndSavesTheBests()
	{
		Game.Gameplay();
		Game.Run("click btn_Play", "wait 1", "touch Star1", "touch Star2");
		// Two stars, the hole and EndCollider give the win sound and a stars record of 2, saved as
		// BestStars_1 and added to the player's stars.
		var log = Game.Run("touch HolePool", "touch EndCollider", "wait 1", "show");
		Assert.Contains("sound: FX_PoolHole", log);
		Assert.Contains("sound: FX_Win", log);
		Assert.Contains("label_Stars: 2", log);
		Assert.Contains("label_StarsRecord: 2", log);
		Assert.Contains("label_HitsRecord: 0", log);
		Assert.Contains("ps_Check03: [true]", log);
		Assert.Contains("lbl_Tip: Play again to improve your records!", log);
		Assert.Equal(2, PlayerPrefs.GetInt("BestStars_1", 0));
		Assert.Equal(2, Game.Stars);

		// A later finish that touches only EndCollider must not play FX_Win.
		Assert.DoesNotContain("FX_Win", Game.Run("click btn_Retry", "click btn_Play", "touch EndCollider", "wait 1"));
	}

	[Fact]
	public void TheClearPanelGoesOnAndShowsAdsEverySecondClear()
	{
		Game.Gameplay();
		// The first clear shows no popup; the second must show the Deluxe Edition ad.
		Assert.DoesNotContain("popup:", Game.Run("click btn_Play", "touch EndCollider", "wait 0.5"));
		Assert.Contains("label_Name: Level 1", Game.Run("click btn_Retry", "wait 0.1", "show"));
		Assert.Contains("popup: Deluxe Edition", Game.Run("click btn_Play", "touch EndCollider", "wait 0.5"));

		Assert.Contains("label_Name: Level 2", Game.Run("click LeftButton", "wait 0.5", "click btn_Next", "wait 0.1", "show"));
		Assert.Contains("sound: FX_StreetHole", Game.Run("click btn_Play", "touch EndCollider"));
		Game.Run("click btn_Menu", "wait 0.1");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void PauseStopsTimeAndSound()
	{
		Game.Gameplay();
		// Escape pauses the game: timeScale and the listener volume both drop to 0, and Resume
		// restores both to 1.
		Game.Run("click btn_Play", "key Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, AudioListener.volume);
		Game.Run("click btn_Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, AudioListener.volume);

		// Muting from the pause menu is saved as IsMute 1 and keeps the volume at 0 after Resume.
		Game.Run("key Menu", "click tb_Sound", "click btn_Resume");
		Assert.Equal(1, PlayerPrefs.GetInt("IsMute", 0));
		Assert.Equal(0, AudioListener.volume);

		Game.Run("pause", "click btn_Retry", "wait 0.1");
		Assert.NotNull(GameObject.Find("LevelStartScript"));
		Game.Run("click btn_Play", "pause", "click btn_Menu", "wait 0.1");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void PopupsQueueAndRunTheirActions()
	{
		Game.Start();
		Game.Run("wait 0.1");
		var calls = new List<string>();
		// Both popups are queued together, and only the first may show until it is answered.
		GameManager.PopupScript.EnqueueShow(new PopupItem("First", "one", StringsKeys.No, () => calls.Add("no"), StringsKeys.Yes, () => calls.Add("yes"), () => calls.Add("closed 1")));
		GameManager.PopupScript.EnqueueShow(new PopupItem("Second", "two", StringsKeys.Ok, () => calls.Add("ok"), () => calls.Add("closed 2")));
		var log = Game.Run("wait 0.5");
		Assert.Contains("popup: First | one | [No] [Yes]", log);
		Assert.DoesNotContain("Second", log);
		// RightButton picks Yes on the first popup; only after that does Second show.
		Assert.Contains("popup: Second | two | [Ok]", Game.Run("click RightButton", "wait 1"));
		Game.Run("click CenterButton", "wait 0.5");
		// No never runs, and each choice runs before its popup's close action.
		Assert.Equal(new[] { "yes", "closed 1", "ok", "closed 2" }, calls);
	}

	[Fact]
	public void TapjoyAwardsStarsOnAndroid()
	{
		Game.Start("--platform", "Android");
		// The earned points are spent at once, leaving a balance of 0, and they turn into 50 stars
		// after a prize popup.
		var log = Game.Run("wait 0.1", "tapjoy CurrencyEarned 50", "wait 0.5");
		Assert.Contains("Tapjoy: spend 50 points, balance 0", log);
		Assert.Contains("popup: Prize! | You earned 50 stars! | [Ok]", log);
		Assert.Equal(50, Game.Stars);

		Game.Run("tapjoy FeaturedAppLoaded");
		Assert.True(GameManager.TapJoyFeaturedAdLoaded);
		Game.Run("tapjoy FeaturedAppError none");
		Assert.False(GameManager.TapJoyFeaturedAdLoaded);
		Assert.True(GameManager.TapJoyFeaturedAdError);
	}

	[Fact]
	public void TheEditorSavesLevelsThatTheGameLoads()
	{
		// Levels are saved into a fresh temp data folder with only Strings linked to the source,
		// so no source level changes.
		var data = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(data, "Resources", "SerializadedLevels"));
		Directory.CreateSymbolicLink(Path.Combine(data, "Resources", "Strings"), Path.Combine(Player.SrcDir, "Resources", "Strings"));
		Game.DataPath = data;
		try
		{
			Game.Start("--scene", "1");
			// Three objects are placed in editor scene 1 and saved; gameplay must then load
			// exactly these, with Tire1 at x 3.
			Game.Run("place BallPool BallPool 1 0.5 2", "place Tire Tire1 3 0.5 0", "place HolePool HolePool 0 0 5", "gui Create Level");
			Game.Gameplay();
			Assert.Equal(new[] { "BallPool", "HolePool", "Tire1" }, UnityEngine.Object.FindSceneObjectsOfType(typeof(BasicReusableObject)).Concat(UnityEngine.Object.FindSceneObjectsOfType(typeof(Ball)))
				.Select(o => o.name).OrderBy(n => n));
			Assert.Equal(3, GameObject.Find("Tire1").transform.position.x);

			Game.Start("--scene", "2");
			// Rock is created after the scene loads and has no originator, so Create Level must
			// report it and write no file for level 2.
			new GameObject("Rock");
			Assert.Contains("Rock dont have originator", Game.Run("place Star Star1 0 0 0", "gui Create Level"));
			Assert.False(File.Exists(Path.Combine(data, "Resources", "SerializadedLevels", "2.bytes")));
			Game.Run("gui restart", "wait 0.1");
			Assert.Null(GameObject.Find("Star1"));
			Assert.Equal("2", Application.loadedLevelName);
		}
		finally
		{
			Game.DataPath = Player.SrcDir;
		}
	}

	[Fact]
	public void LabelsAreLocalized()
	{
		Game.Start("--language", "Portuguese");
		var shown = Game.Run("wait 0.1", "show");
		Assert.Contains("ps_Logo: [pt]", shown);
		Assert.Contains("label_Play: Jogar", shown);
		Assert.Contains("lbl_Value: Carregando", shown);

		// For each language, Strings.MyLanguage must follow Application.systemLanguage, and no key
		// may map to an empty string.
		foreach (var language in new[] { SystemLanguage.English, SystemLanguage.Portuguese })
		{
			Application.systemLanguage = language;
			Assert.Equal(language, Strings.MyLanguage);
			foreach (StringsKeys key in System.Enum.GetValues(typeof(StringsKeys))) Assert.NotEmpty(Strings.Get(key));
		}
	}

	[Fact]
	public void SpinnersTurnImortalStaysAndTheTimerCounts()
	{
		Game.Start("--scene", "spin");
		// These are added to a scene that is already loaded, so Awake and OnEnable run at once and
		// Start runs on the next frame.
		var spin = new GameObject("Spin").AddComponent<Spin>();
		var spin45 = new GameObject("Spin45").AddComponent<Spin45>();
		new GameObject("Music").AddComponent<Imortal>();
		Game.Run("wait 0.1");
		Assert.Equal(40, spin.transform.eulerAngles.z, 2);
		Assert.Equal(20, spin45.transform.eulerAngles.z, 2);
		// restart removes root objects that are not kept; Spin must go while Music, which holds
		// Imortal, stays.
		Game.Run("gui restart", "wait 0.02");
		Assert.Null(GameObject.Find("Spin"));
		Assert.NotNull(GameObject.Find("Music"));

		var timer = new Timer();
		timer.start();
		// Time.time is moved directly, outside any frame: 125.37 seconds is 2 minutes and 5.37
		// seconds, so Minutes is 2, Seconds is 5 and Fraction is 3.
		Time.time += 125.37f;
		timer.update();
		Assert.Equal(new[] { 2, 5, 3 }, new[] { timer.Minutes, timer.Seconds, timer.Fraction });
	}
}
