/*
 * Sends the player to the app's store listing using two configured values, and returns the Java
 * side's integer result unchanged.
 */
using Gaple;
using ObdaVel.GameCfg;
using ObdaVel.Pattern;
using UnityEngine;

public class GooglePlayHelper
{
    public static int GoToAppStoreMainPage()
    {
        string detailsId = Singleton<MainConfig>.Instance.AppStoreUrl;
        string googlePlayUrl = Singleton<MainConfig>.Instance.AppStoreWebViewUrl;
        int num = GooglePlayJniHelper.GoToAppStore(detailsId, googlePlayUrl);
        return num;
    }
}
