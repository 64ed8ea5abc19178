/*
 * Mission met when the level's best recorded hit count is at or under the given limit.
 */
using System;

public class LessHitsMission : IMission
{
  private int _hits;
  private LevelStatistic _levelStatistic;
  public LessHitsMission(int hits, LevelStatistic levelStatistic)
  {
    _hits = hits;
    _levelStatistic = levelStatistic;
  }

  public string Description
  {
    get { return String.Format(Strings.Get(StringsKeys.LessHitsMission), _hits); }
  }

  public bool IsCompleted
  {
    get
    {
      // Unplayed levels report int.MaxValue hits and so never pass.
      return _levelStatistic.BestHits <= _hits;
    }
  }
}
