/*
 * Tracks one level's ball count, its missions and the player's saved bests, reading each value
 * lazily from PlayerPrefs under a key made of the value kind and the level id, then caching it.
 * Setters save only improvements, log them through GameManager and flush PlayerPrefs at once.
 * IsDone means a time was recorded and IsCompleted means that plus every mission met; together
 * they give the ordering LevelManager uses to sort levels into queues.
 */
using System;
using System.Collections.Generic;
using FrozenFramework;
using UnityEngine;

public class LevelStatistic : IComparable<LevelStatistic>
{
  private int? _bestTimeMilliseconds;
  private int? _bestHits;
  private int? _bestStars;
  private DateTime? _lastPlayedTime;

  public LevelStatistic(int id, int balls)
  {
    Id = id;
    Balls = balls;
    Missions = new List<IMission>();
  }

  public int Balls { get; private set; }
  public IList<IMission> Missions { get; private set; }

  public int Id { get; private set; }

  public void AddMission(IMission mission)
  {
    Missions.Add(mission);
  }

  private int BestTimeMilliseconds
  {
    get
    {
      if (_bestTimeMilliseconds == null)
      {
        _bestTimeMilliseconds = PlayerPrefs.GetInt(Key(PlayerPrefsKeys.BestTime), 0);
      }
      return _bestTimeMilliseconds.Value;
    }
    set
    {
      // A value is stored only if it beats the saved one or nothing is saved yet (0); with 8000
      // saved, 7500 is kept and 9000 ignored. The first save also logs the level as done.
      if (BestTimeMilliseconds > value || BestTimeMilliseconds == 0)
      {
        if (BestTimeMilliseconds == 0)
        {
          GameManager.LogEvent(GameManager.LevelManager.Page, "Statistic", "UniqueDone");
          GameManager.LogEvent("Global", "Level", "Done", GameManager.LevelManager.Page,1);
        }

        GameManager.LogEvent(GameManager.LevelManager.Page, "Statistic", "BestTime", value.ToString(), value);
        PlayerPrefs.SetInt(Key(PlayerPrefsKeys.BestTime), value);
        _bestTimeMilliseconds = value;
        PlayerPrefs.Save();
      }
    }
  }

  public float BestTime
  {
    get
    {
      return BestTimeMilliseconds / 1000f;
    }
    set
    {
      // LastPlayedTime is updated on every set, even when the time is not an improvement.
      LastPlayedTime = DateTime.Now;
      BestTimeMilliseconds = (int)(value * 1000);
    }
  }

  public string BestTimeText
  {
    get
    {
      // Drops the hours part and trims to mm:ss.ff: 12.5 s gives 00:00:12.5000000, then
      // 00:12.5000000, then 00:12.50; a whole 12 s gives 00:12, padded to 00:12.00.
      var bestTime = TimeSpan.FromSeconds(BestTime).ToString().Substring(3);
      bestTime = bestTime.Length > 8 ? bestTime.Substring(0, 8) : bestTime;
      return bestTime.Length == 5 ? bestTime + ".00" : bestTime;
    }
  }

  public int BestHits
  {
    get
    {
      if (_bestHits == null)
      {
        // With nothing saved the default is int.MaxValue, so any first result counts as an
        // improvement.
        _bestHits = PlayerPrefs.GetInt(Key(PlayerPrefsKeys.BestHits), int.MaxValue);
      }
      return _bestHits.Value;
    }
    set
    {
      if (value < BestHits)
      {
        GameManager.LogEvent(GameManager.LevelManager.Page, "Statistic", "BestHits", value.ToString(), value);
        PlayerPrefs.SetInt(Key(PlayerPrefsKeys.BestHits), value);
        _bestHits = value;
        PlayerPrefs.Save();
      }
    }
  }

  public int BestStars
  {
    get
    {
      if (_bestStars == null)
      {
        _bestStars = PlayerPrefs.GetInt(Key(PlayerPrefsKeys.BestStars), 0);
      }
      return _bestStars.Value;
    }
    set
    {
      // Every set adds the stars to the Stars item total, even when it is not a new best.
      GameManager.ItemsManager[ItemType.Stars].Add(value);
      if (value > BestStars)
      {
        GameManager.LogEvent(GameManager.LevelManager.Page, "Statistic", "BestStars", value.ToString(), value);
        PlayerPrefs.SetInt(Key(PlayerPrefsKeys.BestStars), value);
        _bestStars = value;
        PlayerPrefs.Save();
      }
    }
  }

  public DateTime LastPlayedTime
  {
    get
    {
      if (_lastPlayedTime == null)
      {
        _lastPlayedTime = new DateTime(long.Parse(PlayerPrefs.GetString(Key(PlayerPrefsKeys.LastPlayedTime), DateTime.MinValue.Ticks.ToString())));
      }
      return _lastPlayedTime.Value;
    }
    set
    {
      PlayerPrefs.SetString(Key(PlayerPrefsKeys.LastPlayedTime), value.Ticks.ToString());
      _lastPlayedTime = value;
      PlayerPrefs.Save();
    }
  }

  private string Key(PlayerPrefsKeys type)
  {
    // For example the BestTime kind on level 7 gives the key BestTime_7.
    return string.Format("{0}_{1}", type, Id);
  }

  public bool IsDone
  {
    get
    {
      return BestTimeMilliseconds > 0;
    }
  }

  public bool IsCompleted
  {
    get
    {
      foreach (var mission in Missions)
      {
        if (!mission.IsCompleted) return false;
      }
      // Returning IsDone means a level with all missions met still needs a recorded time.
      return IsDone;
    }
  }

  public int LevelOfComplete
  {
    get
    {
      // 0 for completed, 1 for done with missions still open, 2 for never done.
      if (IsDone && IsCompleted) return 0;
      if (!IsCompleted && IsDone) return 1;
      return 2;
    }
  }

  /// <summary>
  /// Sorts by LevelOfComplete ascending, then by earlier LastPlayedTime, then by lower Id; two
  /// statistics with the same Id throw.
  /// </summary>
  public int CompareTo(LevelStatistic other)
  {
    if (other == null) return -1;
    if (LevelOfComplete > other.LevelOfComplete) return 1;
    if (LevelOfComplete < other.LevelOfComplete) return -1;

    if (LevelOfComplete == other.LevelOfComplete)
    {
      if (LastPlayedTime > other.LastPlayedTime) return 1;
      if (LastPlayedTime < other.LastPlayedTime) return -1;

      if (Id < other.Id) return -1;
      if (Id > other.Id) return 1;
      throw new Exception("Ids duplicados");
    }
    throw new Exception("estado não permitido");
  }
}
