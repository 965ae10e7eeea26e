// Stand-in for the Bugly crash-report SDK (BuglyAgent, outside library): each call is recorded as one log
// line; only the members the game scripts call.
using UnityEngine;

public static class BuglyAgent
{
    public static void InitWithAppId(string appId)
    {
        Debug.Log("[Bugly] InitWithAppId " + appId);
    }

    public static void EnableExceptionHandler()
    {
        Debug.Log("[Bugly] EnableExceptionHandler");
    }

    public static void SetUserId(string userId)
    {
        Debug.Log("[Bugly] SetUserId " + userId);
    }
}
