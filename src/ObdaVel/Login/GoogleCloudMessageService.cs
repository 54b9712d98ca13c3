using UnityEngine;

/// <summary>
/// Push registration: the Android host gives this device's push registration id, which is saved
/// on the server. A device without a push service gives none and nothing is sent.
/// </summary>
public static class GoogleCloudMessageService
{
    public static void RegisterDevice()
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            string regId = currentActivity.Call<string>("GetPushRegistrationId");
            if (!string.IsNullOrEmpty(regId))
            {
                GoogleGcmHttpService.GetInstance().RequestSendRegId(regId);
            }
        }
        catch (System.Exception e)
        {
            Gaple.TFDebugLog.Exception(e);
        }
    }
}
