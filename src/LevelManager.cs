/*
 * Loads every serialized level from resources, pairs each with a hard-coded statistic that holds
 * its ball count and three missions, and decides which level to play next. The constructor fills
 * both dictionaries, trims both when ads can be shown, freezes time and sorts the statistics into
 * three queues: new, done but not completed, and completed. NextLevel peeks a queue head into
 * SelectedLevel and calls CreateLevel, which rebuilds the scene from the level's mementos through
 * the reusable-object factory and leaves time frozen until StartLevel. EndLevel counts finished
 * balls and, once the level's ball count is reached, moves the level from the head of its queue to
 * the tail of the queue matching its state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using FrozenFramework.Patterns;
using Object = UnityEngine.Object;
using FrozenFramework.ReusableObject;
using UnityEngine;
using System.Collections;
using System.IO;

public class LevelManager
{
  /// <summary>
  /// One formatter is shared by every CreateLevel call to turn a level's stored bytes back into
  /// mementos.
  /// </summary>
  private static BinaryFormatter formatter = new BinaryFormatter();
  /// <summary>
  /// Each statistic id sits in exactly one of the three queues: new levels with no recorded time,
  /// done levels with missions still open, and completed levels. Their heads are what NextLevel
  /// picks from and EndLevel moves.
  /// </summary>
  private Queue<int> NewLevelsQueue = new Queue<int>();
  private Queue<int> NotCompletedLevelsQueue = new Queue<int>();
  private Queue<int> CompletedLevelsQueue = new Queue<int>();
  /// <summary>
  /// CreateStatistics must run before FillQueues, which reads the statistics to fill the queues.
  /// </summary>
  public LevelManager()
  {
    Levels = new Dictionary<int, Level>();

    // Every TextAsset under the SerializadedLevels resources folder is one level; other asset
    // types are skipped.
    var texts = Resources.LoadAll("SerializadedLevels");
    foreach (var text in texts)
    {
      if (text is TextAsset)
      {
        var textAsset = (TextAsset)text;

        // The asset name is the level id, so it must parse as an integer or Convert.ToInt32
        // throws; a repeated id overwrites the earlier entry.
        var id = Convert.ToInt32(text.name);

        var level = new Level(id, textAsset.bytes);
        Levels[id] = level;
      }
    }
    SelectedLevel = 1;

    // When ads can be shown, only the first part of the levels is kept: total is Count divided by
    // 1.2, truncated, and keys from Count down to total + 2 are removed. With 40 levels total is
    // 33, so ids 35 to 40 go and 1 to 34 stay. The removed keys are the numbers counted down from
    // Count, not the highest ids present.
    if (Constants.CanShowAds)
    {
      var total = (int)(Levels.Count / 1.2f);
      for (int i = Levels.Count; i > total + 1; i--)
      {
        Levels.Remove(i);
      }
    }

    // Time stays frozen from construction until StartLevel.
    pause(true);
    CreateStatistics();
    FillQueues();
  }

  /// <summary>
  /// Looks up the scene object named Level on every access; restored level objects are parented
  /// under it.
  /// </summary>
  private Transform LevelTransform
  {
    get { return GameObject.Find("Level").transform; }
  }

  /// <summary>
  /// Id of the level to build or score; starts at 1 and keys both Levels and LevelStatistics.
  /// </summary>
  public int SelectedLevel
  {
    get;
    set;
  }

  /// <summary>
  /// Throws KeyNotFoundException if SelectedLevel has no statistic, for example after the ad
  /// trimming removed it.
  /// </summary>
  public LevelStatistic LevelStatistic
  {
    get { return LevelStatistics[SelectedLevel]; }
  }

  /// <summary>
  /// True only once CreateLevel has finished building; it stays false if that call returned to the
  /// menu or threw.
  /// </summary>
  public bool Done { get; private set; }

  /// <summary>
  /// Level bytes loaded from assets, keyed by id.
  /// </summary>
  public IDictionary<int, Level> Levels { get; private set; }
  /// <summary>
  /// Hard-coded statistics keyed by id; these, not Levels, drive the queues and the totals.
  /// </summary>
  public IDictionary<int, LevelStatistic> LevelStatistics = new Dictionary<int, LevelStatistic>();

  private void CreateStatistics()
  {
    // Each block builds one level's statistic from its id and ball count and adds a time limit in
    // seconds, a hit limit and a star target. Level 1, for example, has one ball and is completed
    // with a best time of 5 s or less, 3 hits or fewer and at least 2 stars.
    var levelStatistic = new LevelStatistic(1, 1);
    levelStatistic.AddMission(new LessTimeMission(5, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(3, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(2, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(2, 1);
    levelStatistic.AddMission(new LessTimeMission(5, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(6, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(3, 1);
    levelStatistic.AddMission(new LessTimeMission(6, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(5, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(4, 1);
    levelStatistic.AddMission(new LessTimeMission(7, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(5, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(5, 1);
    levelStatistic.AddMission(new LessTimeMission(7, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(8, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(6, 1);
    levelStatistic.AddMission(new LessTimeMission(7, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(5, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(7, 1);
    levelStatistic.AddMission(new LessTimeMission(9, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(10, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(8, 1);
    levelStatistic.AddMission(new LessTimeMission(11, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(20, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(9, 2);
    levelStatistic.AddMission(new LessTimeMission(8, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(12, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(10, 1);
    levelStatistic.AddMission(new LessTimeMission(12, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(16, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(11, 1);
    levelStatistic.AddMission(new LessTimeMission(12, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(20, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(12, 1);
    levelStatistic.AddMission(new LessTimeMission(11, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(20, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(13, 2);
    levelStatistic.AddMission(new LessTimeMission(11, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(30, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(14, 1);
    levelStatistic.AddMission(new LessTimeMission(12, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(30, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(15, 1);
    levelStatistic.AddMission(new LessTimeMission(12, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(25, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(16, 1);
    levelStatistic.AddMission(new LessTimeMission(9, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(17, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(17, 1);
    levelStatistic.AddMission(new LessTimeMission(12, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(20, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(18, 1);
    levelStatistic.AddMission(new LessTimeMission(16, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(32, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(19, 4);
    levelStatistic.AddMission(new LessTimeMission(19, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(50, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(20, 1);
    levelStatistic.AddMission(new LessTimeMission(7, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(4, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(21, 1);
    levelStatistic.AddMission(new LessTimeMission(8, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(8, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(22, 1);
    levelStatistic.AddMission(new LessTimeMission(10, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(5, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(23, 1);
    levelStatistic.AddMission(new LessTimeMission(10, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(10, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(24, 1);
    levelStatistic.AddMission(new LessTimeMission(12, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(20, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(5, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(25, 4);
    levelStatistic.AddMission(new LessTimeMission(25, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(65, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(26, 1);
    levelStatistic.AddMission(new LessTimeMission(35, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(70, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(5, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(27, 1);
    levelStatistic.AddMission(new LessTimeMission(10, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(10, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(28, 2);
    levelStatistic.AddMission(new LessTimeMission(11, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(32, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(29, 3);
    levelStatistic.AddMission(new LessTimeMission(22, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(60, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(30, 2);
    levelStatistic.AddMission(new LessTimeMission(24, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(70, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(31, 2);
    levelStatistic.AddMission(new LessTimeMission(12, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(25, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(32, 2);
    levelStatistic.AddMission(new LessTimeMission(15, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(35, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(33, 4);
    levelStatistic.AddMission(new LessTimeMission(15, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(35, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(34, 4);
    levelStatistic.AddMission(new LessTimeMission(18, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(40, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(5, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(35, 1);
    levelStatistic.AddMission(new LessTimeMission(30, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(40, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(5, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(36, 4);
    levelStatistic.AddMission(new LessTimeMission(30, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(80, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(3, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(37, 2);
    levelStatistic.AddMission(new LessTimeMission(18, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(40, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(38, 1);
    levelStatistic.AddMission(new LessTimeMission(16, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(40, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(5, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(39, 4);
    levelStatistic.AddMission(new LessTimeMission(15, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(70, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(5, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(40, 1);
    levelStatistic.AddMission(new LessTimeMission(13, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(30, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(41, 2);
    levelStatistic.AddMission(new LessTimeMission(12, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(40, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(4, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;

    levelStatistic = new LevelStatistic(42, 3);
    levelStatistic.AddMission(new LessTimeMission(20, levelStatistic));
    levelStatistic.AddMission(new LessHitsMission(70, levelStatistic));
    levelStatistic.AddMission(new MoreCoinsMission(5, levelStatistic));
    LevelStatistics[levelStatistic.Id] = levelStatistic;


    // Same truncating rule as the constructor, applied here to the statistics by their own count.
    if (Constants.CanShowAds)
    {
      var total = (int)(LevelStatistics.Count / 1.2f);
      for (int i = LevelStatistics.Count; i > total + 1; i--)
      {
        LevelStatistics.Remove(i);
      }
    }
  }

  private void FillQueues()
  {
    // SortedList orders its keys with LevelStatistic.CompareTo, so levels are enqueued completed
    // first, then done, then new, and within each queue they follow from least recently played,
    // ties going to the lower id.
    var order = new SortedList<LevelStatistic, int>();
    foreach (var ls in LevelStatistics.Values)
    {
      order.Add(ls, 0);
    }

    foreach (var ls in order.Keys)
    {
      AdjustLevelInQueue(ls);
    }
  }

  private void AdjustLevelInQueue(LevelStatistic ls)
  {
    // Completed is checked before done because every completed level is also done; the id goes to
    // the tail of the chosen queue.
    if (ls.IsCompleted)
    {
      CompletedLevelsQueue.Enqueue(ls.Id);
    }
    else if (ls.IsDone)
    {
      NotCompletedLevelsQueue.Enqueue(ls.Id);
    }
    else
    {
      NewLevelsQueue.Enqueue(ls.Id);
    }

  }

  private void Update()
  {

  }

  /// <summary>
  /// Resumes time and shows the GamePlay panel on a level that CreateLevel left frozen.
  /// </summary>
  public void StartLevel()
  {
    pause(false);
    GameManager.HUD.BringIn("GamePlay", UIPanelManager.MENU_DIRECTION.NONE);
  }

  /// <summary>
  /// Rebuilds the current SelectedLevel without touching the queues.
  /// </summary>
  public void RetryLevel()
  {
    CreateLevel();
  }

  /// <summary>
  /// Count of EndLevel calls since CreateLevel reset it to 0.
  /// </summary>
  private int _ballsToEnd;
  /// <summary>
  /// Each call marks one ball finished; the level only ends once the count reaches the statistic's
  /// Balls, so level 19 with 4 balls ends on the fourth call. Without a GameManager instance only
  /// the counter changes.
  /// </summary>
  public void EndLevel()
  {
    _ballsToEnd++;
    if (GameManager.HaveInstance && _ballsToEnd >= LevelStatistic.Balls)
    {
      GameManager.Score.EndOfLevel();

      // After Score.EndOfLevel runs, the level is taken off the head of the first queue it heads
      // and re-queued at the tail of the queue that fits its state now, so a level whose statistic
      // now counts as completed goes to the completed queue. If it heads none of them the queues
      // stay unchanged.
      if (CompletedLevelsQueue.Count > 0 && CompletedLevelsQueue.Peek() == LevelStatistic.Id)
      {
        CompletedLevelsQueue.Dequeue();
        AdjustLevelInQueue(LevelStatistic);
      }
      else if (NotCompletedLevelsQueue.Count > 0 && NotCompletedLevelsQueue.Peek() == LevelStatistic.Id)
      {
        NotCompletedLevelsQueue.Dequeue();
        AdjustLevelInQueue(LevelStatistic);
      }
      else if (NewLevelsQueue.Count > 0 && NewLevelsQueue.Peek() == LevelStatistic.Id)
      {
        NewLevelsQueue.Dequeue();
        AdjustLevelInQueue(LevelStatistic);
      }

      GameManager.LevelClearScript.Reset();
      GameManager.FX_MenuOut.PlayFX();
      GameManager.HUD.BringIn("LevelClear", UIPanelManager.MENU_DIRECTION.NONE);
    }
  }

  /// <summary>
  /// Sets Unity's global time scale: 0 freezes time-driven updates, 1 runs at normal speed.
  /// </summary>
  public void pause(bool pause)
  {
    if (pause)
      Time.timeScale = 0;
    else
      Time.timeScale = 1f;
  }

  /// <summary>
  /// Chooses the next level by priority, new levels first, then done but incomplete, then
  /// completed, and builds it. Heads are only peeked, so a level stays at its queue head until
  /// EndLevel or the loop below moves it.
  /// </summary>
  public void NextLevel()
  {
    if (NewLevelsQueue.Count > 0)
    {
      SelectedLevel = NewLevelsQueue.Peek();
    }
    else if (NotCompletedLevelsQueue.Count > 0)
    {
      SelectedLevel = NotCompletedLevelsQueue.Peek();
      // Incomplete levels that have since become completed are moved to the completed queue one by
      // one until an incomplete head remains; if the queue runs dry, the completed queue's head is
      // chosen instead. For example with heads 4 then 9 where 4 is now completed, 4 moves and 9 is
      // selected.
      while (NotCompletedLevelsQueue.Count > 0 && LevelStatistic.IsCompleted)
      {
        NotCompletedLevelsQueue.Dequeue();
        AdjustLevelInQueue(LevelStatistic);
        if (NotCompletedLevelsQueue.Count > 0)
        {
          SelectedLevel = NotCompletedLevelsQueue.Peek();
        }
        else
        {
          SelectedLevel = CompletedLevelsQueue.Peek();
        }
      }
    }
    else
    {
      SelectedLevel = CompletedLevelsQueue.Peek();
    }
    CreateLevel();
  }

  /// <summary>
  /// Builds SelectedLevel from scratch: resets the ball counter, score and flags, freezes time,
  /// shows the LevelStart panel and returns every pooled object before restoring the level's
  /// mementos.
  /// </summary>
  public void CreateLevel()
  {
    GameManager.IsBallLost = false;
    _ballsToEnd = 0;
    // Time stays at 0 until StartLevel sets it back to 1.
    Time.timeScale = 0;

    GameManager.Score.Reset();
    GameManager.LevelStartScript.Reset();
    GameManager.FX_MenuOut.PlayDelayedFX(0.15f);
    GameManager.HUD.BringIn("LevelStart", UIPanelManager.MENU_DIRECTION.NONE);
    GameManager.ReusableObjectsFactory.DeactivateAll();
    GameManager.IsLevelClear = false;


    GameManager.ReusableObjectsFactory.DeactivateAll();
    Done = false;

    // An id missing from Levels, such as one past the last kept level, loads the menu scene
    // instead and leaves Done false.
    if (!Levels.ContainsKey(SelectedLevel))
    {
      Application.LoadLevel("menu");
      return;
    }

    var level = Levels[SelectedLevel];

    // The LevelText object is optional; when present it shows the level number.
    var guiText = GameObject.Find("LevelText");
    if (guiText != null)
    {
      guiText.GetComponent<GUIText>().text = SelectedLevel.ToString();
    }

    Stream binaryFile = new MemoryStream(level.Bytes);
    try
    {
      // The bytes must deserialize to a list of mementos; a failed cast or deserialization, or any
      // failure while restoring, is caught and logged with the level id, and objects restored
      // before the failure stay active.
      IList<IMemento> mementos = (IList<IMemento>)formatter.Deserialize(binaryFile);

      foreach (var memento in mementos)
      {
        if (memento is BasicMemento)
        {
          var basicMemento = (BasicMemento)memento;

          // A pooled object of the memento's type is raised; it must implement IOriginator and be
          // a MonoBehaviour, receives the saved state and is then activated and parented under
          // Level.
          var originator =
            GameManager.ReusableObjectsFactory.RiseReusableObject(basicMemento.ReusableObjectType);
          ((IOriginator)originator).SetMemento(memento);
          originator.Activate();
          ((MonoBehaviour)originator).transform.parent = LevelTransform;
        }
      }
    }
    catch (Exception e)
    {
      Debug.Log("error on:" + level.Id + "\n" + e);
    }

    // The stream is closed after the catch, so it is also closed when restoring failed.
    binaryFile.Close();

    // Logs the page name, such as Game_7 for level 7.
    GameManager.LogPageView(Page);
    //Garbage collector
    var unUsedObjects = GameManager.ReusableObjectsFactory.GetNotUsedObjects();
    // Every pooled object the factory reports as not used is destroyed along with its GameObject,
    // after its PackedSprite components are set to unmanaged; a pooled object that is not a
    // MonoBehaviour throws, which stops the loop and leaves Done false.
    foreach (var unUsedObject in unUsedObjects)
    {
      if (unUsedObject is MonoBehaviour)
      {
        var monoBehaviour = (MonoBehaviour)unUsedObject;

        var packedSprites = monoBehaviour.GetComponents<PackedSprite>();

        foreach (var packedSprite in packedSprites)
        {
          packedSprite.Managed = false;
        }
        Object.Destroy(monoBehaviour.gameObject);
      }
      else
      {
        throw new Exception(unUsedObject + "- invalid.");
      }
    }

    // Reached only when the menu was not loaded and the cleanup loop did not throw.
    Done = true;
  }

  public string Page
  {
    get
    {
      return "Game_" + SelectedLevel;
    }
  }

  public int TotalLevels
  {
    get
    {
      // Counts statistics, so after ad trimming it reflects the trimmed statistics, not the loaded
      // level assets.
      return LevelStatistics.Values.Count;
    }
  }

  public int TotalDoneLevels
  {
    get
    {
      // A level counts as done once a best time has been recorded for it.
      var count = 0;
      foreach (var item in LevelStatistics.Values)
      {
        if (item.IsDone)
        {
          count++;
        }
      }
      return count;
    }
  }

  public int TotalMissions
  {
    get
    {
      // Sum of every level's mission count; three per level as built in CreateStatistics.
      var count = 0;
      foreach (var level in LevelStatistics.Values)
      {
        count += level.Missions.Count;
      }
      return count;
    }
  }

  public int TotalCompletedMissions
  {
    get
    {
      // Missions are counted one by one, so a level with two of its three missions met adds 2 even
      // though it is not completed.
      var count = 0;
      foreach (var level in LevelStatistics.Values)
      {
        foreach (var mission in level.Missions)
        {
          if (mission.IsCompleted) count++;
        }
      }
      return count;
    }
  }

  public SpriteText timeHUD;

}
