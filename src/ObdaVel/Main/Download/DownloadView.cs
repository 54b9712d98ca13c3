/*
 * Drives the hot-update progress screen in two modes: a per-frame download monitor and a one-shot
 * synchronous unzip. Start picks the mode from isUnZip. Update then polls downloadModel each frame
 * while not unzipping, turning its byte counts and the current file index into one overall
 * percentage that moves the bar and the labels. Network loss and stalled byte counts are timed
 * with Time.deltaTime and reported through g_dispatcher, which stops the polling until a continue
 * or retry callback sets isDownloading back to true. Callbacks from outside advance the file
 * index, end the download or switch the view into unzip mode.
 */
using Gaple;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using ObdaVel.Utils;

namespace ObdaVel.Main.Download
{
    [Hotfix(HotfixFlag.Stateless)]
    public class DownloadView : View
    {
        /// <summary>
        /// Last seen network reachability, compared each frame so that a transition (Wi-Fi to
        /// carrier data, offline to online) fires its event only once.
        /// </summary>
        private enum NetType
        {
            Data,
            Wifi,
            None
        }

        public string strGuid;
        /// <summary>
        /// Layout mode: 2 shows the cancel button at start, a bracketed percent and the download
        /// speed; 1 shows a bare percent; 3 and any other value hide the cancel button.
        /// </summary>
        public int viewType;

        public Text TextFileMessage;
        public Text TextProgress;
        public Text TextSpeed;
        public Button ButtonCancelDownload;
        public GameObject ProgressMask;
        public GameObject ProgrssBar;

        private RectTransform progressBarTransform;
        private Vector2 rectSize;
        /// <summary>
        /// Overall percent from 0 to 100 across every file, not just the current one.
        /// </summary>
        private float totalProgress = 0;
        /// <summary>
        /// Percent already covered by finished files, 100 / totalFileCount * currentFileCount; for
        /// example 25 when one of four files is done.
        /// </summary>
        private float startProgress;
        private float currentPositionX;
        private StringBuilder progressBuilder = new StringBuilder();

        [Inject]
        public IEventDispatcher dispatcher { get; set; }
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        [Inject]
        public IDownloadModel downloadModel { get; set; }

        [Inject]
        public INativeResCheckModel nativeResCheckModel { get; set; }

        [Inject]
        public IServiceVersionModel versionModel { get; set; }

        [Inject]
        public IUpdateTipsModel updateTipsModel { get; set; }

        [Inject]
        public IUnZipModel unZipResourceModel { get; set; }

        private int totalFileCount;
        /// <summary>
        /// Zero-based index of the file in progress; only onMoveNextDownloadCallBack advances it.
        /// </summary>
        private int currentFileCount;
        private bool isFinishDownloadAll = false;

        private bool isUnZip = false;
        /// <summary>
        /// Gate for per-frame polling: the exception popups, cancel and finish clear it, and the
        /// continue and retry callbacks set it again.
        /// </summary>
        private bool isDownloading = true;
        private bool isPingContinute = true;

        /// <summary>
        /// Single-element array passed to lzip.decompress_File for each archive.
        /// </summary>
        int[] archiveProgress = new int[1];

        /// <summary>
        /// Latch so that EVENT_CONTINUTE_DOWNLOAD is sent once when bytes start moving again, not
        /// on every frame that brings new bytes.
        /// </summary>
        private bool isReceiving;
        /// <summary>
        /// Byte count seen on the previous frame; receivedStateLogic compares against it to detect
        /// a stall.
        /// </summary>
        private long TempBytesReceived;

        /// <summary>
        /// Seconds without byte progress before a timeout exception is raised.
        /// </summary>
        private float receivedTimeOut = 15;
        private float receivedTime;

        private NetType netType = NetType.Data;

        //是否测速中
        private ObdaVel.Public.PingState pingState =  ObdaVel.Public.PingState.PingOK;
        private ObdaVel.Public.NetExceptionType exceptionType = ObdaVel.Public.NetExceptionType.NoneNet;
        
        /// <summary>
        /// 无网络倒计时
        /// </summary>
        private float noneDelTime;
        /// <summary>
        /// 是否无网络弹窗显示中
        /// </summary>
        private bool isShowNonePop;
        /// <summary>
        /// 是否蜗牛弹窗显示中
        /// </summary>
        private bool isShowSlowPop;

        /// <summary>
        /// unZipResourceCallBack also calls this, so initView runs again on that path; the unzip
        /// branch finishes all archives before returning.
        /// </summary>
        void Start()
        {
            initView();
            if (isUnZip)
            {
                unZipResource();
            }
            else
            {
                initDownloadData();
            }
        }
        
        /// <summary>
        /// Unzip work happens inside Start, so per-frame polling is only needed for downloads.
        /// </summary>
        void Update()
        {
            if (!isUnZip)
            {
                downLoadProgress();
            }
        }

        private void initView()
        {
            switch (viewType)
            {
                case 1:
                    ButtonCancelDownload.gameObject.SetActive(false);
                    break;
                case 2:
                    ButtonCancelDownload.gameObject.SetActive(true);
                    break;
                case 3:
                    ButtonCancelDownload.gameObject.SetActive(false);
                    break;
                default:
                    ButtonCancelDownload.gameObject.SetActive(false);
                    break;
            }

            // The bar starts shifted left by the mask width, so it is fully hidden;
            // refreshDownLoadProgress slides it right from there.
            if (ProgressMask != null)
            {
                rectSize = ProgressMask.GetComponent<RectTransform>().rect.size;
                Vector2 sizeDelta = ProgressMask.GetComponent<RectTransform>().sizeDelta;
                progressBarTransform = ProgrssBar.GetComponent<RectTransform>();
                progressBarTransform.localPosition = new Vector3(-rectSize.x, 0, 0);
            }

            SetCancelState(false);
        }

        private void initDownloadData()
        {
            // The byte counters are zeroed so the first frames see TotalBytesToReceive == 0 and
            // skip drawing until the model reports real sizes.
            totalFileCount = downloadModel.DownloadFileCount;
            downloadModel.BytesReceived = 0;
            downloadModel.TotalBytesToReceive = 0;

            if (totalFileCount > 0)
            {
                startProgress = 100f / totalFileCount * currentFileCount;
            }
            else
            {
                // With no files to fetch, the labels and cancel button keep the state initView
                // gave them.
                return;
            }

            if (viewType == 1)
            {
                ButtonCancelDownload.gameObject.SetActive(false);
            }
            else
            {
                // Cancel is offered only when the file's second version component exceeds that of
                // the allowed service version: file 1.3.0 against allowed 1.2.5 gives 3 > 2. Both
                // strings need at least two dot-separated integer parts, or the indexing or Parse
                // throws.
                string[] serviceVersion = versionModel.AllowVersion.Split('.');
                string[] fileVersion = downloadModel.DownloadFileMessage.Split('.');
                bool isCancel = int.Parse(fileVersion[1]) > int.Parse(serviceVersion[1]) ? true : false;
                ButtonCancelDownload.gameObject.SetActive(isCancel);
            }

            if (TextFileMessage != null)
            {
                TextFileMessage.text = Language.Instance.getStringWithKey("HotUpdate.DoingReadyResource");
            }
        }

        /// <summary>
        /// The unzip loop calls this with the share of archives done, for example 66.67 after two
        /// of three; fileName is not read.
        /// </summary>
        private void unZipProgress(float progress, string fileName)
        {

            refreshDownLoadProgress(progress);

            if (ProgrssBar != null && TextProgress != null)
            {
                refreshDownLoadProgress(progress);
                progressBuilder.Remove(0, progressBuilder.Length);
                progressBuilder.AppendFormat("({0}%)",(int)progress);
                TextProgress.text = progressBuilder.ToString();
            }

            if (TextFileMessage != null)
            {
                TextFileMessage.text = Language.Instance.getStringWithKey("HotUpdate.DoingDecompression");
            }
        }

        /// <summary>
        /// 下载进度
        /// </summary>
        private void downLoadProgress()
        {
            if (downloadModel == null)
            {
                return;                
            }

            if (isDownloading == false)
            {
                return;
            }

            // These run before the reachability check so the offline and stall timers keep
            // counting while there is no network.
            receivedStateLogic();
            netStateLogic();

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return;
            }

            if (isFinishDownloadAll)
            {
                return;
            }

            if (downloadModel.TotalBytesToReceive == 0 || totalFileCount == 0)
            {
                return;
            }

            // Percent of the current file only.
            float progress = downloadModel.BytesReceived * 100 / downloadModel.TotalBytesToReceive;

            // When one file reads complete but more remain, the bar holds until
            // onMoveNextDownloadCallBack raises startProgress.
            if (progress == 100 && currentFileCount < totalFileCount - 1)
            {
                return;
            }

            // Maps the file's percent into its slice: with four files, the second file
            // (startProgress 25) at 50% gives 25 + 50 / 4 = 37.5.
            totalProgress = startProgress + progress / totalFileCount;

            refreshProgressBar();

            refreshDownloadSpeed();

            refreshFileMessage();

            // Completion is declared only when the last file reaches 100; isFinishDownloadAll then
            // stops further updates.
            if (progress == 100 && currentFileCount == totalFileCount - 1)
            {
                TextFileMessage.text = Language.Instance.getStringWithKey("HotUpdate.UpdateFinish");
                isFinishDownloadAll = true;
            }
        }

        /// <summary>
        /// Compares the current reachability with netType from the last frame and reacts to
        /// transitions. Coming back online while no popup is open resets both timers and asks to
        /// continue; moving from Wi-Fi to carrier data raises EVENT_WIFI_TO_DATA once.
        /// </summary>
        private void netStateLogic()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    if (netType == NetType.None && !isShowNonePop)
                    {
                        receivedTime = 0;
                        noneDelTime = 0;
                        g_dispatcher.Dispatch(DownloadEvent.EVENT_CONTINUTE_DOWNLOAD);
                        isDownloading = true;
                    }
                    netType = NetType.Wifi;
                    break;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    if (netType == NetType.Wifi)
                    {
                        g_dispatcher.Dispatch(DownloadEvent.EVENT_WIFI_TO_DATA);
                    }
                    else if (netType == NetType.None && !isShowNonePop)
                    {
                        receivedTime = 0;
                        noneDelTime = 0;
                        g_dispatcher.Dispatch(DownloadEvent.EVENT_CONTINUTE_DOWNLOAD);
                    }
                    netType = NetType.Data;
                    break; case NetworkReachability.NotReachable:
                    {
                        netType = NetType.None;
                        // Offline time accumulates across frames. After 15 seconds a NoneNet
                        // exception is sent once and polling stops, because downLoadProgress
                        // returns early while isDownloading is false.
                        noneDelTime += Time.deltaTime;
                        if (noneDelTime >= 15f)
                        {
                            noneDelTime = 0;
                            if (!isShowNonePop)
                            {
                                exceptionType = ObdaVel.Public.NetExceptionType.NoneNet;
                                g_dispatcher.Dispatch(DownloadEvent.EVENT_NET_EXCEPTION,exceptionType);
                                isShowNonePop = true;
                                isDownloading = false;
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Stall detector: any change in BytesReceived resets the timer. receivedTimeOut seconds
        /// with no change while the device is online raise a TimeOut exception and clear
        /// isReceiving, so the next progress sends a continue event.
        /// </summary>
        private void receivedStateLogic()
        {
            if (TempBytesReceived != downloadModel.BytesReceived)
            {
                receivedTime = 0;
                if (!isShowNonePop && !isReceiving)
                {
                    g_dispatcher.Dispatch(DownloadEvent.EVENT_CONTINUTE_DOWNLOAD);
                    isReceiving = true;
                }
            }
            else
            {
                receivedTime += Time.deltaTime;
                if (receivedTime >= receivedTimeOut && Application.internetReachability != NetworkReachability.NotReachable)
                {
                    if (!isShowNonePop)
                    {
                        exceptionType = ObdaVel.Public.NetExceptionType.TimeOut;
                        g_dispatcher.Dispatch(DownloadEvent.EVENT_NET_EXCEPTION, exceptionType);
                        isShowNonePop = true;
                        isDownloading = false;
                    }
                    isReceiving = false;
                    receivedTime = 0;
                }
            }
            // The snapshot is taken every frame, so the comparison is always against the previous
            // frame.
            TempBytesReceived = downloadModel.BytesReceived;
        }

        private void refreshView()
        {
        }

        private void refreshProgressBar()
        {
            if (ProgrssBar != null && TextProgress != null)
            {
                refreshDownLoadProgress(totalProgress);
            }

            if (TextProgress != null)
            {
                if (viewType == 1)
                {
                    progressBuilder.Remove(0,progressBuilder.Length);
                    progressBuilder.AppendFormat("{0}%", (int)totalProgress);
                    TextProgress.text = progressBuilder.ToString();

                }
                else if (viewType == 2)
                {
                    progressBuilder.Remove(0, progressBuilder.Length);
                    progressBuilder.AppendFormat("({0}%)", (int)totalProgress);
                    TextProgress.text = progressBuilder.ToString();
                }
            }
        }

        private void refreshFileMessage()
        {
            if (TextFileMessage != null)
            {
                if (viewType == 1)
                {
                    TextFileMessage.text = Language.Instance.getStringWithKey("HotUpdate.DoingReadyResource");
                }
                else if (viewType == 2)
                {
                    TextFileMessage.text = StringBuilderHelper.GetPathString(Language.Instance.getStringWithKey("HotUpdate.DoingDownloadInstallPackage"),"(",downloadModel.DownloadFileMessage,")");
                }
            }
        }

        private void refreshDownloadSpeed()
        {
            if (TextSpeed != null)
            {
                if (viewType == 2)
                {
                    TextSpeed.text = StringBuilderHelper.GetPathString(downloadModel.speedValue,"kb/s");
                }
                else
                {
                    TextSpeed.text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Moves the bar from -width (0%) to 0 (100%): with a 400-wide mask at 37.5%, x = -400 +
        /// 150 = -250. Depends on initView having found ProgressMask, since that is where
        /// progressBarTransform and rectSize are set.
        /// </summary>
        public void refreshDownLoadProgress(float progress)
        {
            currentPositionX = -rectSize.x + (rectSize.x * (progress / 100));
            progressBarTransform.localPosition = new Vector3(currentPositionX, 0, 0);
        }

        /// <summary>
        /// 继续下一个下载回调
        /// </summary>
        public void onMoveNextDownloadCallBack()
        {
            // Guarded so an empty file list never divides by zero; with 4 files, the second
            // callback makes startProgress 50.
            if (totalFileCount > 0)
            {
                currentFileCount++;
                startProgress = (100f / totalFileCount) * currentFileCount;
            }
        }

        /// <summary>
        /// 下载完成回调
        /// </summary>
        public void onDownloadFinishCallBack()
        {
            isDownloading = false;
            SetCancelState(false);
        }

        /// <summary>
        /// 解压回调
        /// </summary>
        public void unZipResourceCallBack()
        {
            // Once this is set, Update skips download polling. Types 2 and 3 rerun Start, which
            // now takes the unzip branch; any other type only changes the label.
            isUnZip = true;
            if (unZipResourceModel.UnZipType == 2 || unZipResourceModel.UnZipType == 3)
            {
                Start();
            }
            else
            {
                if (TextFileMessage != null)
                {
                    TextFileMessage.text = Language.Instance.getStringWithKey("HotUpdate.DoingReadyResource");
                }
            }
        }

        private void unZipResource()
        {
			string localVersionPath = nativeResCheckModel.LocalVersionPath;
            
            // The version file is recreated after each successful archive, so it ends up holding
            // the name of the last archive extracted.
            var file = new FileInfo(localVersionPath);

            List<string> zipPath = unZipResourceModel.ZipPathList;

            if (zipPath.Count > 0)
            {
                IEnumerator zipPathIterator = zipPath.GetEnumerator();
                int zipIndex = 0;
                while (zipPathIterator.MoveNext())
                {
                    zipIndex++;                    
                    string zipFilePath = zipPathIterator.Current.ToString();
                
                    int result = 0;

                    // Extraction is synchronous and its return code picks the branch; codes other
                    // than -2, -1 and 1 match no case and the loop moves on.
                    result = lzip.decompress_File(zipFilePath, unZipResourceModel.UnZipPath, archiveProgress, null, null, null);

                    switch (result)
                    {
                        // Both failure codes ask for the service version again and unload this
                        // view; -1 also deletes the archive.
                        case -2:
                            g_dispatcher.Dispatch(DownloadEvent.EVENT_REQUEST_SERVICE_VERSION);
                            LoadResourcePrefabHelper.Instance ().UnLoadPrfab (this.gameObject);
                            break;
                        case -1:
                            File.Delete(zipFilePath);
                            g_dispatcher.Dispatch(DownloadEvent.EVENT_REQUEST_SERVICE_VERSION);
                            LoadResourcePrefabHelper.Instance ().UnLoadPrfab (this.gameObject);
                            TFDebugLog.Error(zipFilePath, " failed archive!");
                            break;
                        case 1://成功
                            // ZipNameList is read in step with ZipPathList; if it is shorter, the
                            // method returns here.
                            if (unZipResourceModel.ZipNameList.Count < zipIndex)
                            {
                                return;
                            }
                            StreamWriter versionWriter = file.CreateText();
                            string zipName = unZipResourceModel.ZipNameList[zipIndex - 1];
                            // Drops the last four characters, for example a .zip suffix, to get
                            // the version string.
                            zipName = zipName.Remove(zipName.Length - 4, 4);

                            string localVersion = zipName;

                            nativeResCheckModel.LocalVersion = localVersion;
                            versionWriter.WriteLine(localVersion);
                            File.Delete(zipFilePath);
                            // Passes the full archive name to the MD5 check after the archive has
                            // been deleted.
                            g_dispatcher.Dispatch(DownloadEvent.EVENT_MD5_UNZIP_CHECK, unZipResourceModel.ZipNameList[zipIndex - 1]);

                            float progress = (float)zipIndex / (float)unZipResourceModel.ZipPathList.Count * 100;
                            unZipProgress(progress, localVersion);

                            versionWriter.Close();

                            // Only the last archive gives exactly 100, since zipIndex / Count is
                            // then 1.
                            if (progress == 100)
                            {
                                LoadResourcePrefabHelper.Instance().UnLoadPrfab(this.gameObject);
                                g_dispatcher.Dispatch(DownloadEvent.EVENT_UNZIP_RESOURCE_FINISH);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 服务请求取消下载
        /// </summary>
        public void SetCancelState(bool state)
        {
            ButtonCancelDownload.gameObject.SetActive(state);
        }

        /// <summary>
        /// Resets the offline timer, so a fresh 15 seconds must pass before another NoneNet popup.
        /// </summary>
        public void onContinuteDownloadCallBack()
        {
            noneDelTime = 0;
            isShowNonePop = false;
            isDownloading = true;
        }

        /// <summary>
        /// Unlike onContinuteDownloadCallBack, this leaves noneDelTime as it is and also clears the
        /// slow-network popup flag.
        /// </summary>
        public void onRetryCallBack()
        {
            isShowNonePop = false;
            isShowSlowPop = false;
            isDownloading = true;
        }

        /// <summary>
        /// 取消下载
        /// </summary>
        public void OnClickCancelDownLoad()
        {
            // Ignores repeat clicks and clicks after polling has stopped, so EVENT_PAUSE_DOWNLOAD
            // is sent at most once per running period.
            if (isDownloading == false)
            {
                return;                
            }

            g_dispatcher.Dispatch(DownloadEvent.EVENT_PAUSE_DOWNLOAD);
            isDownloading = false;
        }

        /// <summary>
        /// Returns the file's MD5 as 32 lowercase hex characters; any failure is rethrown as a
        /// plain Exception that carries only the original message.
        /// </summary>
        public string md5file(string file)
        {
            try
            {
                FileStream fs = new FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(fs);
                fs.Close();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("md5file() fail, error:" + ex.Message);
            }
        }

        public void OnCancelInvoke()
        {
        }
    }
}
