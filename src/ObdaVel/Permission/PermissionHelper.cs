/*
 * Asks the Android activity whether a set of permissions is granted, and remembers each request
 * code used for asking. CheckPermission records the code in a shared static list, calls into Java
 * through UnityPlayer's current activity, and parses a reply of the form "code&result".
 * isExistCode and RequestCodes let other code check or read that list afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gaple;
namespace ObdaVel.Permission
{
    public class PermissionHelper
    {
        public PermissionHelper()
        {
        }

        /// <summary>
        /// Shared for the whole process and filled only by CheckPermission, which adds a code at
        /// most once; RequestCodes hands out this same list object.
        /// </summary>
        private static List<PermissionRequestCode> listRequestCode = new List<PermissionRequestCode>();


        public static bool isExistCode(int requestCode)
        {
            for(int i=0;i<listRequestCode.Count;i++)
            {
                PermissionRequestCode nCode = listRequestCode[i];
                // Compares by the enum's underlying integer, so a raw int can be matched against
                // the stored codes.
                if ((int)nCode == requestCode)
                    return true;
            }
            return false;
        }

        public static List<PermissionRequestCode> RequestCodes()
        {
            return listRequestCode;
        }
        public static bool CheckPermission(PermissionRequestCode requestCode, string[] permissions)
        {
            try
            {
                if (!listRequestCode.Contains(requestCode))
                {
                    listRequestCode.Add(requestCode);
                }
                int code = (int)requestCode;
                // Goes through the current activity's GetPermissionInstance object; any Java-side
                // exception lands in the catch below and yields false.
                AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject ajo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject PermissionInstance = ajo.Call<AndroidJavaObject>("GetPermissionInstance");
                string result = PermissionInstance.Call<string>("checkPermission", "PermissionManager", code, permissions);
                
                if (string.IsNullOrEmpty(result) == false)
                {
                    // Only the first two '&'-separated parts are read. For example, with code 7,
                    // the reply "7&true" returns true, while "7&false", "8&true" or a reply
                    // without '&' all fall through to false.
                    string[] results = result.Split('&');
                    if (results.Length > 1)
                    {
                        string strR = results[0];
                        string strResult = results[1];
                        int requestCode2 = 0;
                        if (int.TryParse(strR, out requestCode2))
                        {
                            if (requestCode2 == code)
                            {
                                // Only the exact, case-sensitive text "true" counts as granted.
                                bool isSuccess = strResult.Equals("true") ? true : false;
                                return isSuccess;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
            return false;
        }
    }
}
