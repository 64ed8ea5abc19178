/*
 * Per-level score: Reset starts a run, Update adds time while active, hits and stars are counted,
 * and EndOfLevel stops timing and writes the results into the current level statistic.
 */
using System;

public class Score
{
    private bool IsActive { get; set; }
    public float TimeSpent { get; private set; }
    public int Hits { get; private set; }
    public int Coins { get; private set; }
    public bool NewLevelCompleted { get; private set; }

    public void Update(float deltaTime)
    {
        if (IsActive)
        {
            TimeSpent += deltaTime;
        }
    }

    public string TimeText
    {
        get
        {
            // Keeps mm:ss.ff from the TimeSpan text of GameManager.Score, adding ".00" on whole
            // seconds; e.g. 75.4 s gives "01:15.40" and 75 s gives "01:15.00".
            var time = TimeSpan.FromSeconds(GameManager.Score.TimeSpent).ToString().Substring(3);
            time = time.Length > 8 ? time.Substring(0, 8) : time;
            return time.Length == 5 ? time + ".00" : time;
        }
    }

    public void Reset()
    {
        TimeSpent = 0.0f;
        Hits = 0;
        Coins = 0;
        IsActive = true;
        NewLevelCompleted = false;
    }

    public void EndOfLevel()
    {
        IsActive = false;
        var levelStatistic = GameManager.LevelManager.LevelStatistic;
        var oldIsCompleted = levelStatistic.IsCompleted;
        levelStatistic.BestTime = TimeSpent;
        levelStatistic.BestHits = Hits;
        levelStatistic.BestStars = Coins;
        // NewLevelCompleted is set only when these writes turn the statistic from not completed to
        // completed.
        if (!oldIsCompleted && levelStatistic.IsCompleted)
        {
            NewLevelCompleted = true;
        }
    }

    public void AddHit()
    {
        Hits++;
    }

    public void AddStar()
    {
        Coins++;
    }
}
