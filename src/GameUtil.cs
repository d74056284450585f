/*
 * Static helpers for curve sampling and time labels: a Bézier point found by repeated
 * interpolation, a minute/second/hundredths label, and a zero-padded h:m:s countdown label used by
 * the shop timers.
 */
using UnityEngine;

/// <summary>
/// 公用的工具
/// </summary>
public static class GameUtil
{
    /// <summary>
    /// Needs at least one point. For example, (0,0),(2,0),(2,2) at t=0.5 first reduce to
    /// (1,0),(2,1), then to (1.5,0.5), which is returned.
    /// </summary>
    public static Vector2 CalculateBezierPoint(Vector2[] points, float t)
    {
        int count = points.Length;
        Vector2[] temp = new Vector2[count];

        for (int i = 0; i < count; i++)
        {
            temp[i].x = points[i].x;
            temp[i].y = points[i].y;
        }

        while (count > 1)
        {
            for (int i = 0; i < count - 1; i++)
            {
                temp[i] = Vector2.Lerp(temp[i], temp[i + 1], t);
            }
            count--;
        }
        return temp[count - 1];
    }

    public static string GetTimeText(float second)
    {
        int min = (int)(second / 60);
        int sec = (int)(second % 60);

        return min + "'" + sec + "''" + (int)((second - (int)second) * 100);
    }

    public static string GetCooldownText(long second)
    {
        long time = second;
        // For example, 3725 gives 62 minutes and 1 hour, and then 5 seconds and 2 minutes remain,
        // so the label is "01:02:05".
        long min = time / 60;
        long hour = min / 60;
        time = time % 60;
        min = min % 60;
        hour = hour % 60;

        string h = hour > 9 ? hour.ToString() : "0" + hour;
        string m = min > 9 ? min.ToString() : "0" + min;
        string s = time > 9 ? time.ToString() : "0" + time;

        return h + ":" + m + ":" + s;
    }
}
