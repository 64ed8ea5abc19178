/*
 * Mission met when the level's best star count reaches the target; the value named coins is
 * compared with BestStars, and unplayed levels start at 0 stars.
 */
using System;

public class MoreCoinsMission : IMission
{
  private int _coins;
  private LevelStatistic _levelStatistic;
  public MoreCoinsMission(int coins, LevelStatistic levelStatistic)
  {
    _coins = coins;
    _levelStatistic = levelStatistic;
  }

  public string Description
  {
    get { return String.Format(Strings.Get(StringsKeys.MoreCoinsMission), _coins); }
  }

  public bool IsCompleted
  {
    get
    {
      return _levelStatistic.BestStars >= _coins;
    }
  }
}
