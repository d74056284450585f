// Stand-in for Bugly's BuglyAgent: crash reporting set-up that only logs.
using UnityEngine;

public sealed class BuglyAgent
{
    public static void ConfigDebugMode(bool enable)
    {
        Debug.Log("BuglyAgent ConfigDebugMode " + enable);
    }

    public static void InitWithAppId(string appId)
    {
        Debug.Log("BuglyAgent InitWithAppId " + appId);
    }
}
