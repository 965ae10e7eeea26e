// Stand-ins for the WeChat SDK (WXScene, WXApi: login and share) and the Xiaomi account SDK (XMApi: login),
// outside libraries that the game's RGSdkManager calls. Nothing leaves the machine: a login answers at once with a
// new token and the nickname set here; a share is recorded in WXApi.shares and written to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum WXScene
{
    WXSceneSession = 0,
    WXSceneTimeline = 1
}

public static class WXApi
{
    /// <summary>Whether the WeChat app is on the device.</summary>
    public static bool installed = true;

    /// <summary>The nickname the next login answers with.</summary>
    public static string nickName = "微信玩家";

    /// <summary>Every share so far, e.g. "WXSceneSession text: hello" or "WXSceneTimeline image: 1234 bytes".</summary>
    public static readonly List<string> shares = new List<string>();

    public static bool IsWXAppInstalled()
    {
        return installed;
    }

    /// <summary>Asks the user to authorise the login; onAuthorized gets the token and the nickname.</summary>
    public static void SendAuth(Action<string, string> onAuthorized)
    {
        Debug.Log("[WeChat] login " + nickName);
        onAuthorized("wx-" + Guid.NewGuid().ToString("N"), nickName);
    }

    public static void ShareText(string text, WXScene scene)
    {
        Record(scene + " text: " + text);
    }

    public static void ShareImage(byte[] png, WXScene scene)
    {
        Record(scene + " image: " + png.Length + " bytes");
    }

    private static void Record(string share)
    {
        shares.Add(share);
        Debug.Log("[WeChat] share " + share);
    }
}

public static class XMApi
{
    /// <summary>The nickname the next login answers with.</summary>
    public static string nickName = "小米玩家";

    /// <summary>Logs in to the Xiaomi account; onLogin gets the session token and the nickname.</summary>
    public static void Login(Action<string, string> onLogin)
    {
        Debug.Log("[Xiaomi] login " + nickName);
        onLogin("xm-" + Guid.NewGuid().ToString("N"), nickName);
    }
}
