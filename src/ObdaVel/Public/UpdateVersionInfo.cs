/*
 * Parses version-update JSON into a version name, a must-update flag and a list of feature lines.
 * Only Version, IsMustUpdate and ContentList are filled by Decode. updateType, CurrentVersion and
 * VersionSize are left for other code to set.
 */
using UnityEngine;
using System.Collections.Generic;
using ObdaVel.Json;
using LitJson;
using Gaple;

namespace ObdaVel.Public
{
    public class UpdateVersionInfo : JsonInterface
    {
        public UpdateType updateType;
        public string CurrentVersion = string.Empty;
        public string Version = string.Empty;
        public string VersionSize = string.Empty;
        public int IsMustUpdate;
        public List<string> ContentList = new List<string>();

        /// <summary>
        /// ContentList is not cleared here, so decoding twice into the same object appends the
        /// lines again. An exception is logged and gives false, but lines already added stay in the
        /// list.
        /// </summary>
        public bool Decode(JsonData data)
        {
            try
            {
                if (null == data || !data.IsObject)
                {
                    return false;
                }
                Version = JsonHelper.GetStringFromObj(data, "version_name", string.Empty);
                IsMustUpdate = JsonHelper.GetIntFromObj(data, "is_must_update", 0);
                // Feature lines are nested: version_content holds an object, and its add_function
                // key holds the list.
                JsonData content = JsonHelper.GetJsonObjectFromObj(data, "version_content", null);

                List<JsonData> contentJsonList = JsonHelper.GetListFromObj(content, "add_function", null);
                if (contentJsonList != null)
                {
                    for (int kk = 0 ; kk < contentJsonList.Count ;kk++)
                    {
                        if (contentJsonList[kk] != null)
                        {
                            // Null entries are skipped. Each other entry is stored as its LitJson
                            // string form.
                            string tempdata = contentJsonList[kk].ToString();
                            ContentList.Add(tempdata);
                        }
                    }
                }
                return true;
            }
            catch (System.Exception e)
            {
                TFDebugLog.Exception(e);
            }

            return false;
        }
    }
}
