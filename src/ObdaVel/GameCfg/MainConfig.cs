/*
 * Loads the PHP server host settings at startup and tracks which configured domain the client
 * currently talks to. Init runs _LoadJson, which reads host.json (or testHost.json when the
 * test-server switch is on), preferring a copy under persistentDataPath/AB over the one shipped in
 * streamingAssets, and fills the public fields that the properties expose. Init then picks the
 * starting domain. TryNextDomain rotates through the domain list and SetCurrentDomain sets one
 * directly, and both also pass the result to HttpClientHelper. The last used domain is kept in
 * PlayerPrefs under one key, written by SavePhpDomainUrl and read by GetLastUsedPhpDomain.
 */
using Gaple;
using LitJson;
using System;
using System.Collections.Generic;
using ObdaVel.Basement;
using ObdaVel.Json;
using ObdaVel.Pattern;
using UnityEngine;
using Table = Gaple.Table;

namespace ObdaVel.GameCfg
{

    public class MainConfig : Singleton<MainConfig>
    {


        public string m_php_update_domain;
        /// <summary>
        /// When non-empty, this takes precedence over the domain list in Init.
        /// </summary>
        public string m_latest_used_php_domain = string.Empty;
        /// <summary>
        /// Each _LoadJson call appends three entries, in key order php_domain_1 to php_domain_3,
        /// with string.Empty passed as the default, so entries may be empty strings.
        /// </summary>
        public List<string> m_php_domain_urls = new List<string>();
        /// <summary>
        /// Index into m_php_domain_urls: it starts at 0, TryNextDomain advances and wraps it, and
        /// ResetPhpDomainUrl sets it back to 0.
        /// </summary>
        private int _curDomainIndex;
        private string _curDomainString = string.Empty;
        public string m_php_api_dir;
        public string m_php_api_entry;
        public string m_php_payment_api_dir;
        public string m_php_payment_api_entry;
        public int m_languageV;
        public int m_channelV;
        public string m_versionV;
        public int m_apiV;
        public int m_versionInt;
        public string m_appStoreUrl;
        public string m_appStoreWebViewUrl;
        public string m_fansUrl;

        /// <summary>
        /// Static, so it is shared across instances and overwritten on every _LoadJson.
        /// </summary>
        public static string PhpDomainBackupHost = string.Empty;

        public bool bAlreadyAppearAutoCollateTip { get; set; }

        private static string _lastUsedDomainKey = "php_last_used_domain";

        private string _phpGooglePayUrlDomain = string.Empty;
        private string _phpLocalPayUrlDomain = string.Empty;
        private string _phpActivityUrlDomain = string.Empty;

        /// <summary>
        /// Any exception while reading or parsing the file is logged and swallowed, and the fields
        /// keep whatever was set before the failure.
        /// </summary>
        public void Init()
        {
            try
            {
                _LoadJson();

                if (!string.IsNullOrEmpty(m_latest_used_php_domain))
                {
                    // This only records the domain locally; unlike TryNextDomain and
                    // SetCurrentDomain, it does not pass it to HttpClientHelper.
                    _curDomainString = m_latest_used_php_domain;
                }
                else if (m_php_domain_urls.Count > _curDomainIndex)
                {
                    // The count check keeps an empty list (root not a JSON object) from indexing
                    // out of range, and _curDomainString then stays empty.
                    _curDomainString = m_php_domain_urls[_curDomainIndex];
                }
            }
            catch (Exception e)
            {
                string exception = e.Message != null ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", " MainConfig::Init Err. Exception: ", exception);
            }
        }

        private void _LoadJson()
        {
            string jsonFilePath = string.Empty;
            // A file in persistentDataPath/AB overrides the copy in streamingAssets/Config; the
            // test switch swaps both names to testHost.json.
            string filePath = ObdaVel.Utils.StringBuilderHelper.GetPathString(Application.persistentDataPath, "/AB/", "host.json");
            string streamPath = ObdaVel.Utils.StringBuilderHelper.GetPathString(Application.streamingAssetsPath, "/Config/", "host.json");
            if (ReleaseConfig.G_TestServerSwitch)
            {
                filePath = ObdaVel.Utils.StringBuilderHelper.GetPathString(Application.persistentDataPath, "/AB/", "testHost.json");
                streamPath = ObdaVel.Utils.StringBuilderHelper.GetPathString(Application.streamingAssetsPath, "/Config/", "testHost.json");
            }

            if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
            {
                jsonFilePath = filePath;
            }
            else
            {
                jsonFilePath = streamPath;
            }
            string configStr = Gaple.Table.CommonTool.ReadTextFromFile(jsonFilePath);
            JsonData dataDic = JsonMapper.ToObject(configStr);
            // A root that is not an object returns before any field is set, so the domain list
            // gains no entries and the other fields keep their previous values.
            if (dataDic == null || !dataDic.IsObject)
            {
                return;
            }
            for (int i = 1; i <= 3; i++)
            {
                string key = string.Format("php_domain_{0}", i.ToString());
                string url = JsonHelper.GetStringFromObj(dataDic, key, string.Empty);
                m_php_domain_urls.Add(url);
            }
            PhpDomainBackupHost = JsonHelper.GetStringFromObj(dataDic, "php_backup_host", string.Empty);
            m_php_update_domain = JsonHelper.GetStringFromObj(dataDic, "php_update_domain", string.Empty);
            m_php_api_dir = JsonHelper.GetStringFromObj(dataDic, "php_api_dir", string.Empty);
            m_php_api_entry = JsonHelper.GetStringFromObj(dataDic, "php_api_entry", string.Empty);
            m_php_payment_api_dir = JsonHelper.GetStringFromObj(dataDic, "php_api_payment_dir", string.Empty);
            m_php_payment_api_entry = JsonHelper.GetStringFromObj(dataDic, "php_api_payment_entry", string.Empty);
            m_apiV = JsonHelper.GetIntFromObj(dataDic, "php_api_v", 0);
            m_languageV = JsonHelper.GetIntFromObj(dataDic, "language_v", 0);
            m_channelV = JsonHelper.GetIntFromObj(dataDic, "channel_v", 0);
            m_versionV = JsonHelper.GetStringFromObj(dataDic, "version_v", string.Empty);
            // The integer form is derived once here; see _converVersionStrToInt for the packing.
            m_versionInt = _converVersionStrToInt(m_versionV);
            m_appStoreUrl = JsonHelper.GetStringFromObj(dataDic, "app_store_url", string.Empty);
            m_appStoreWebViewUrl = JsonHelper.GetStringFromObj(dataDic, "app_store_web_view_url", string.Empty);
            m_fansUrl = JsonHelper.GetStringFromObj(dataDic, "fans_url", string.Empty);
        }

        public string PhpApiDir
        {
            get { return m_php_api_dir; }
        }

        public string PhpApiEntry
        {
            get { return m_php_api_entry; }
        }

        public string PhpGooglePayUrlDomain
        {
            get { return _phpGooglePayUrlDomain; }
            set { _phpGooglePayUrlDomain = value; }
        }

        /// <summary>
        /// 本地payment服务器的url
        /// </summary>
        public string PhpLocalPayUrlDomain
        {
            get { return _phpLocalPayUrlDomain; }
            set { _phpLocalPayUrlDomain = value; }
        }

        /// <summary>
        /// 本地活动
        /// </summary>
        public string PhpActivityUrlDomain
        {
            get { return _phpActivityUrlDomain; }
            set { _phpActivityUrlDomain = value; }
        }

        public string PhpPayApiDir
        {
            get { return m_php_payment_api_dir; }
        }

        public string PhpPayApiEntry
        {
            get { return m_php_payment_api_entry; }
        }

        public string VersionStr
        {
            get { return m_versionV; }
        }

        public int VersionInt
        {
            get { return m_versionInt; }
        }

        public int ApiVInt
        {
            get { return m_apiV; }
        }

        public int LanVInt
        {
            get { return m_languageV; }
        }

        public int ChannelInt
        {
            get { return m_channelV; }
        }

        public string AppStoreUrl
        {
            get { return m_appStoreUrl; }
        }

        public string AppStoreWebViewUrl
        {
            get { return m_appStoreWebViewUrl; }
        }

        public string FansUrl
        {
            get { return m_fansUrl; }
        }

        /// <summary>
        /// Restarts the rotation at index 0 and saves an empty last-used domain; _curDomainString
        /// itself does not change.
        /// </summary>
        public void ResetPhpDomainUrl()
        {
            _curDomainIndex = 0;
            SavePhpDomainUrl(string.Empty);
        }

        public void SavePhpDomainUrl(string phpDomainUrl)
        {
            // A null value is ignored, but an empty string is stored and clears the saved domain.
            if (phpDomainUrl == null)
            {
                return;
            }

            PlayerPrefs.SetString(_lastUsedDomainKey, phpDomainUrl);
        }

        public string GetLastUsedPhpDomain()
        {
            // PlayerPrefs returns an empty string when nothing has been saved under the key.
            return PlayerPrefs.GetString(_lastUsedDomainKey);
        }

        public int DnsDomainCount
        {
            get { return m_php_domain_urls.Count; }
        }

        /// <summary>
        /// Moves to the next domain with wraparound: with 3 URLs and index 2, 2 + 1 = 3 and 3 % 3 =
        /// 0. An empty list leaves both the index and the current domain untouched.
        /// </summary>
        public void TryNextDomain()
        {
            try
            {
                if (m_php_domain_urls.Count <= 0)
                {
                    return;
                }

                _curDomainIndex++;
                _curDomainIndex = _curDomainIndex % m_php_domain_urls.Count;

                if (_curDomainIndex >= 0 && _curDomainIndex < m_php_domain_urls.Count)
                {
                    _curDomainString = m_php_domain_urls[_curDomainIndex];
                    ObdaVel.Http.HttpClientHelper.SetCurrentDomain(_curDomainString);
                }
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }

        public void SetCurrentDomain(string phpDomain)
        {
            _curDomainString = phpDomain;
            ObdaVel.Http.HttpClientHelper.SetCurrentDomain(_curDomainString);
        }

        public string CurrentDomain
        {
            get { return _curDomainString; }
        }

        /// <summary>
        /// Packs a dotted version into one int, two decimal digits per segment, counting from the
        /// right: "1.2.3" gives 3 + 2*100 + 1*10000 = 10203. A segment that fails int.TryParse adds
        /// nothing but still keeps its position, so "1.x.3" gives 10003. A segment of 100 or more
        /// spills into the digits of the next segment.
        /// </summary>
        private int _converVersionStrToInt(string versionStr)
        {
            try
            {
                if (string.IsNullOrEmpty(versionStr))
                {
                    Gaple.TFDebugLog.Error("version string is empy.");
                    return 0;
                }
                string[] versionStrArray = versionStr.Split('.');
                if (versionStrArray == null || versionStrArray.Length <= 0)
                {
                    return 0;
                }

                int version = 0;
                for (int i = versionStrArray.Length - 1; i >= 0; i--)
                {
                    string versionItem = versionStrArray[i];
                    int versionItemInt = 0;
                    if (int.TryParse(versionItem, out versionItemInt))
                    {
                        int tempVersion = versionItemInt;
                        for (int x = 0; x < versionStrArray.Length - 1 - i; x++)
                        {
                            tempVersion *= 100;
                        }

                        version += tempVersion;
                    }
                }
                return version;
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
            return 0;
        }

    }

}
