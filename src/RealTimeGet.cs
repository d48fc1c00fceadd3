/*
 * Static date helpers: a fixed placeholder date, the percentage of a timed task that has elapsed,
 * a plain difference between two dates, and parsing a date from a string.
 */
using System;
using System.Threading;
using UnityEngine;

public class RealTimeGet
{
    static Thread thread;

    public static DateTime GetDummyDate()
    {
        return new DateTime(1000, 1, 1);
    }
    public static void GetRealTime(Action<DateTime> endFunc)
    {
    }

    public static float TimeLeftPercent(DateTime now, TimeSpan research, DateTime need)
    {
        DateTime start = need - research;

        TimeSpan diff = now - start;

        // Worked example: research 10 h and need 18:00 give start 08:00; at 12:00 diff is 4 h,
        // giving 40. Times before start give negative values and times after need give values
        // above 100.
        float per = 100 * (float)((double)diff.Ticks / research.Ticks);

        return per;
    }


    public static TimeSpan Difference(DateTime a, DateTime b)
    {
        TimeSpan diff = a - b;

        return diff;
    }

    public static DateTime DateFromString(string str)
    {
        DateTime time;

        // Parses with the current culture and throws FormatException on text it cannot read.
        time = Convert.ToDateTime(str); 

        return time;
    }
}
