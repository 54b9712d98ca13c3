/*
 * Calls OpenGooglePlay on a helper obtained from the current Android activity via UnityPlayer;
 * unlike the Facebook helpers, it does not catch exceptions, so they reach the caller.
 */
using Gaple;
using UnityEngine;

public class GooglePlayJniHelper
{
    public static int GoToAppStore(string detailsId, string googlePlayUrl)
    {
        AndroidJavaClass class2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject @static = class2.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject obj3 = @static.Call<AndroidJavaObject>("GetGooglePlayHelper", new object[0]);
        int num = obj3.Call<int>("OpenGooglePlay", new object[] { detailsId, googlePlayUrl });
        return num;
    }
}
