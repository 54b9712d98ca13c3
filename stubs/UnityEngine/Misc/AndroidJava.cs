// Stand-in for UnityEngine's Android bridge (engine and phone not available here): AndroidJavaClass/AndroidJavaObject
// answered by a plain device. What the device answers:
//   UnityPlayer.currentActivity                          the activity
//   activity.onCloseLogoActivity()                       closes the splash (nothing to close)
//   activity.JudgeHaspermission([go, ok, fail, perm])    next frame sends (as UnitySendMessage) "0" to go.ok when
//                                                        AndroidDevice.PermissionGranted, else "-1" to go.fail
//   activity.GetPermissionInstance().checkPermission(receiver, code, perms)  "code&true" / "code&false" at once
//   activity.GetAppMemoryInfo().getMemoryInfo()          "<total>MB-<available>MB-<used by this process>MB"
//   activity.GetGooglePlayHelper().OpenGooglePlay(id, url)  opens url (the store page) as the store app does; 0
//   activity.GetAppJniHelper().IsFacebookAppInstalled()  false; OpenFaceBookApp(url, id) opens url in the browser
//   activity.GetAssetsManagerInstance().LoadFileFromSa(p)  the bytes of streamingAssetsPath/p, null when missing
// Anything else throws AndroidJavaException (java.lang.NoSuchMethodError), as a missing Java method does.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        // Whether the user grants the permissions the game asks for.
        public static bool PermissionGranted { get; set; } = true;
        // What the billing helpers answer a purchase with: not paid (the store's "billing unavailable").
        public const int PurchaseUnpaid = 3;
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_Class;

        internal AndroidJavaObject(string className, bool unused) { m_Class = className; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Convert<ReturnType>(Invoke(methodName, args, false)); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Convert<ReturnType>(Invoke(methodName, args, true)); }
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (m_Class == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return Convert<FieldType>(new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", false));
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + fieldName + " in " + m_Class);
        }
        public void Dispose() { }

        static T Convert<T>(object value)
        {
            if (value == null) return default(T);
            if (value is T t) return t;
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        static string Arg(object[] args, int i)
        {
            if (args != null && args.Length == 1 && args[0] is string[] arr) args = arr;
            return args != null && i < args.Length && args[i] != null ? args[i].ToString() : null;
        }

        object Invoke(string method, object[] args, bool isStatic)
        {
            switch (m_Class + "." + method)
            {
                case "com.unity3d.player.UnityPlayerActivity.onCloseLogoActivity":
                    return null;
                case "com.unity3d.player.UnityPlayerActivity.JudgeHaspermission":
                {
                    string go = Arg(args, 0), ok = Arg(args, 1), fail = Arg(args, 2);
                    bool granted = AndroidDevice.PermissionGranted;
                    StandInTicker.Ensure();
                    StandInTicker.Post(() => UnitySendMessage(go, granted ? ok : fail, granted ? "0" : "-1"));
                    return null;
                }
                case "com.unity3d.player.UnityPlayerActivity.GetPermissionInstance":
                    return new AndroidJavaObject("PermissionManager", false);
                case "PermissionManager.checkPermission":
                    return Arg(args, 1) + "&" + (AndroidDevice.PermissionGranted ? "true" : "false");
                case "com.unity3d.player.UnityPlayerActivity.GetAppMemoryInfo":
                    return new AndroidJavaObject("MemoryInfo", false);
                case "MemoryInfo.getMemoryInfo":
                    return MemoryInfo();
                case "com.unity3d.player.UnityPlayerActivity.GetGooglePlayHelper":
                    return new AndroidJavaObject("GooglePlayHelper", false);
                case "GooglePlayHelper.OpenGooglePlay":
                    Application.OpenURL(Arg(args, 1));
                    return 0;
                // Billing: no store account on this device, so a purchase never completes as paid.
                case "com.unity3d.player.UnityPlayerActivity.GetGooglePayHelper":
                    return new AndroidJavaObject("GooglePayHelper", false);
                case "com.unity3d.player.UnityPlayerActivity.GetFortumoPayHelper":
                    return new AndroidJavaObject("FortumoPayHelper", false);
                case "GooglePayHelper.Init":
                    return null;
                case "GooglePayHelper.Purchase":
                case "FortumoPayHelper.Purchase":
                    return AndroidDevice.PurchaseUnpaid;
                // No push service on this device: no registration id.
                case "com.unity3d.player.UnityPlayerActivity.GetPushRegistrationId":
                    return "";
                case "com.unity3d.player.UnityPlayerActivity.GetAppJniHelper":
                    return new AndroidJavaObject("AppJniHelper", false);
                case "AppJniHelper.IsFacebookAppInstalled":
                    return false;
                case "AppJniHelper.OpenFaceBookApp":
                    Application.OpenURL(Arg(args, 0));
                    return null;
                case "com.unity3d.player.UnityPlayerActivity.GetAssetsManagerInstance":
                    return new AndroidJavaObject("AssetsManager", false);
                case "AssetsManager.LoadFileFromSa":
                {
                    string path = Path.Combine(Application.streamingAssetsPath, Arg(args, 0) ?? "");
                    return File.Exists(path) ? File.ReadAllBytes(path) : null;
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "method " + method + " in " + m_Class);
        }

        // As the engine's UnitySendMessage: the method on the active object of that name, with one string.
        static void UnitySendMessage(string objectName, string methodName, string message)
        {
            var go = objectName == null ? null : GameObject.Find(objectName);
            if (go == null) { Debug.LogError("UnitySendMessage: object " + objectName + " not found"); return; }
            go.SendMessage(methodName, message, SendMessageOptions.RequireReceiver);
        }

        static string MemoryInfo()
        {
            long total = 0, avail = 0;
            if (File.Exists("/proc/meminfo"))
                foreach (var line in File.ReadAllLines("/proc/meminfo"))
                {
                    var parts = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 2) continue;
                    if (parts[0] == "MemTotal") total = long.Parse(parts[1]) / 1024;
                    if (parts[0] == "MemAvailable") avail = long.Parse(parts[1]) / 1024;
                }
            long used = Process.GetCurrentProcess().WorkingSet64 / (1024 * 1024);
            return total + "MB-" + avail + "MB-" + used + "MB";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}
