/*
 * Opens the game's fans page, preferring the installed Facebook app over the browser. The JNI
 * helper reaches the current Android activity through UnityPlayer, asks it for a helper object,
 * and calls Java methods on that object. Any exception is logged and swallowed, so a failure
 * becomes false or no action.
 */
using System;
using Gaple;
using ObdaVel.GameCfg;
using ObdaVel.Pattern;
using UnityEngine;

public class ActivityJniHelper
{
    public static bool IsFBAppInstalled()
    {
        bool flag = false;
        try
        {
            AndroidJavaClass class2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject @static = class2.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject obj3 = @static.Call<AndroidJavaObject>("GetAppJniHelper", new object[0]);
            // CallStatic is made on the helper instance that the activity returns, and a failure
            // anywhere in this chain leaves the result false.
            flag = obj3.CallStatic<bool>("IsFacebookAppInstalled", new object[0]);
        }
        catch (Exception exception)
        {
            TFDebugLog.Error("ActivityJniHelper IsFBAppInstalled Exception.");
            TFDebugLog.Exception(exception);
        }
        return flag;
    }

    public static void OpenFBookApp(string url, string fbId = "")
    {
        try
        {
            AndroidJavaClass class2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject @static = class2.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject obj3 = @static.Call<AndroidJavaObject>("GetAppJniHelper", new object[0]);
            obj3.Call("OpenFaceBookApp", new object[] { url, fbId });
        }
        catch (Exception exception)
        {
            TFDebugLog.Error("ActivityJniHelper OpenFBookApp Exception. url: ", url, " fbId: ", fbId);
            TFDebugLog.Exception(exception);
        }
    }
}

public class ActivityHelper
{
    public static void ShowFansPage()
    {
        try
        {
            string fansUrl = Singleton<MainConfig>.Instance.FansUrl;
            // When the check fails or throws, it reports false, so the page falls back to
            // Application.OpenURL with the same configured URL.
            if (ActivityJniHelper.IsFBAppInstalled())
            {
                ActivityJniHelper.OpenFBookApp(fansUrl, string.Empty);
            }
            else
            {
                Application.OpenURL(fansUrl);
            }
        }
        catch (Exception exception)
        {
            TFDebugLog.Error(new object[] { "Show-FansPage Exception" });
            TFDebugLog.Exception(exception);
        }
    }
}
