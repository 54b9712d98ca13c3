/*
 * Runs the startup check that decides whether the game can go straight to login or must first
 * update its APK or download resource zips. Execute reads the local version, registers event
 * handlers and unpacks any zips already in the bundle folder, then asks the version service for
 * the allowed and newest versions. The reply drives compareVersion's four flags, which pick
 * between an APK update view, a patch download (zips on the same minor version), an update-tips
 * view and a resource download (zips on higher minor versions). Each download is MD5-checked, then
 * unpacked; unZipModel.UnZipType tells onUnZipFinishCallBack which stage just ended. Every path
 * that finishes the check calls loadLoginScene, which flags success, dispatches completion and
 * unhooks the handlers.
 */
namespace ObdaVel.Main
{
    using Facebook.Unity;
    using Gaple;
    using Newtonsoft.Json;
    using strange.extensions.command.impl;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using ObdaVel;
    using ObdaVel.Basement;
    using ObdaVel.Http;
    using ObdaVel.HttpService;
    using ObdaVel.Login;
    using ObdaVel.Main.Download;
    using ObdaVel.Pattern;
    using ObdaVel.Pattern.TaskSchedule;
    using ObdaVel.Public;
    using ObdaVel.UI;
    using ObdaVel.UI.CommonPopUp;
    using ObdaVel.Utils;
    using UnityEngine;
    using XLua;

    /// <summary>
    /// XLua's Hotfix attribute marks this class for hotfix injection, so its methods can be
    /// replaced from Lua at runtime.
    /// </summary>
    [Hotfix(HotfixFlag.Stateless)]
    public class NativeResCheckCommand : EventCommand
    {
        /// <summary>
        /// The injection context; popup views are removed from it before their prefab is unloaded.
        /// </summary>
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT)]
        public strange.extensions.context.api.IContext m_context { get; set; }
        /// <summary>
        /// Carries bNativeResCheckSuc and completePatchUpdate, the two flags this command raises
        /// for the rest of the game.
        /// </summary>
        [Inject]
        public IMainEnviromentModel mainModel { get; set; }
        /// <summary>
        /// Holds the local version string, the APK major number and the ApkAccess, ResAccsee,
        /// ApkNewest and ResNewest flags that compareVersion writes and the decision methods read.
        /// </summary>
        [Inject]
        public INativeResCheckModel nativeResCheckModel { get; set; }
        /// <summary>
        /// Filled from the version service reply: Flag, RetCode, AllowVersion, NewestVersion,
        /// DownloadUrl, the DownListModel zip list and downType.
        /// </summary>
        [Inject]
        public IServiceVersionModel versionModel { get; set; }
        /// <summary>
        /// Exposes the running task group and the last download's message and exception text, which
        /// the pause, resume and move-next handlers use.
        /// </summary>
        [Inject]
        public IDownloadModel downloadModel { get; set; }
        /// <summary>
        /// Sends the version request and reports errors; this command uses code 1 for a
        /// task-advance exception, 2 for an unpacked-file MD5 mismatch and 3 when the third MD5
        /// exception triggers the popup.
        /// </summary>
        [Inject]
        public IDownloadService downloadService { get; set; }
        /// <summary>
        /// Must be filled before CMD_UNZIP_RESOURCE is dispatched; UnZipType 1, 2 or 3 selects the
        /// branch taken in onUnZipFinishCallBack once unpacking ends.
        /// </summary>
        [Inject]
        public IUnZipModel unZipModel { get; set; }
        /// <summary>
        /// Supplies the update size as a byte-count string and the update notes that SetLobbyData
        /// passes on.
        /// </summary>
        [Inject]
        public IUpdateTipsModel updateTipsModel { get; set; }
        private string localVersion = string.Empty;
        /// <summary>
        /// Replaced by setFullLocalVersion before it is read: compareVersion uses its minor part
        /// and requestSuccess compares the whole string with the newest version.
        /// </summary>
        private string fullLocalVersion = "1.10.1";
        /// <summary>
        /// Overwritten in Execute with a folder under persistentDataPath; every zip, MD5, unzip and
        /// containment path in this command is built from it.
        /// </summary>
        private string bundlePath = "AB";
        /// <summary>
        /// Counts MD5 exception events; the third one shows the damaged-file popup and resets it to
        /// zero.
        /// </summary>
        private int fileExceptionCount;
        /// <summary>
        /// Keeps a single network-error popup on screen at a time; set when one is shown and
        /// cleared by the popup's buttons.
        /// </summary>
        private bool isPopException;
        /// <summary>
        /// Starts true so the first pause request shows the cancel popup; cleared while that popup
        /// is up so repeated pause events are ignored.
        /// </summary>
        private bool isDownloading = true;
        /// <summary>
        /// Full download URLs for the patch stage; an entry is removed once its downloaded file
        /// passes the MD5 check.
        /// </summary>
        private List<string> patchTaskList = new List<string>();
        private List<string> resourceTaskList = new List<string>();
        /// <summary>
        /// Local zip paths matching the downloaded patch and resource URLs; these are what the
        /// unzip step receives.
        /// </summary>
        private List<string> patchZipList = new List<string>();
        private List<string> resourceZipList = new List<string>();
        /// <summary>
        /// Records which download stage is active so the network and mobile-data popups know
        /// whether to resume a download or redo the version request.
        /// </summary>
        private DownLoadType downloadType;
        private NetExceptionType exceptionType = NetExceptionType.NoneNet;

        /// <summary>
        /// Entry point: hooks the dispatcher into the HTTP service, reads the local version,
        /// registers every handler, makes sure the bundle folder exists and then checks for
        /// leftover zips, which starts the chain of callbacks.
        /// </summary>
        public override void Execute()
        {
            // The dispatcher is registered with the HTTP service before the update-state event is
            // dispatched; loadLoginScene undoes all three registrations made here.
            GameDataHttpService.GetInstance().RegidterUpdateInfoDispacher(base.dispatcher);
            base.dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE_STATE_SERVICE);
            this.localVersion = "1.15.2";
            // Stays false until loadLoginScene, or the compatible-switch branch of
            // onVersionResponseCallBack, sets it.
            this.mainModel.bNativeResCheckSuc = false;
            // Must run before checkZipFile, which branches on nativeResCheckModel.LocalVersion.
            this.readLocalVersionFromConfigFile();
            // The continue handler takes no event data; the save-update-info handler casts its
            // data to bool.
            base.dispatcher.AddListener(DownloadEvent.EVENT_CONTINUTE_DOWNLOAD, new EmptyCallback(this.onContinuteDownloadCallBack));
            base.dispatcher.AddListener(DownloadEvent.EVENT_SAVE_UPDATE_INFO, new EventCallback(this.onSaveUpdateInfoCallBack));
            this.listenMsg();
            GameDataHttpService.GetInstance().RegisterRealTimeLostDispacher(base.dispatcher);
            base.dispatcher.Dispatch(DataHttpEvent.EVENT_REALTIME_LOST_SERVICE, 1);
            GameDataHttpService.GetInstance().RegisterEnterTableLostDispacher(base.dispatcher);
            base.dispatcher.Dispatch(DataHttpEvent.EVENT_ENTER_TABLE_COUNT_SERVICE, 3);
            // Every later path (zip listing, file list, prefab map, downloads) hangs off this
            // folder.
            this.bundlePath = StringBuilderHelper.GetPathString(new string[] { Application.persistentDataPath, "/", AppConst.strAssetBundlesSaveDirectory });
            DirectoryInfo directory = new DirectoryInfo(this.bundlePath);
            // Creating the folder up front means the zip listing and later downloads and unpacks
            // find it in place.
            if (!directory.Exists)
            {
                directory.Create();
            }
            this.checkZipFile();
        }

        /// <summary>
        /// Picks the first step: unpack zips left in the bundle folder, go straight to login when
        /// no local version is known, or ask the service for version data.
        /// </summary>
        private void checkZipFile()
        {
            // GetFiles returns full paths sorted by the digits in each file name and, as a side
            // effect, writes the matching names to unZipModel.ZipNameList.
            List<string> list = this.GetFiles(new DirectoryInfo(this.bundlePath), ".zip");
            if (list.Count > 0)
            {
                ShowDownloadViewCommand.DownloadViewParam param = new ShowDownloadViewCommand.DownloadViewParam();
                string str = Guid.NewGuid().ToString();
                param.strGuid = str;
                // Download view type 3 is the unpack view; the patch and resource downloads use 1
                // and 2.
                param.type = 3;
                this.unZipModel.ZipDir = this.bundlePath;
                this.unZipModel.ZipPathList = list;
                // UnZipType 1 makes onUnZipFinishCallBack re-read the version and then ask the
                // service, the same as the other two branches below.
                this.unZipModel.UnZipType = 1;
                this.unZipModel.UnZipPath = this.bundlePath;
                // The view is shown before the unzip command, so it is up while unpacking runs.
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SHOW_DOWNLOADVIEW, param);
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_UNZIP_RESOURCE);
            }
            else if (string.IsNullOrEmpty(this.nativeResCheckModel.LocalVersion))
            {
                // With no local version there is nothing to compare, so the update info is saved
                // with type None and the check ends.
                this.SetLobbyData(false);
                this.loadLoginScene(null);
            }
            else
            {
                this.requestServiceVersionData(null);
            }
        }

        /// <summary>
        /// Runs at most once per game: completePatchUpdate guards the event, so later calls from
        /// patch, lobby or login paths do nothing.
        /// </summary>
        private void dispatcherPatchComplete()
        {
            if (!this.mainModel.completePatchUpdate)
            {
                this.mainModel.completePatchUpdate = true;
                base.dispatcher.Dispatch(MainEvent.NATIVE_PATCH_COMPLETE);
            }
        }

        /// <summary>
        /// loadLoginScene removes every handler added here except the compare-resource and
        /// resource-download handlers, which each remove themselves the first time they fire.
        /// </summary>
        private void listenMsg()
        {
            base.dispatcher.AddListener(DownloadEvent.EVENT_PAUSE_DOWNLOAD, new EventCallback(this.onCancelDownloadCallBack));
            base.dispatcher.AddListener(DownloadEvent.EVENT_REQUEST_SERVICE_VERSION, new EventCallback(this.requestServiceVersionData));
            base.dispatcher.AddListener(DownloadEvent.EVENT_COMPARE_RESOURCE, new EventCallback(this.onCompareResourceLogic));
            base.dispatcher.AddListener(DownloadEvent.EVENT_RESOURCE_DOWNLOAD, new EventCallback(this.onCreateResourceTaskList));
            base.dispatcher.AddListener(DownloadEvent.EVENT_VERSION_RESPONSE, new EventCallback(this.onVersionResponseCallBack));
            base.dispatcher.AddListener(DownloadEvent.EVENT_MD5_UNZIP_CHECK, new EventCallback(this.onUnZipFinishPerCallBack));
            base.dispatcher.AddListener(DownloadEvent.EVENT_UNZIP_RESOURCE_FINISH, new EventCallback(this.onUnZipFinishCallBack));
            base.dispatcher.AddListener(DownloadEvent.EVENT_MD5_EXCEPTION, new EventCallback(this.onMD5ExcptionCallBack));
            base.dispatcher.AddListener(DownloadEvent.EVENT_DOWNLOAD_TO_LOGIN, new EventCallback(this.loadLoginScene));
            base.dispatcher.AddListener(DownloadEvent.EVENT_WIFI_TO_DATA, new EventCallback(this.onShowDataTipsCallBack));
            base.dispatcher.AddListener(DownloadEvent.EVENT_NET_EXCEPTION, new EventCallback(this.onShowNetExceptionTipsCallBack));
        }

        /// <summary>
        /// On Android the streaming-assets path is read through WWW, with a busy loop that blocks
        /// the calling thread until the load completes; elsewhere the file is read directly. Any
        /// exception is logged and an empty string returned.
        /// </summary>
        public static string ReadTextFromFile(string filePath)
        {
            try
            {
                string url = filePath;
                if (Application.platform == RuntimePlatform.Android)
                {
                    WWW www = new WWW(url);
                    while (!www.isDone)
                    {
                    }
                    return www.text;
                }
                return File.ReadAllText(url);
            }
            catch (Exception exception)
            {
                TFDebugLog.Error(new object[] { "NativeResCheckCommand | ReadTextFromFile() | ", exception.Message });
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the version shipped in streaming assets with line breaks stripped; an empty file
        /// yields "1.0.0" and an exception yields "1.1.0".
        /// </summary>
        private string readLocalVersionFromSaFile()
        {
            try
            {
                string filePath = StringBuilderHelper.GetPathString(new string[] { Application.streamingAssetsPath, "/", AppConst.strLocalVersionName });
                string str2 = ReadTextFromFile(filePath);
                str2 = str2.Replace("\n", string.Empty);
                str2 = str2.Replace("\r", string.Empty);
                if (str2.Length == 0)
                {
                    str2 = "1.0.0";
                }
                return str2;
            }
            catch (Exception exception)
            {
                TFDebugLog.Exception(exception);
            }
            return "1.1.0";
        }

        /// <summary>
        /// Returns the first line of the downloaded version file without line breaks, or an empty
        /// string if reading fails; a failure to open the file is not caught here and reaches the
        /// caller's catch.
        /// </summary>
        private string readLocalVersionFromPbFile(string path)
        {
            FileStream stream = File.OpenRead(path);
            StreamReader reader = new StreamReader(stream);
            try
            {
                // An empty file makes ReadLine return null, so the Replace below throws and the
                // catch returns an empty string.
                string str = reader.ReadLine();
                str = str.Replace("\n", string.Empty);
                str = str.Replace("\r", string.Empty);
                reader.Close();
                stream.Close();
                return str;
            }
            catch (Exception exception)
            {
                TFDebugLog.Exception(exception);
                reader.Close();
                stream.Close();
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets LocalVersion from the downloaded version file when it exists and is non-empty,
        /// otherwise from the shipped one; the APK major always comes from the shipped file.
        /// Example: shipped "3.4.0", downloaded "3.7.2" gives localApkVersion 3 and LocalVersion
        /// "3.7.2".
        /// </summary>
        private void readLocalVersionFromConfigFile()
        {
            try
            {
                string str = this.readLocalVersionFromSaFile();
                string[] strArray = str.Split(new char[] { '.' });
                // A non-numeric major makes int.Parse throw; the catch then clears
                // LocalVersionPath and LocalVersion keeps its previous value.
                this.nativeResCheckModel.localApkVersion = int.Parse(strArray[0]);
                string str2 = StringBuilderHelper.GetPathString(new string[] { Application.persistentDataPath, "/", AppConst.strAssetBundlesSaveDirectory, "/", AppConst.strLocalVersionName });
                this.nativeResCheckModel.LocalVersionPath = str2;
                string str3 = string.Empty;
                if (File.Exists(str2))
                {
                    str3 = this.readLocalVersionFromPbFile(str2);
                    if (string.IsNullOrEmpty(str3))
                    {
                        str3 = str;
                    }
                }
                else
                {
                    str3 = str;
                }
                this.nativeResCheckModel.LocalVersion = str3;
            }
            catch (Exception exception)
            {
                TFDebugLog.Error(new object[] { "NativeResCheckCommand | getLocalVersion() | ", exception.Message });
                this.nativeResCheckModel.LocalVersionPath = string.Empty;
            }
        }

        /// <summary>
        /// Swaps the major of LocalVersion for the APK major. Example: localApkVersion 4 and
        /// LocalVersion "3.7.2" give "4.7.2". LocalVersion needs at least three parts; with no
        /// catch here, a shorter one throws to the caller.
        /// </summary>
        private void setFullLocalVersion()
        {
            string[] strArray = this.nativeResCheckModel.LocalVersion.Split(new char[] { '.' });
            this.fullLocalVersion = StringBuilderHelper.GetPathString(new string[] { this.nativeResCheckModel.localApkVersion.ToString(), ".", strArray[1], ".", strArray[2] });
        }

        /// <summary>
        /// The event data must be a bool; it is passed through as the state argument after the
        /// local version is re-read.
        /// </summary>
        private void onSaveUpdateInfoCallBack(IEvent evt = null)
        {
            bool state = (bool) evt.data;
            this.readLocalVersionFromConfigFile();
            this.SetLobbyData(state);
        }

        /// <summary>
        /// Builds the update summary handed to GlobalUpdateInfo. With state true the type comes
        /// from compareVersion's flags (APK before resource); with state false the patch stage is
        /// marked complete and the type is None.
        /// </summary>
        private void SetLobbyData(bool state)
        {
            UpdateVersionInfo data = new UpdateVersionInfo();
            try
            {
                if (state)
                {
                    if (!this.nativeResCheckModel.ApkNewest)
                    {
                        data.updateType = UpdateType.ApkType;
                    }
                    else if (this.nativeResCheckModel.ResNewest)
                    {
                        data.updateType = UpdateType.None;
                    }
                    else
                    {
                        data.updateType = UpdateType.ResourceType;
                    }
                }
                else
                {
                    this.dispatcherPatchComplete();
                    data.updateType = UpdateType.None;
                }
                // An empty size counts as zero bytes; a non-numeric size makes long.Parse throw,
                // and the catch logs it without saving the summary.
                if (string.IsNullOrEmpty(this.updateTipsModel.TextSize))
                {
                    this.updateTipsModel.TextSize = "0";
                }
                long num = long.Parse(this.updateTipsModel.TextSize);
                string str = string.Empty;
                // Sizes of at least one MiB are truncated to whole MiB: 5,242,880 bytes gives "5"
                // and 6,000,000 bytes also gives "5".
                if (num >= 1048576f)
                {
                    int num4 = (int) (((float) num) / 1048576f);
                    str = num4.ToString();
                }
                else
                {
                    // Smaller sizes keep two decimals: 524,288 bytes gives "0.50"; a non-zero size
                    // under about 5 KiB still prints "0.00".
                    float num2 = (1f * ((float) num)) / 1048576f;
                    str = string.Format("{0:F2}", num2);
                    // Only an exact zero byte count becomes "0", so an empty or zero size shows as
                    // "0M".
                    if (num2 == 0f)
                    {
                        str = "0";
                    }
                }
                data.VersionSize = StringBuilderHelper.GetPathString(new string[] { str, "M" });
                data.CurrentVersion = this.nativeResCheckModel.LocalVersion;
                data.Version = this.versionModel.NewestVersion;
                // Without a newest version from the service, the target version shown is the local
                // one.
                if (string.IsNullOrEmpty(this.versionModel.NewestVersion))
                {
                    data.Version = this.nativeResCheckModel.LocalVersion;
                }
                data.ContentList = this.updateTipsModel.TextContentList;
                GlobalUpdateInfo.Instance.SetUpdateUserInfo(data);
                data.ContentList = new List<string>();
            }
            catch (Exception exception)
            {
                TFDebugLog.Error(new object[] { "NativeResCheckCommand | SetLobbyData | ", exception.Message });
                data.updateType = UpdateType.None;
                data.CurrentVersion = this.nativeResCheckModel.LocalVersion;
            }
        }

        /// <summary>
        /// Final step of every completing path: marks the check successful, hides the tips view,
        /// announces completion, shows the login button, records the local version, then unhooks
        /// the handlers and dispatcher registrations made in Execute and listenMsg. It is also the
        /// handler for EVENT_DOWNLOAD_TO_LOGIN.
        /// </summary>
        public void loadLoginScene(IEvent evt = null)
        {
            this.mainModel.bNativeResCheckSuc = true;
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_HIDE_UPDATETIPSVIEW);
            base.dispatcher.Dispatch(MainEvent.NATIVE_RES_CHECK_COMPLETE);
            base.dispatcher.Dispatch(ObdaVel.Login.LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, true);
            base.dispatcher.Dispatch(DataHttpEvent.EVENT_GET_UPDATED_VERSION_RECORD, this.nativeResCheckModel.LocalVersion);
            base.dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE_STATE_SERVICE);
            // The removal delegates are built freshly; .NET delegate equality compares target and
            // method, so they match the ones added earlier.
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_VERSION_RESPONSE, new EventCallback(this.onVersionResponseCallBack));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_PAUSE_DOWNLOAD, new EventCallback(this.onCancelDownloadCallBack));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_MD5_UNZIP_CHECK, new EventCallback(this.onUnZipFinishPerCallBack));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_UNZIP_RESOURCE_FINISH, new EventCallback(this.onUnZipFinishCallBack));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_MD5_EXCEPTION, new EventCallback(this.onMD5ExcptionCallBack));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_DOWNLOAD_TO_LOGIN, new EventCallback(this.loadLoginScene));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_REQUEST_SERVICE_VERSION, new EventCallback(this.requestServiceVersionData));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_WIFI_TO_DATA, new EventCallback(this.onShowDataTipsCallBack));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_NET_EXCEPTION, new EventCallback(this.onShowNetExceptionTipsCallBack));
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_SAVE_UPDATE_INFO, new EventCallback(this.onSaveUpdateInfoCallBack));
            GameDataHttpService.GetInstance().RemoveUpdateInfoDispacher(base.dispatcher);
            GameDataHttpService.GetInstance().RemoveRealTimeLostDispacher(base.dispatcher);
            GameDataHttpService.GetInstance().RemoveEnterTableLostDispacher(base.dispatcher);
        }

        /// <summary>
        /// After unpacking, checks each file named in the bundle folder's update list against its
        /// expected MD5, then merges the prefab map. The event data must be a string; it is
        /// forwarded with every mismatch.
        /// </summary>
        private void onUnZipFinishPerCallBack(IEvent evt)
        {
            string filePath = StringBuilderHelper.GetPathString(new string[] { this.bundlePath, "/", AppConst.strFileUpdateList });
            FileInfo info = new FileInfo(filePath);
            if (info.Exists)
            {
                StreamReader reader = new StreamReader(filePath);
                string line = string.Empty;
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();
                    // Each line has the form "name|md5"; a line without '|' makes the index below
                    // throw, and this method has no catch.
                    string[] strArray = line.Split(new char[] { '|' });
                    if (strArray.Length == 0)
                    {
                        return;
                    }
                    string str3 = strArray[0];
                    string str4 = strArray[1];
                    string str5 = StringBuilderHelper.GetPathString(new string[] { this.bundlePath, "/", str3 });
                    string str6 = string.Empty;
                    // Skips the entry naming the update-list file itself.
                    if (str5.Contains(filePath))
                    {
                        continue;
                    }
                    str6 = this.getMd5FromFile(str5);
                    // Both hashes are lower-cased, so the comparison ignores hex case.
                    str6 = str6.ToLower();
                    str4 = str4.ToLower();
                    if (!str6.Equals(str4))
                    {
                        TFDebugLog.Error(new object[] { "NativeResCheckCommand | onUnZipFinishPerCallBack() | ", "unZip md5 mathch Fail !" });
                        // Each mismatching file sends its own MD5 exception event, so one bad
                        // unpack can reach the three-event popup threshold by itself. Checking
                        // goes on to the remaining lines.
                        this.downloadService.CommitError(2, this.nativeResCheckModel.LocalVersion, (string) evt.data);
                        base.dispatcher.Dispatch(DownloadEvent.EVENT_MD5_EXCEPTION, (string) evt.data);
                    }
                }
                reader.Close();
            }
            // Runs even when mismatches were found, and also when no update list exists.
            this.CopyUpdateFileToNative();
        }

        /// <summary>
        /// Merges the update prefab map into the native prefab map. The update map's "objects" root
        /// gives a version attribute and "update" elements, each with an abName and children whose
        /// element name is the key and whose path attribute is the path. Each key is then added to,
        /// or overwritten in, the native map's "Bundles" node.
        /// </summary>
        private void CopyUpdateFileToNative()
        {
            try
            {
                string str2;
                string pathString = StringBuilderHelper.GetPathString(new string[] { Application.persistentDataPath, "/", AppConst.strAssetBundlesSaveDirectory, "/", AppConst.strPrefabMap });
                // If either map file is missing the method returns without changing anything.
                if (!File.Exists(pathString))
                {
                    return;
                }
                XmlDocument document = new XmlDocument();
                document.Load(pathString);
                XmlNode node = document.SelectSingleNode("objects");
                XmlElement element = node as XmlElement;
                string attribute = element.GetAttribute("version");
                Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();
                XmlNodeList list = node.SelectNodes("update");
                for (int i = 0; i < list.Count; i++)
                {
                    XmlElement element2 = list[i] as XmlElement;
                    string str3 = element2.GetAttribute("abName");
                    XmlNodeList childNodes = element2.ChildNodes;
                    for (int j = 0; j < childNodes.Count; j++)
                    {
                        XmlElement element3 = childNodes[j] as XmlElement;
                        string key = element3.Name;
                        str2 = element3.GetAttribute("path");
                        string[] value = new string[] { str3, str2 };
                        // Dictionary.Add throws on a repeated child name; the catch then turns
                        // that into an MD5 exception event.
                        dictionary.Add(key, value);
                    }
                }
                document.Save(pathString);
                string str5 = StringBuilderHelper.GetPathString(new string[] { Application.persistentDataPath, "/", AppConst.strNativePrefabMap });
                if (!File.Exists(str5))
                {
                    return;
                }
                XmlDocument document2 = new XmlDocument();
                document2.Load(str5);
                XmlNode node2 = document2.SelectSingleNode("objects");
                XmlNode oldChild = node2.SelectSingleNode("Bundles");
                XmlElement element4 = oldChild as XmlElement;
                // The native version attribute is only overwritten when the update map supplied a
                // non-empty one.
                if (!string.IsNullOrEmpty(attribute))
                {
                    element4.SetAttribute("version", attribute);
                }
                foreach (KeyValuePair<string, string[]> pair in dictionary)
                {
                    if (oldChild.SelectSingleNode(pair.Key) == null)
                    {
                        XmlElement newChild = document2.CreateElement(pair.Key);
                        newChild.SetAttribute("abName", pair.Value[0]);
                        newChild.SetAttribute("path", pair.Value[1]);
                        oldChild.AppendChild(newChild);
                    }
                    else
                    {
                        XmlElement element6 = oldChild.SelectSingleNode(pair.Key) as XmlElement;
                        element6.SetAttribute("abName", pair.Value[0]);
                        element6.SetAttribute("path", pair.Value[1]);
                    }
                }
                document2.Save(str5);
            }
            catch (Exception exception)
            {
                TFDebugLog.Error(new object[] { "CopyUpdateFileToNative | CopyUpdateFileToNative() | ", exception.Message });
                // Any XML or file error is reported as an MD5 exception, so it counts toward the
                // three-event damaged-file popup.
                base.dispatcher.Dispatch(DownloadEvent.EVENT_MD5_EXCEPTION, exception.Message);
            }
        }

        /// <summary>
        /// Resumes the flow after unpacking according to UnZipType: 1 for leftover zips found at
        /// start, 2 after the patch download, 3 after the resource download.
        /// </summary>
        private void onUnZipFinishCallBack(IEvent evt)
        {
            switch (this.unZipModel.UnZipType)
            {
                case 1:
                    // Unpacking writes into the bundle folder, where the downloaded version file
                    // lives, so the version is read again before asking the service.
                    this.readLocalVersionFromConfigFile();
                    if (string.IsNullOrEmpty(this.nativeResCheckModel.LocalVersion))
                    {
                        this.SetLobbyData(false);
                        this.loadLoginScene(null);
                    }
                    else
                    {
                        this.requestServiceVersionData(null);
                    }
                    break;

                case 2:
                {
                    // Patch stage done: the login scene moves on to the APK check, any other scene
                    // downloads resources directly.
                    this.dispatcherPatchComplete();
                    ObdaVel.Public.UpdateSceneNames updateSceneName = GlobalUpdateInfo.Instance.GetUpdateSceneName();
                    if (updateSceneName == ObdaVel.Public.UpdateSceneNames.Login)
                    {
                        this.apkLogic();
                    }
                    else
                    {
                        this.doLobbyDownloadResource();
                    }
                    break;
                }
                case 3:
                    // Resources are in place: recompute the flags from the fresh local version and
                    // finish with state true so the summary reflects them.
                    this.readLocalVersionFromConfigFile();
                    this.setFullLocalVersion();
                    this.compareVersion();
                    this.SetLobbyData(true);
                    this.loadLoginScene(null);
                    break;
            }
        }

        /// <summary>
        /// Counts MD5 failures across the whole command; only every third event acts. Example:
        /// events 1 and 2 do nothing, event 3 reports error 3 and shows the popup, events 4 and 5
        /// do nothing, event 6 shows it again.
        /// </summary>
        private void onMD5ExcptionCallBack(IEvent evt)
        {
            this.fileExceptionCount++;
            if (this.fileExceptionCount == 3)
            {
                this.fileExceptionCount = 0;
                this.downloadService.CommitError(3, this.nativeResCheckModel.LocalVersion, (string) evt.data);
                PopParam popParam = new PopParam();
                popParam.content = Language.Instance.getStringWithKey("HotUpdate.FileDamageContent");
                popParam.leftBtnText = Language.Instance.getStringWithKey("HotUpdate.CancelButtonText");
                popParam.rightBtnText = Language.Instance.getStringWithKey("HotUpdate.GooglePlayButtonText");
                popParam.leftDelegate = new ClickListenerEvent.VoidDelegate(this.onFileExceptionLeftClick);
                popParam.RightDelegate = new ClickListenerEvent.VoidDelegate(this.onFileExceptionRightClick);
                // Escape and the close button are disabled, so the player must choose one of the
                // two buttons.
                popParam.bEnableCloseUseEscape = false;
                popParam.bShowCloseBtn = false;
                CommonPopHelper.Instance.ShowCommonPopUp(popParam);
            }
        }

        /// <summary>
        /// The popup root is the button's grandparent. Cancelling skips the damaged update and goes
        /// to login with update type None.
        /// </summary>
        private void onFileExceptionLeftClick(GameObject sender)
        {
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(sender.transform.parent.parent.gameObject);
            this.readLocalVersionFromConfigFile();
            this.SetLobbyData(false);
            this.loadLoginScene(null);
        }

        /// <summary>
        /// Only opens the store page; the popup stays open and the check does not advance.
        /// </summary>
        private void onFileExceptionRightClick(GameObject sender)
        {
            GooglePlayHelper.GoToAppStoreMainPage();
        }

        /// <summary>
        /// Shows a loading bar and sends the local version and the device identifier to the version
        /// service; the reply arrives as EVENT_VERSION_RESPONSE, whose handler reads the outcome
        /// from versionModel.
        /// </summary>
        private void requestServiceVersionData(IEvent evt = null)
        {
            LoadingHelper.Instance.ShowBottomLoadingWithText(Vector2.zero, Language.Instance.getStringWithKey("HotUpdate.CheckVersionText"), true, null, null, 15f);
            string str = this.nativeResCheckModel.LocalVersion;
            string str2 = SystemInfo.deviceUniqueIdentifier;
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("https://version.example/ugaple.php?act=compareVersion&version={0}&pid={1}", str, str2);
            string url = builder.ToString();
            this.downloadService.Request(url);
        }

        /// <summary>
        /// Handles the version service reply. With the compatible switch on it skips the update
        /// logic, removes only this handler and starts the compatible auto-work command instead of
        /// loadLoginScene.
        /// </summary>
        private void onVersionResponseCallBack(IEvent evt)
        {
            if (ReleaseConfig.G_CompatibleSwitch)
            {
                base.dispatcher.RemoveListener(DownloadEvent.EVENT_VERSION_RESPONSE, new EventCallback(this.onVersionResponseCallBack));
                this.mainModel.bNativeResCheckSuc = true;
                base.dispatcher.Dispatch(MainEvent.NATIVE_RES_CHECK_COMPLETE);
                base.dispatcher.Dispatch(CompatibleEvent.CMD_AUTO_WORK);
            }
            else
            {
                LoadingHelper.Instance.HideLoading(true);
                // SUCCESS continues into requestSuccess; a timeout or lost connection shows one
                // network popup; any other flag goes to login without an update.
                switch (this.versionModel.Flag)
                {
                    case HttpRespCode.SUCCESS:
                        this.requestSuccess();
                        return;

                    case HttpRespCode.NETWORK_TIMEOUT:
                        if (!this.isPopException)
                        {
                            // onShowNetExceptionTipsCallBack tests the same flag, so it must still
                            // be false when the event is handled; it is set only after the
                            // dispatch, and setting it before would block the popup under a
                            // synchronous dispatcher.
                            this.exceptionType = NetExceptionType.TimeOut;
                            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_NET_EXCEPTION, this.exceptionType);
                            this.isPopException = true;
                        }
                        break;

                    case HttpRespCode.NETWORK_DISCONNECTED:
                        break;

                    default:
                        this.readLocalVersionFromConfigFile();
                        this.SetLobbyData(false);
                        this.loadLoginScene(null);
                        return;
                }
                // Reached after a timeout or a lost connection; after a timeout the flag is
                // already set, so only the lost-connection case dispatches here.
                if (!this.isPopException)
                {
                    this.exceptionType = NetExceptionType.NoneNet;
                    base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_NET_EXCEPTION, this.exceptionType);
                    this.isPopException = true;
                }
            }
        }

        /// <summary>
        /// Records the network used for the update as 2 for mobile data or 1 for a local network
        /// and saves it; with no connection the stored value stays unchanged.
        /// </summary>
        private void GetNetType()
        {
            NetworkReachability internetReachability = Application.internetReachability;
            if (internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                UpdateVersionState.GetInstance().updateNet = 2;
            }
            else if (internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                UpdateVersionState.GetInstance().updateNet = 1;
            }
            UpdateVersionState.GetInstance().SaveUpdateDataJson();
        }

        /// <summary>
        /// Acts on the service result code: 0 goes to login, recomputing flags only when both
        /// versions were sent; 1 starts the update flow when the local version differs from the
        /// newest; 2 goes straight to login. Other codes take no branch.
        /// </summary>
        private void requestSuccess()
        {
            this.nativeResCheckModel.NewestVersion = this.versionModel.NewestVersion;
            // Forces downType away from 0 before any download parameters are built from it.
            this.setDownloadType();
            switch (this.versionModel.RetCode)
            {
                case 0:
                    // compareVersion parses both version strings, so it is skipped when either is
                    // empty.
                    if ((this.versionModel.AllowVersion.Length == 0) || (this.versionModel.NewestVersion.Length == 0))
                    {
                        this.readLocalVersionFromConfigFile();
                        this.SetLobbyData(false);
                        this.loadLoginScene(null);
                    }
                    else
                    {
                        this.readLocalVersionFromConfigFile();
                        this.setFullLocalVersion();
                        this.compareVersion();
                        this.SetLobbyData(false);
                        this.loadLoginScene(null);
                    }
                    return;

                case 1:
                    if ((this.versionModel.AllowVersion.Length == 0) || (this.versionModel.NewestVersion.Length == 0))
                    {
                        this.readLocalVersionFromConfigFile();
                        this.SetLobbyData(false);
                        this.loadLoginScene(null);
                    }
                    else
                    {
                        this.setFullLocalVersion();
                        // Example: localApkVersion 4 and LocalVersion "3.7.2" give "4.7.2"; if the
                        // newest version is also "4.7.2" the player goes to login, while "4.8.0"
                        // starts the update.
                        if (this.fullLocalVersion.Equals(this.nativeResCheckModel.NewestVersion))
                        {
                            this.readLocalVersionFromConfigFile();
                            this.SetLobbyData(false);
                            this.loadLoginScene(null);
                        }
                        else
                        {
                            base.dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE__SUCCESS_RECORD);
                            this.GetNetType();
                            this.compareVersion();
                            this.patchLogic();
                        }
                    }
                    return;

                case 2:
                    this.readLocalVersionFromConfigFile();
                    this.SetLobbyData(false);
                    this.loadLoginScene(null);
                    return;
            }
        }

        /// <summary>
        /// A downType of 0 from the service is treated as 1.
        /// </summary>
        private void setDownloadType()
        {
            if (this.versionModel.downType == 0)
            {
                this.versionModel.downType = 1;
            }
        }

        /// <summary>
        /// Sets the four access flags by comparing the APK major and the local minor with the
        /// allowed and newest versions; patch numbers are ignored. Example: APK major 4, full
        /// "4.7.2", allowed "4.6.0", newest "5.8.1" give ApkAccess true (4≥4), ResAccsee true
        /// (7≥6), ApkNewest false (4&lt;5), ResNewest false (7&lt;8).
        /// </summary>
        private void compareVersion()
        {
            string[] strArray = this.versionModel.AllowVersion.Split(new char[] { '.' });
            string[] strArray2 = this.fullLocalVersion.Split(new char[] { '.' });
            string[] strArray3 = this.versionModel.NewestVersion.Split(new char[] { '.' });
            bool flag = (this.nativeResCheckModel.localApkVersion < int.Parse(strArray[0])) ? false : true;
            bool flag2 = (int.Parse(strArray2[1]) < int.Parse(strArray[1])) ? false : true;
            bool flag3 = (this.nativeResCheckModel.localApkVersion < int.Parse(strArray3[0])) ? false : true;
            bool flag4 = (int.Parse(strArray2[1]) < int.Parse(strArray3[1])) ? false : true;
            this.nativeResCheckModel.ApkAccess = flag;
            this.nativeResCheckModel.ResAccsee = flag2;
            this.nativeResCheckModel.ApkNewest = flag3;
            this.nativeResCheckModel.ResNewest = flag4;
        }

        /// <summary>
        /// Downloads patch zips for the current minor version if there are any; otherwise it
        /// continues the same way as after a patch unpack.
        /// </summary>
        private void patchLogic()
        {
            this.createPatchTaskList();
            if (this.patchTaskList.Count > 0)
            {
                this.doDownloadPatchTaskList();
            }
            else
            {
                this.dispatcherPatchComplete();
                ObdaVel.Public.UpdateSceneNames updateSceneName = GlobalUpdateInfo.Instance.GetUpdateSceneName();
                if (updateSceneName == ObdaVel.Public.UpdateSceneNames.Login)
                {
                    this.apkLogic();
                }
                else
                {
                    this.doLobbyDownloadResource();
                }
            }
        }

        /// <summary>
        /// An APK below the allowed major always shows the store update view. An APK that is
        /// allowed but older than the newest shows it unless the player has already chosen to
        /// ignore exactly this newest version; otherwise resources are checked next.
        /// </summary>
        private void apkLogic()
        {
            if (this.nativeResCheckModel.ApkAccess)
            {
                if (this.nativeResCheckModel.ApkNewest)
                {
                    this.resourceLogic();
                }
                else
                {
                    // PlayerPrefs.GetString returns an empty string when the key is missing, so
                    // Equals is never called on null here.
                    string str = PlayerPrefs.GetString("IgnoreApkUpdate");
                    if (!str.Equals(this.nativeResCheckModel.NewestVersion))
                    {
                        base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SHOW_GOOGLEUPDATEVIEW);
                    }
                    else
                    {
                        this.resourceLogic();
                    }
                }
            }
            else
            {
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SHOW_GOOGLEUPDATEVIEW);
            }
        }

        /// <summary>
        /// When resources are allowed and up to date the check ends with state true. When allowed
        /// but outdated, the login scene honours a stored IgnoreVersion equal to the newest version
        /// and skips the tips; other scenes always show the tips. Resources below the allowed minor
        /// always show the tips.
        /// </summary>
        private void resourceLogic()
        {
            if (this.nativeResCheckModel.ResAccsee)
            {
                if (this.nativeResCheckModel.ResNewest)
                {
                    this.readLocalVersionFromConfigFile();
                    this.setFullLocalVersion();
                    this.compareVersion();
                    this.SetLobbyData(true);
                    this.loadLoginScene(null);
                }
                else
                {
                    ObdaVel.Public.UpdateSceneNames updateSceneName = GlobalUpdateInfo.Instance.GetUpdateSceneName();
                    if (updateSceneName == ObdaVel.Public.UpdateSceneNames.Login)
                    {
                        string str = PlayerPrefs.GetString("IgnoreVersion");
                        if (!str.Equals(this.nativeResCheckModel.NewestVersion))
                        {
                            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SHOW_UPDATETIPSVIEW);
                        }
                        else
                        {
                            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_HIDE_DOWNLOADVIEW);
                            this.readLocalVersionFromConfigFile();
                            this.setFullLocalVersion();
                            this.compareVersion();
                            this.SetLobbyData(true);
                            this.loadLoginScene(null);
                        }
                    }
                    else
                    {
                        base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SHOW_UPDATETIPSVIEW);
                    }
                }
            }
            else
            {
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SHOW_UPDATETIPSVIEW);
            }
        }

        /// <summary>
        /// Runs once: it removes itself before running the resource decision.
        /// </summary>
        private void onCompareResourceLogic(IEvent evt)
        {
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_COMPARE_RESOURCE, new EventCallback(this.onCompareResourceLogic));
            this.resourceLogic();
        }

        /// <summary>
        /// Collects patch zips, meaning DownListModel entries whose ZipVersion minor equals the
        /// local minor. Example: local "3.7.2" takes "3.7.3", leaves "3.8.0" for
        /// createResourceTaskList and logs "3.6.9" as an error.
        /// </summary>
        private void createPatchTaskList()
        {
            this.patchTaskList.Clear();
            string downloadUrl = this.versionModel.DownloadUrl;
            List<DownListModel> domainUpdateList = this.versionModel.DownListModel;
            List<string> bundleNamelist = new List<string>();
            string[] strArray = this.nativeResCheckModel.LocalVersion.Split(new char[] { '.' });
            if (strArray.Length != 0)
            {
                foreach (DownListModel model in domainUpdateList)
                {
                    string[] strArray2 = model.ZipVersion.Split(new char[] { '.' });
                    if (strArray2.Length < 2)
                    {
                        // A ZipVersion with fewer than two parts stops the whole scan, and
                        // ZipNameList is then left unchanged.
                        return;
                    }
                    int num = int.Parse(strArray2[1]);
                    int num2 = int.Parse(strArray[1]);
                    if (num == num2)
                    {
                        string str3 = StringBuilderHelper.GetPathString(new string[] { this.bundlePath, "/", model.PackageName });
                        // Entries whose package name resolves outside the bundle folder are logged
                        // and skipped, so nothing is downloaded or unpacked outside it.
                        if (!this.isInBundlePath(str3))
                        {
                            TFDebugLog.Error(new object[] { "package name error !", model.PackageName });
                            continue;
                        }
                        // The download URL is the service's base URL joined with the entry's
                        // package URL; finishPatchCallBack later finds the entry again by looking
                        // for PackageUrl inside this URL.
                        string str2 = StringBuilderHelper.GetPathString(new string[] { downloadUrl, model.PackageUrl });
                        this.patchTaskList.Add(str2);
                        this.patchZipList.Add(str3);
                        bundleNamelist.Add(model.PackageName);
                    }
                    else if (num < num2)
                    {
                        TFDebugLog.Error(new object[] { "8 . service version error !" });
                    }
                }
                this.unZipModel.ZipNameList = bundleNamelist;
            }
        }

        /// <summary>
        /// Starts the patch download: every URL saves into the bundle folder, and
        /// finishPatchCallBack verifies the results. Progress goes through onMoveNextCallBack and
        /// the download view of type 1.
        /// </summary>
        private void doDownloadPatchTaskList()
        {
            if (this.patchTaskList.Count != 0)
            {
                this.downloadType = DownLoadType.PatchDownload;
                DownloadParam param = new DownloadParam();
                param.downloadType = this.versionModel.downType;
                param.listURL = this.patchTaskList;
                for (int j = 0; j < this.patchTaskList.Count; j++)
                {
                    param.listSavePath.Add(AppConst.strAssetBundlesSaveDirectory);
                }
                param.callback = new TaskFinishedDelegate(this.finishPatchCallBack);
                param.onMoveNextCallback = new TaskMoveNextDelegate(this.onMoveNextCallBack);
                ShowDownloadViewCommand.DownloadViewParam param2 = new ShowDownloadViewCommand.DownloadViewParam();
                string str = Guid.NewGuid().ToString();
                param2.strGuid = str;
                param2.type = 1;
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SHOW_DOWNLOADVIEW, param2);
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_DOWNLOAD, param);
            }
        }

        /// <summary>
        /// Verifies each downloaded patch by walking DownListModel with a single enumerator shared
        /// across all task URLs. This works because patchTaskList was built in DownListModel order.
        /// A verified URL is removed and i is decremented so the same index is read again. Example:
        /// tasks [A,B], list [X,A,B]: A matches after skipping X, then B matches next.
        /// </summary>
        private void finishPatchCallBack(bool bSuc, int iGroupID)
        {
            List<DownListModel> list = this.versionModel.DownListModel;
            IEnumerator enumerator = list.GetEnumerator();
            for (int i = 0; i < this.patchTaskList.Count; i++)
            {
                string str = this.patchTaskList[i];
                while (enumerator.MoveNext())
                {
                    DownListModel current = enumerator.Current as DownListModel;
                    if (str.Contains(current.PackageUrl))
                    {
                        string md5String = current.Md5String;
                        string path = StringBuilderHelper.GetPathString(new string[] { this.bundlePath, "/", current.PackageName });
                        string str4 = this.getMd5FromFile(path);
                        str4 = str4.ToLower();
                        md5String = md5String.ToLower();
                        // On the first mismatch the failure is counted and the remaining, still
                        // unverified URLs are downloaded again; verified ones were already
                        // removed.
                        if (!str4.Equals(md5String))
                        {
                            TFDebugLog.Error(new object[] { "md5 match fail !" });
                            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_MD5_EXCEPTION, current.PackageName);
                            this.doDownloadPatchTaskList();
                            return;
                        }
                        this.patchTaskList.Remove(str);
                        i--;
                        break;
                    }
                }
            }
            // All files verified: hand the zip paths to the unpacker with UnZipType 2 so
            // onUnZipFinishCallBack continues with the APK or lobby step.
            this.unZipModel.ZipDir = this.bundlePath;
            this.unZipModel.ZipPathList = this.patchZipList;
            this.unZipModel.UnZipType = 2;
            this.unZipModel.UnZipPath = this.bundlePath;
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_DOWNLOAD_FINISH);
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_UNZIP_RESOURCE);
        }

        private void doLobbyDownloadResource()
        {
            // Dispatched rather than called directly; onCreateResourceTaskList handles it once and
            // then removes itself.
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_RESOURCE_DOWNLOAD);
        }

        private void onCreateResourceTaskList(IEvent evt)
        {
            base.dispatcher.RemoveListener(DownloadEvent.EVENT_RESOURCE_DOWNLOAD, new EventCallback(this.onCreateResourceTaskList));
            this.createResourceTaskList();
            this.doDownloadResourceTaskList();
        }

        /// <summary>
        /// Collects resource zips, meaning entries whose ZipVersion minor is above the local minor.
        /// Example: local "3.7.2" takes "3.8.0" and "3.9.1", leaves "3.7.3" to the patch list and
        /// logs "3.6.0" as an error.
        /// </summary>
        private void createResourceTaskList()
        {
            this.resourceTaskList.Clear();
            string downloadUrl = this.versionModel.DownloadUrl;
            List<DownListModel> domainUpdateList = this.versionModel.DownListModel;
            List<string> bundleNamelist = new List<string>();
            string[] strArray = this.nativeResCheckModel.LocalVersion.Split(new char[] { '.' });
            if (strArray.Length != 0)
            {
                foreach (DownListModel model in domainUpdateList)
                {
                    string[] strArray2 = model.ZipVersion.Split(new char[] { '.' });
                    if (strArray2.Length < 2)
                    {
                        return;
                    }
                    int num = int.Parse(strArray2[1]);
                    int num2 = int.Parse(strArray[1]);
                    if (num > num2)
                    {
                        string str3 = StringBuilderHelper.GetPathString(new string[] { this.bundlePath, "/", model.PackageName });
                        if (!this.isInBundlePath(str3))
                        {
                            TFDebugLog.Error(new object[] { "package name error !", model.PackageName });
                            continue;
                        }
                        string str2 = StringBuilderHelper.GetPathString(new string[] { downloadUrl, model.PackageUrl });
                        this.resourceTaskList.Add(str2);
                        this.resourceZipList.Add(str3);
                        bundleNamelist.Add(model.PackageName);
                    }
                    else if (num < num2)
                    {
                        TFDebugLog.Error(new object[] { "service version error !" });
                    }
                }
                this.unZipModel.ZipNameList = bundleNamelist;
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks that the candidate sits inside the
        /// bundle folder. A trailing separator is forced on the root so that a sibling such as
        /// ".../AB2/x.zip" does not pass as inside ".../AB". Any path error counts as outside.
        /// </summary>
        private bool isInBundlePath(string path)
        {
            try
            {
                string root = Path.GetFullPath(this.bundlePath).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path);
                return full.StartsWith(root, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// With nothing to download the check ends with state true; otherwise it starts a resource
        /// download with view type 2 and finishedResourceCallBack as the verifier.
        /// </summary>
        private void doDownloadResourceTaskList()
        {
            if (this.resourceTaskList.Count == 0)
            {
                this.readLocalVersionFromConfigFile();
                this.setFullLocalVersion();
                this.compareVersion();
                this.SetLobbyData(true);
                this.loadLoginScene(null);
            }
            else
            {
                this.downloadType = DownLoadType.ResourceDownload;
                List<string> list = this.resourceTaskList;
                DownloadParam param = new DownloadParam();
                param.downloadType = this.versionModel.downType;
                param.listURL = list;
                for (int j = 0; j < list.Count; j++)
                {
                    param.listSavePath.Add(AppConst.strAssetBundlesSaveDirectory);
                }
                param.callback = new TaskFinishedDelegate(this.finishedResourceCallBack);
                param.onMoveNextCallback = new TaskMoveNextDelegate(this.onMoveNextCallBack);
                ShowDownloadViewCommand.DownloadViewParam param2 = new ShowDownloadViewCommand.DownloadViewParam();
                string str = Guid.NewGuid().ToString();
                param2.strGuid = str;
                param2.type = 2;
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SHOW_DOWNLOADVIEW, param2);
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_DOWNLOAD, param);
            }
        }

        /// <summary>
        /// Same single-enumerator MD5 walk as finishPatchCallBack over the resource URLs; a
        /// mismatch re-downloads the remaining ones, and success unpacks with UnZipType 3.
        /// </summary>
        private void finishedResourceCallBack(bool bSuc, int iGroupID)
        {
            List<DownListModel> list = this.versionModel.DownListModel;
            IEnumerator enumerator = list.GetEnumerator();
            for (int i = 0; i < this.resourceTaskList.Count; i++)
            {
                string str = this.resourceTaskList[i];
                while (enumerator.MoveNext())
                {
                    DownListModel current = enumerator.Current as DownListModel;
                    if (str.Contains(current.PackageUrl))
                    {
                        string md5String = current.Md5String;
                        string path = StringBuilderHelper.GetPathString(new string[] { this.bundlePath, "/", current.PackageName });
                        string str4 = this.getMd5FromFile(path);
                        str4 = str4.ToLower();
                        md5String = md5String.ToLower();
                        if (!str4.Equals(md5String))
                        {
                            TFDebugLog.Error(new object[] { "md5 match fail !" });
                            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_MD5_EXCEPTION, current.PackageName);
                            this.doDownloadResourceTaskList();
                            return;
                        }
                        this.resourceTaskList.Remove(str);
                        i--;
                        break;
                    }
                }
            }
            this.unZipModel.ZipDir = this.bundlePath;
            this.unZipModel.ZipPathList = this.resourceZipList;
            this.unZipModel.UnZipType = 3;
            this.unZipModel.UnZipPath = this.bundlePath;
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_DOWNLOAD_FINISH);
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_UNZIP_RESOURCE);
        }

        /// <summary>
        /// Called as the download moves to its next task. It reports error 1 if the last task left
        /// an exception message, then enables cancelling only when the current file's minor is
        /// strictly above the allowed minor. Example: allowed "4.6.0" and file "4.7.3.zip" give
        /// 7&gt;6, so cancelling is allowed; at minor 6 it is not.
        /// </summary>
        private void onMoveNextCallBack(int iOldTaskID, int iNewTaskID)
        {
            if ((this.downloadModel.ExceptionMessage != null) && (this.downloadModel.ExceptionMessage.Length > 0))
            {
                this.downloadService.CommitError(1, this.nativeResCheckModel.LocalVersion, this.downloadModel.DownloadFileMessage);
            }
            string[] strArray = this.versionModel.AllowVersion.Split(new char[] { '.' });
            // DownloadFileMessage must contain at least two dot-separated parts with a numeric
            // second part, otherwise the parse throws.
            string[] strArray2 = this.downloadModel.DownloadFileMessage.Split(new char[] { '.' });
            bool flag = (int.Parse(strArray2[1]) > int.Parse(strArray[1])) ? true : false;
            this.nativeResCheckModel.ResAccsee = flag;
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.CMD_SET_DOWNLOADVIEW_CANCEL_STATE, flag);
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_MOVENXT_DOWNLOAD);
        }

        /// <summary>
        /// Pauses the running task group and asks whether to cancel or continue; while the popup is
        /// open, further pause events do nothing because isDownloading is false.
        /// </summary>
        private void onCancelDownloadCallBack(IEvent evt = null)
        {
            if (this.isDownloading)
            {
                this.isDownloading = false;
                PopParam popParam = new PopParam();
                popParam.content = Language.Instance.getStringWithKey("HotUpdate.CancelDownload");
                popParam.leftBtnText = Language.Instance.getStringWithKey("HotUpdate.CancelButtonText");
                popParam.rightBtnText = Language.Instance.getStringWithKey("HotUpdate.ContinuteButtonText");
                popParam.leftDelegate = new ClickListenerEvent.VoidDelegate(this.onClickCancelDownload);
                popParam.RightDelegate = new ClickListenerEvent.VoidDelegate(this.onClickContinuteDownload);
                popParam.bEnableCloseUseEscape = false;
                popParam.bShowCloseBtn = false;
                CommonPopHelper.Instance.ShowCommonPopUp(popParam);
                Singleton<TaskSchedule>.Instance.PauseTaskGroup(this.downloadModel.TaskGroupID);
            }
        }

        /// <summary>
        /// Handles EVENT_CONTINUTE_DOWNLOAD, dispatched by the continue buttons, re-arming the
        /// pause popup and resuming the task group.
        /// </summary>
        private void onContinuteDownloadCallBack()
        {
            this.isDownloading = true;
            Singleton<TaskSchedule>.Instance.ContinuteTaskGroup(this.downloadModel.TaskGroupID);
        }

        /// <summary>
        /// Abandons the download: removes the task group, closes the popup, records the failure
        /// with code 0, hides the download view and finishes with flags recomputed from whatever
        /// version is now on disk.
        /// </summary>
        private void onClickCancelDownload(GameObject sender)
        {
            this.isDownloading = false;
            Singleton<TaskSchedule>.Instance.RemoveTaskGroup(this.downloadModel.TaskGroupID);
            GameObject parent = sender.transform.parent.parent.gameObject;
            this.m_context.RemoveView(parent.GetComponent<CommonPopView>());
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(parent);
            base.dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE_FAILED_RECORD, 0);
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_HIDE_DOWNLOADVIEW);
            this.readLocalVersionFromConfigFile();
            this.setFullLocalVersion();
            this.compareVersion();
            this.SetLobbyData(true);
            this.loadLoginScene(null);
        }

        /// <summary>
        /// The resume event goes out before the popup is removed from the context and unloaded.
        /// </summary>
        private void onClickContinuteDownload(GameObject sender)
        {
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_CONTINUTE_DOWNLOAD);
            GameObject parent = sender.transform.parent.parent.gameObject;
            this.m_context.RemoveView(parent.GetComponent<CommonPopView>());
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(parent);
        }

        /// <summary>
        /// Pauses the download when it would run over mobile data. During a patch download, or when
        /// resources are below the allowed minor, the stricter text and a quit label are used;
        /// either way the left button runs onDataTipsLeftClick, which goes to login.
        /// </summary>
        private void onShowDataTipsCallBack(IEvent evt = null)
        {
            Singleton<TaskSchedule>.Instance.PauseTaskGroup(this.downloadModel.TaskGroupID);
            PopParam popParam = new PopParam();
            if ((this.downloadType == DownLoadType.PatchDownload) || !this.nativeResCheckModel.ResAccsee)
            {
                popParam.content = Language.Instance.getStringWithKey("HotUpdate.ForeDataTipsContent");
                popParam.leftBtnText = Language.Instance.getStringWithKey("HotUpdate.QuitButtonText");
            }
            else
            {
                popParam.content = Language.Instance.getStringWithKey("HotUpdate.DataTipsContent");
                popParam.leftBtnText = Language.Instance.getStringWithKey("HotUpdate.CancelButtonText");
            }
            popParam.rightBtnText = Language.Instance.getStringWithKey("HotUpdate.ContinuteButtonText");
            popParam.leftDelegate = new ClickListenerEvent.VoidDelegate(this.onDataTipsLeftClick);
            popParam.RightDelegate = new ClickListenerEvent.VoidDelegate(this.onDataTipsRightClick);
            popParam.bEnableCloseUseEscape = false;
            popParam.bShowCloseBtn = false;
            CommonPopHelper.Instance.ShowCommonPopUp(popParam);
        }

        /// <summary>
        /// Declining mobile data ends the check with state true, using the version and flags
        /// currently on disk.
        /// </summary>
        private void onDataTipsLeftClick(GameObject sender)
        {
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(sender.transform.parent.parent.gameObject);
            this.readLocalVersionFromConfigFile();
            this.setFullLocalVersion();
            this.compareVersion();
            this.SetLobbyData(true);
            this.loadLoginScene(null);
        }

        private void onDataTipsRightClick(GameObject sender)
        {
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(sender.transform.parent.parent.gameObject);
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_CONTINUTE_DOWNLOAD);
        }

        /// <summary>
        /// The event data must be a NetExceptionType. The group is paused even when the version
        /// request rather than a download failed; TimeOut picks the cancel popup, any other value
        /// the quit popup.
        /// </summary>
        private void onShowNetExceptionTipsCallBack(IEvent evt)
        {
            if (!this.isPopException)
            {
                this.isPopException = true;
                Singleton<TaskSchedule>.Instance.PauseTaskGroup(this.downloadModel.TaskGroupID);
                NetExceptionType data = (NetExceptionType) evt.data;
                if (data == NetExceptionType.TimeOut)
                {
                    this.createNetTimeOutTips();
                }
                else
                {
                    this.createNetDisconnectTips();
                }
            }
        }

        private void createNetTimeOutTips()
        {
            PopParam popParam = new PopParam();
            popParam.content = Language.Instance.getStringWithKey("HotUpdate.NetExceptionContent");
            popParam.leftBtnText = Language.Instance.getStringWithKey("HotUpdate.CancelButtonText");
            popParam.rightBtnText = Language.Instance.getStringWithKey("HotUpdate.ContinuteButtonText");
            popParam.leftDelegate = new ClickListenerEvent.VoidDelegate(this.onNetTimeOutTipsLeftClick);
            popParam.RightDelegate = new ClickListenerEvent.VoidDelegate(this.onNetExceptionTipsRightClick);
            popParam.bEnableCloseUseEscape = false;
            popParam.bShowCloseBtn = false;
            CommonPopHelper.Instance.ShowCommonPopUp(popParam);
        }

        /// <summary>
        /// Cancelling after a timeout records failure code 0 and goes to login. Before any download
        /// started (downloadType None) the flags were never computed, so state false is used;
        /// otherwise flags are recomputed and state true is used.
        /// </summary>
        private void onNetTimeOutTipsLeftClick(GameObject sender)
        {
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_HIDE_DOWNLOADVIEW);
            base.dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE_FAILED_RECORD, 0);
            this.isPopException = false;
            GameObject parent = sender.transform.parent.parent.gameObject;
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(parent);
            if (this.downloadType == DownLoadType.None)
            {
                this.readLocalVersionFromConfigFile();
                this.SetLobbyData(false);
            }
            else
            {
                this.readLocalVersionFromConfigFile();
                this.setFullLocalVersion();
                this.compareVersion();
                this.SetLobbyData(true);
            }
            this.loadLoginScene(null);
        }

        /// <summary>
        /// Shared retry button of both network popups: resumes the download if one had started,
        /// otherwise re-reads the version and redoes the version request. EVENT_RETRY is dispatched
        /// in both cases.
        /// </summary>
        private void onNetExceptionTipsRightClick(GameObject sender)
        {
            this.isPopException = false;
            GameObject parent = sender.transform.parent.parent.gameObject;
            this.m_context.RemoveView(parent.GetComponent<CommonPopView>());
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(parent);
            if (this.downloadType != DownLoadType.None)
            {
                base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_CONTINUTE_DOWNLOAD);
            }
            else
            {
                this.readLocalVersionFromConfigFile();
                if (string.IsNullOrEmpty(this.nativeResCheckModel.LocalVersion))
                {
                    this.SetLobbyData(false);
                    this.loadLoginScene(null);
                }
                else
                {
                    this.requestServiceVersionData(null);
                }
            }
            base.dispatcher.Dispatch(ObdaVel.Main.Download.DownloadEvent.EVENT_RETRY);
        }

        private void createNetDisconnectTips()
        {
            PopParam popParam = new PopParam();
            popParam.content = Language.Instance.getStringWithKey("HotUpdate.NetExceptionContent");
            popParam.leftBtnText = Language.Instance.getStringWithKey("HotUpdate.QuitButtonText");
            popParam.rightBtnText = Language.Instance.getStringWithKey("HotUpdate.ContinuteButtonText");
            popParam.leftDelegate = new ClickListenerEvent.VoidDelegate(this.onNetDisconnectTipsLeftClick);
            popParam.RightDelegate = new ClickListenerEvent.VoidDelegate(this.onNetExceptionTipsRightClick);
            popParam.bEnableCloseUseEscape = false;
            popParam.bShowCloseBtn = false;
            CommonPopHelper.Instance.ShowCommonPopUp(popParam);
        }

        /// <summary>
        /// Records failure code 1 before quitting the application.
        /// </summary>
        private void onNetDisconnectTipsLeftClick(GameObject sender)
        {
            base.dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE_FAILED_RECORD, 1);
            Application.Quit();
        }

        /// <summary>
        /// Lists files in the folder whose extension equals the pattern, dot included and
        /// case-sensitive, and orders them by the number formed from the remaining name with dots
        /// removed. Example: "1.2.3.zip" becomes 123 and "1.10.0.zip" becomes 1100, so the former
        /// sorts first. Names and full paths are returned in the same order.
        /// </summary>
        private List<string> GetFiles(DirectoryInfo directory, string pattern)
        {
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            Dictionary<int, string> dictionary = new Dictionary<int, string>();
            Dictionary<int, string> dictionary2 = new Dictionary<int, string>();
            List<int> list3 = new List<int>();
            try
            {
                // Passes whenever the pattern is non-empty; a missing folder then throws in
                // GetFiles and ends in the catch.
                if (directory.Exists || (pattern != string.Empty))
                {
                    FileInfo[] files = directory.GetFiles();
                    foreach (FileInfo info in files)
                    {
                        if (Path.GetExtension(info.Name).Equals(pattern))
                        {
                            string str = info.Name;
                            string str2 = str.Substring(0, str.Length - pattern.Length);
                            str2 = str2.Replace(".", string.Empty);
                            // A non-numeric name throws here, and two names that reduce to the
                            // same number make Dictionary.Add throw; in either case the catch
                            // returns the still-empty list and ZipNameList is not touched.
                            int item = int.Parse(str2);
                            list3.Add(item);
                            dictionary.Add(item, info.Name);
                            dictionary2.Add(item, info.FullName);
                        }
                    }
                    list3.Sort();
                    for (int i = 0; i < list3.Count; i++)
                    {
                        int key = list3[i];
                        string str4 = dictionary[key];
                        string str5 = dictionary2[key];
                        list2.Add(str4);
                        list.Add(str5);
                    }
                    this.unZipModel.ZipNameList = list2;
                }
                return list;
            }
            catch (Exception exception)
            {
                TFDebugLog.Error(new object[] { exception });
            }
            return list;
        }

        /// <summary>
        /// Returns the file's MD5 as 32 lowercase hex characters, or logs and returns an empty
        /// string when the file cannot be opened or read.
        /// </summary>
        public string getMd5FromFile(string file)
        {
            try
            {
                FileStream inputStream = File.Open(file, FileMode.Open);
                MD5 md = new MD5CryptoServiceProvider();
                byte[] buffer = md.ComputeHash(inputStream);
                inputStream.Close();
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < buffer.Length; i++)
                {
                    builder.Append(buffer[i].ToString("x2"));
                }
                return builder.ToString();
            }
            catch (Exception exception)
            {
                TFDebugLog.Error(new object[] { "NativeResCheckCommand | md5file() | ", exception.Message });
            }
            return string.Empty;
        }

        /// <summary>
        /// Stays None until doDownloadPatchTaskList or doDownloadResourceTaskList sets it; nothing
        /// shown sets it back, so after a download has started, retries resume rather than redo the
        /// version request.
        /// </summary>
        private enum DownLoadType
        {
            None,
            PatchDownload,
            ResourceDownload
        }
    }
}
