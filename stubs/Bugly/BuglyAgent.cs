// Stand-in for the Bugly crash-reporting SDK (not available here): it keeps its settings; no report is sent anywhere.
using UnityEngine;

public static class BuglyAgent
{
    public static string AppId { get; private set; }
    public static string UserId { get; private set; }

    public static void InitWithAppId(string appId)
    {
        AppId = appId;
        Debug.Log("BuglyAgent: crash reporting is not sent anywhere in this build");
    }

    public static void SetUserId(string userId) { UserId = userId; }
}
