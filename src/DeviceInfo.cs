using UnityEngine;

/// <summary>
/// Device values sent with login and statistics requests, read from the engine's SystemInfo.
/// </summary>
public static class DeviceInfo
{
    public static string DeviceUniqueID
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    /// <summary>
    /// The imei the HTTP layer signs requests with: the device's unique id.
    /// </summary>
    public static string Imei
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public static string ModuleName
    {
        get { return SystemInfo.deviceModel; }
    }

    /// <summary>
    /// Model and operating system, e.g. "Pixel 3|Android OS 10 / API-29".
    /// </summary>
    public static string DeviceCheckInfo
    {
        get { return SystemInfo.deviceModel + "|" + SystemInfo.operatingSystem; }
    }
}
