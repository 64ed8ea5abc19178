/*
 * Stopwatch based on Time.time: start records the start time, update splits the elapsed time into
 * parts while running, and stop freezes the last values.
 */
using UnityEngine;

public class Timer
{
    private bool startCountDown = false;

    public int Minutes { get; private set; }
    public int Seconds { get; private set; }
    public int Fraction { get; private set; }
    public float PlayTime { get; private set; }
    public float StartTime { get; private set; }

    public void init()
    {
    }

    public void start()
    {
        StartTime = Time.time;
        startCountDown = true;
    }

    public void stop()
    {
        startCountDown = false;
    }

    public void update()
    {
        if (startCountDown)
        {
            PlayTime = Time.time - StartTime;
            // E.g. 75.37 s gives Minutes 1, Seconds 15 and Fraction 3, the tenths digit.
            Minutes = (int)(PlayTime / 60);
            Seconds = (int)(PlayTime % 60);
            Fraction = (int)((PlayTime * 10) % 10);
        }
    }
}
