/*
 * Reads files and Java objects through an Android activity. Each call takes
 * UnityPlayer.currentActivity, asks it for its assets-manager object through
 * GetAssetsManagerInstance, then invokes the Java method of the same name with the path. Any
 * exception on that path is logged through TFDebugLog.Exception, and null is returned instead.
 */
using System;
using UnityEngine;
using Gaple;
using ObdaVel.Public;

/// <summary>
/// Read Save Area File Util
/// </summary>
public class ReadSaFileUtil
{
    public ReadSaFileUtil()
    {
    }
    /// <summary>
    /// Loads the file from sa.
    /// </summary>
    /// <returns>The file from sa.</returns>
    /// <param name="filePath">File path.</param>
    public static byte[] LoadFileFromSa(string filePath)
    {
        try
        {
            AndroidJavaClass jca = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject javaActivity = jca.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject javaInstance = javaActivity.Call<AndroidJavaObject>("GetAssetsManagerInstance");

            // The Java byte array returned by the call is converted to a C# byte[].
            byte[] file = javaInstance.Call<byte[]>("LoadFileFromSa", filePath);

            return file;
        }
        catch (Exception ex)
        {
            TFDebugLog.Exception(ex);
        }

        return null;
    }

    public static object LoadObjectFromSa(string filePath)
    {
        try
        {
            AndroidJavaClass jca = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject javaActivity = jca.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject javaInstance = javaActivity.Call<AndroidJavaObject>("GetAssetsManagerInstance");

            // The result is returned as an AndroidJavaObject wrapper typed as object; callers must
            // cast it back to use it.
            AndroidJavaObject javaObject = javaInstance.Call<AndroidJavaObject>("LoadObjectFromSa", filePath);

            return javaObject;
        }
        catch (Exception ex)
        {
            TFDebugLog.Exception(ex);
        }

        return null;
    }
}
