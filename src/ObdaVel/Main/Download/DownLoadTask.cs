/*
 * A schedulable task that downloads one URL into a folder under Unity's persistent data path, in
 * one of two modes chosen by downType. Mode 1 uses WebClient's asynchronous file download with
 * progress and completion events. Mode 2 runs a background thread that sends a HEAD request for
 * the size, then a ranged GET that appends to any partial file already on disk. Both modes write
 * byte counts, a KB/s speed string and any error text into the shared IDownloadModel. The
 * scheduler drives the task through OnStart, OnPause, OnContinute and OnDestroy, and success is
 * reported only through NotifyFinished.
 */
using System.Net;
using System.Threading;
using System.IO;


using System.ComponentModel;
using System.Diagnostics;
using System;
using UnityEngine;

using ObdaVel.Pattern.TaskSchedule;
using Gaple;

namespace ObdaVel.Main.Download
{
    /// <summary>
    /// 下载任务
    /// </summary>
    public class DownloadTask : Task
    {
        /// <summary>
        /// 下载模型数据
        /// </summary>
        public IDownloadModel data;

        /// <summary>
        /// 网页客户端
        /// </summary>
        private WebClient client;

        /// <summary>
        /// A value of 1 selects the WebClient download and 2 the threaded ranged download. With any
        /// other value, OnStart and OnContinute start nothing.
        /// </summary>
        public int downType = 1;

        public string url = string.Empty;

        /// <summary>
        /// Holds a relative folder name until OnStart rewrites it to an absolute path ending in
        /// '/'.
        /// </summary>
        public string savePath = string.Empty;

        /// <summary>
        /// The download thread polls this between chunks. When it is true, the loop exits before
        /// writing the chunk it just read.
        /// </summary>
        private bool isStop;

        /// <summary>
        /// 下载进度
        /// </summary>
        public float progress { get; private set; }

        /// <summary>
        /// Only the threaded mode sets this, right after it calls NotifyFinished.
        /// </summary>
        public bool isDone { get; private set; }

        /// <summary>
        /// Times the transfer for the speed figure. Start resumes from any earlier elapsed time
        /// rather than restarting at zero.
        /// </summary>
        private Stopwatch sw = new Stopwatch();

        private Thread thread;

        public DownloadTask()
        {
        }

        /// <summary>
        /// 开始回调
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            if (url == string.Empty)
            {
                this.NotifyFinished();
            }

            if (savePath == string.Empty)
            {
                savePath = "download";
            }
            // With the default folder, this gives persistentDataPath + "/download/".
            savePath = Application.persistentDataPath + "/" + savePath + "/";
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }

            // Discards any WebClient left from an earlier start before a new download begins.
            if (client != null)
            {
                client.CancelAsync();
                client.Dispose();
                client = null;
            } 

            switch (downType)
            {
                case 1:
                    #region 普通下载类型

                    downloadAsyncFile();
                    #endregion
                    break;
                case 2:
                    #region 断点续传类型
                    DownLoadFile();
                    #endregion
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 异步下载文件
        /// </summary>
        private void downloadAsyncFile()
        {
            sw.Start();
             //下载文件
            client = new WebClient();
            if (client == null)
            {
                TFDebugLog.Error("DownloadTask create failed!");
                return;
            }
            // The file is named after the last URL segment. For example, ".../pkg/res.zip" is
            // saved to savePath + "res.zip".
            client.DownloadFileAsync(new System.Uri(url), savePath + getDownloadName(url));
            string name = getDownloadName(url);
            data.DownloadFileMessage = name.Replace(".zip", string.Empty);
            client.DownloadProgressChanged += changed;
            client.DownloadFileCompleted += completed;
        }

        private string getDownloadName(string url)
        {
            string[] array = url.Split(new char[] { '\\', '/' });
            if (array.Length == 0)
            {
                return url;
            }
            else
            {
                return array[array.Length - 1];
            }
        }

        void changed(object sender, DownloadProgressChangedEventArgs e)
        {
            data.BytesReceived = e.BytesReceived;
            data.TotalBytesToReceive = e.TotalBytesToReceive;

            // Speed in KB/s is bytes / 1024 / elapsed seconds. For example, 2,048,000 bytes after
            // 10 s gives "200.00".
            data.speedValue = string.Format("{0}", (e.BytesReceived / 1024.0 / sw.Elapsed.TotalSeconds).ToString("0.00"));

            // The stopwatch is cleared only when both the percentage and the byte counts show the
            // transfer is complete.
            if (e.ProgressPercentage == 100 && e.BytesReceived == e.TotalBytesToReceive)
            {
                sw.Reset();
            } 
        } 

        void completed(object sender, AsyncCompletedEventArgs e)
        {
            // A download cancelled by OnPause or OnDestroy returns without notifying, so the task
            // stays unfinished.
            if (e.Cancelled == true)
            {
                return;
            }
            if (e.UserState != null)
            {

            }
            // On error the text is stored on the model and NotifyFinished is not called.
            if (e.Error != null)
            {
                UnityEngine.Debug.LogException(e.Error);
                data.ExceptionMessage = e.Error.ToString();
                return;
            }
            this.NotifyFinished();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Setting the flag stops a threaded download. Any WebClient transfer is cancelled
            // below.
            isStop = true;
            if (client != null)
            {
                client.CancelAsync();
                client.Dispose();
                client = null;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            switch (downType)
            {
                case 1:
                    #region 普通下载类型

                    // Mode 1 cannot resume. The client is discarded, and OnContinute downloads the
                    // whole file again to the same path.
                    if (client != null)
                    {
                        client.CancelAsync();
                        client.Dispose();
                        client = null;
                    }
                    #endregion
                    break;
                case 2:
                    #region 断点续传类型
                    // Mode 2 only raises the stop flag. The partial file stays on disk for a later
                    // ranged request.
                    isStop = true;
                    #endregion
                    break;
                default:
                    break;
            }
        }

        public override void OnContinute()
        {
            base.OnContinute();
            switch (downType)
            {
                case 1:
                    #region 普通下载类型
                    downloadAsyncFile();
                    #endregion
                    break;
                case 2:
                    #region 断点续传类型
                    DownLoadFile();
                    #endregion
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 下载一个文件
        /// </summary>
        public void DownLoadFile()
        {
            // Cleared first so that a resume after OnPause lets the new thread copy data.
            isStop = false;
            sw.Start();
            string name = getDownloadName(url);
            data.DownloadFileMessage = name.Replace(".zip",string.Empty)  ;
            thread = new Thread(() =>
            {
                if (!Directory.Exists(savePath))
                    Directory.CreateDirectory(savePath);
                string strFile = savePath + getDownloadName(url);
                // OpenOrCreate keeps the bytes from an earlier attempt. Their length is the offset
                // where the download resumes.
                FileStream fs = new FileStream(strFile, FileMode.OpenOrCreate, FileAccess.Write);
                try
                {
                long iCurrentSize = fs.Length;
                long iTotalSize = GetLength();
                // For example, with 300,000 bytes on disk out of 1,000,000, the stream seeks to
                // 300,000 and the range request starts at that offset.
                if (iCurrentSize < iTotalSize) //文件未下载完
                {
                    fs.Seek(iCurrentSize, SeekOrigin.Begin);
                    HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                    request.AddRange((int)iCurrentSize);

                    Stream s = request.GetResponse().GetResponseStream();
                    // Copies in 8 KB chunks until Read returns 0 or the stop flag is seen.
                    byte[] bytes = new byte[8192];
                    int length = s.Read(bytes, 0, bytes.Length);
                    while (length > 0)
                    {
                        if (isStop)
                        {
                            break;
                        }
                        fs.Write(bytes, 0, length);
                        iCurrentSize += length;
                        // Progress is the fraction of the total on disk. For example, 500,000 of
                        // 1,000,000 gives 0.5.
                        progress = (float)iCurrentSize / iTotalSize;

                        data.BytesReceived = iCurrentSize;
                        data.TotalBytesToReceive = iTotalSize;

                        data.speedValue = string.Format("{0}",(data.BytesReceived / 1024.0 / sw.Elapsed.TotalSeconds).ToString("0.00"));


                        length = s.Read(bytes, 0, bytes.Length);
                    }
                    s.Close();
                    s.Dispose();
                }
                else
                {
                    // This branch also runs when the file is already at least the reported size,
                    // or when the server gave no length (-1). No GET is sent in that case.
                    progress = 1;
                    data.BytesReceived = iCurrentSize;
                    data.TotalBytesToReceive = iTotalSize;
                    sw.Reset();
                }
                }
                catch (Exception e)
                {
                    // Any failure, including in the HEAD or ranged request, is logged and stored
                    // on the model. Progress keeps its last value.
                    UnityEngine.Debug.LogException(e);
                    data.ExceptionMessage = e.ToString();
                }
                finally
                {
                    fs.Close();
                    fs.Dispose();
                }
                // Finish is reported only when progress is exactly 1. A stopped loop or a failure
                // therefore leaves the task open for OnContinute.
                if (progress == 1)
                { 
                    this.NotifyFinished();
                    isDone = true;
                }
            });
            // A background thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Sends a HEAD request and returns the response's ContentLength, which is -1 when the
        /// server does not send the header.
        /// </summary>
        private long GetLength()
        {
            UnityEngine.Debug.Log(url);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest; ;
            request.Method = "HEAD";
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                return response.ContentLength;
            }
        }

    }
}
