/*
 * Mission met when the level's best recorded time, in seconds, is at or under the given limit.
 */
using System;

public class LessTimeMission : IMission
{
  private int _time;
  private LevelStatistic _levelStatistic;
  public LessTimeMission(int time, LevelStatistic levelStatistic)
  {
    _time = time;
    _levelStatistic = levelStatistic;
  }

  public string Description
  {
    get { return String.Format(Strings.Get(StringsKeys.LessTimeMission), _time); }
  }

  public bool IsCompleted
  {
    get
    {
      float bestTime = _levelStatistic.BestTime;
      // BestTime is 0 until a time is saved; the > 0 check stops unplayed levels from passing.
      return bestTime <= _time && bestTime > 0;
    }
  }
}
