/*
 * Tests the game's persistence and progression rules through the Game harness, which starts or
 * boots the game on player prefs before each check. The tests cover level bests and missions,
 * choosing the next level, ending a level, the edition's level count, item spending, score flags,
 * object pooling and sound clip choice. Most tests read state back through GameManager or through
 * fresh LevelStatistic objects loaded from prefs.
 */
using System.Linq;
using FrozenFramework.ReusableObject;
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void BestsAreKeptOnlyWhenBetterAndStarsAlwaysCount()
	{
		Game.Start();
		var level = new LevelStatistic(1, 1);
		Assert.False(level.IsDone);
		Assert.Equal(int.MaxValue, level.BestHits);

		// Worse values are written after better ones. The reloaded statistic must still hold 7.5,
		// 4 and 2.
		level.BestTime = 7.5f;
		level.BestHits = 4;
		level.BestStars = 2;
		level.BestTime = 9;
		level.BestHits = 6;
		level.BestStars = 1;

		var reloaded = new LevelStatistic(1, 1);
		Assert.True(reloaded.IsDone);
		Assert.Equal(7.5f, reloaded.BestTime);
		Assert.Equal(4, reloaded.BestHits);
		Assert.Equal(2, reloaded.BestStars);
		// The total is 3 because both star writes, 2 and then 1, are counted, even though only the
		// first is kept as the best.
		Assert.Equal(3, Game.Stars);
		Assert.Equal("00:07.50", level.BestTimeText);
		// 65 seconds formats as minutes, seconds and hundredths: 01:05.00.
		Assert.Equal("01:05.00", new LevelStatistic(2, 1) { BestTime = 65 }.BestTimeText);
	}

	[Fact]
	public void MissionsNeedAFinishedLevel()
	{
		Game.Start();
		var level = new LevelStatistic(1, 1);
		var time = new LessTimeMission(5, level);
		var hits = new LessHitsMission(3, level);
		var stars = new MoreCoinsMission(2, level);
		level.AddMission(time);
		level.AddMission(hits);
		level.AddMission(stars);
		Assert.False(time.IsCompleted);
		Assert.False(hits.IsCompleted);

		// Limits are inclusive: a time of exactly 5 and exactly 3 hits satisfy missions of 5 and
		// 3.
		level.BestTime = 5;
		level.BestHits = 3;
		level.BestStars = 1;
		Assert.True(time.IsCompleted);
		Assert.True(hits.IsCompleted);
		Assert.False(stars.IsCompleted);
		// The level is completed only when all of its missions are. One star short of the star
		// mission keeps it false.
		Assert.False(level.IsCompleted);

		level.BestStars = 2;
		Assert.True(level.IsCompleted);
		Assert.Equal("Finish in 5 seconds or less", time.Description);
	}

	[Fact]
	public void NextLevelTakesNewThenUnfinishedThenCompleted()
	{
		Game.NewPrefs();
		// Level 3 gets a best time of 0, while every other level has a time. Level 1 also gets
		// perfect hits and stars. Play is then expected to open level 3.
		for (var id = 1; id <= 36; id++) PlayerPrefs.SetInt("BestTime_" + id, id == 3 ? 0 : 9000);
		PlayerPrefs.SetInt("BestHits_1", 0);
		PlayerPrefs.SetInt("BestStars_1", 9);
		PlayerPrefs.SetInt("BestTime_1", 1000);
		Game.Boot();
		Game.Run("wait 0.1", "click btn_Play", "wait 1.1");
		var levels = GameManager.LevelManager;
		Assert.Equal(3, levels.SelectedLevel);

		GameManager.Score.Update(2);
		levels.EndLevel();
		levels.LevelStatistics[2].BestHits = 0;
		levels.LevelStatistics[2].BestStars = 9;
		levels.LevelStatistics[2].BestTime = 1;
		levels.NextLevel();
		Assert.Equal(4, levels.SelectedLevel);

		foreach (var level in levels.LevelStatistics.Values)
		{
			level.BestTime = 1;
			level.BestHits = 0;
			level.BestStars = 9;
		}
		levels.NextLevel();
		// With every level given perfect bests, the next level wraps back to 1.
		Assert.Equal(1, levels.SelectedLevel);
	}

	[Fact]
	public void EndLevelWaitsForEveryBallAndRequeues()
	{
		Game.Gameplay();
		var levels = GameManager.LevelManager;
		GameManager.Score.Update(3);
		levels.EndLevel();
		Assert.True(levels.LevelStatistic.IsDone);
		levels.NextLevel();
		Assert.Equal(2, levels.SelectedLevel);

		// Level 9 is expected to need two EndLevel calls before it counts as done, unlike level 1,
		// which is done after one.
		levels.SelectedLevel = 9;
		GameManager.Score.Reset();
		GameManager.Score.Update(3);
		levels.EndLevel();
		Assert.False(levels.LevelStatistic.IsDone);
		levels.EndLevel();
		Assert.True(levels.LevelStatistic.IsDone);
	}

	[Fact]
	public void TheAdsEditionKeepsIdsOneTo36()
	{
		Game.Start();
		Assert.Equal(Enumerable.Range(1, 36), GameManager.LevelManager.LevelStatistics.Keys.OrderBy(id => id));

		Game.NewPrefs();
		PlayerPrefs.SetInt(Constants.VirtualItemId(ItemType.NoAds), 1);
		Game.Boot();
		// With the no-ads item owned, 42 levels are expected instead of ids 1 to 36.
		Assert.Equal(42, GameManager.LevelManager.TotalLevels);
	}

	[Fact]
	public void ItemUseRefusesMoreThanThereIs()
	{
		Game.Start();
		var stars = GameManager.ItemsManager[ItemType.Stars];
		stars.Add(5);
		// Asking for more than the quantity returns false and spends nothing. Spending the exact
		// amount stores 0 under the item's Id.
		Assert.False(stars.Use(6));
		Assert.Equal(5, stars.Quantity);
		Assert.True(stars.Use(5));
		Assert.Equal(0, PlayerPrefs.GetInt(stars.Id, -1));
	}

	[Fact]
	public void ScoreFlagsOnlyTheFirstCompletion()
	{
		Game.Start();
		var score = GameManager.Score;
		score.Reset();
		score.Update(2);
		score.AddStar();
		score.EndOfLevel();
		Assert.False(score.NewLevelCompleted);

		score.Reset();
		score.Update(2);
		score.AddStar();
		score.AddStar();
		score.EndOfLevel();
		// The flag is set only in this middle case, where Update(2) and two stars precede
		// EndOfLevel.
		Assert.True(score.NewLevelCompleted);

		score.Reset();
		score.AddStar();
		score.AddStar();
		score.EndOfLevel();
		Assert.False(score.NewLevelCompleted);
	}

	[Fact]
	public void ThePoolReusesObjectsAndHandsUnusedOnesOutOnce()
	{
		Game.Gameplay();
		var pool = GameManager.ReusableObjectsFactory;
		var star = pool.RiseReusableObject(ReusableObjectType.Star);
		star.Activate();
		star.Deactivate();
		// A deactivated object is handed back by the next request of the same type.
		Assert.Same(star, pool.RiseReusableObject(ReusableObjectType.Star));

		pool.DeactivateAll();
		var tire = pool.RiseReusableObject(ReusableObjectType.Tire);
		var notUsed = pool.GetNotUsedObjects();
		Assert.Contains(star, notUsed);
		Assert.DoesNotContain(tire, notUsed);
		// A second call returns nothing, so each unused object is reported once.
		Assert.Empty(pool.GetNotUsedObjects());
	}

	[Fact]
	public void DefaultFXNeverRepeatsAClip()
	{
		Game.Start();
		var fx = GameManager.FX_Button;
		fx._fxs = new[] { new AudioClip { name = "a" }, new AudioClip { name = "b" }, new AudioClip { name = "c" } };
		AudioClip last = null;
		for (var i = 0; i < 50; i++)
		{
			fx.PlayFX();
			var clip = fx.GetComponent<AudioSource>().clip;
			// Across 50 plays from three clips, no clip may follow itself.
			Assert.NotSame(last, clip);
			last = clip;
		}
	}
}
