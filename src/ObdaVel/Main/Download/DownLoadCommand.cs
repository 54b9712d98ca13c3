/*
 * Turns the DownloadParam carried by the triggering event into one DownloadTask per URL and
 * registers them as a single task group with the TaskSchedule singleton. Before registering, it
 * sets the shared download model's file count and a display name taken from the first URL.
 * Afterwards it records the returned group ID on the model.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Pattern;
using ObdaVel.Pattern.TaskSchedule;

namespace ObdaVel.Main.Download
{
    /// <summary>
    /// 下载文件命令
    /// </summary>
    public class DownloadCommand : EventCommand
    {
        /// <summary>
        /// Holds the ID that RegistTaskGroup returned for this command's task group.
        /// </summary>
        private int iTaskGroupID;

        public DownloadCommand()
            : base()
        {
        }

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        /// <summary>
        /// 下载数据模型
        /// </summary>
        [Inject]
        public IDownloadModel downloadModel { get; set; }

        public override void Execute()
        {
            // A missing payload, or one of another type, ends the command without touching the
            // model.
            DownloadParam param = evt.data as DownloadParam;
            if (param == null)
            {
                return;
            }

            downloadModel.DownloadFileCount = param.listURL.Count;
            string name = getDownloadName(param.listURL[0]);
            downloadModel.DownloadFileMessage = name.Replace(".zip", string.Empty);
            List<Task> list = new List<Task>();

            //创建下载任务
            for (int i = 0; i < param.listURL.Count; i++)
            {
                DownloadTask task = new DownloadTask();
                task.downType = param.downloadType;
                task.url = param.listURL[i];
                // Save paths are used only when there is exactly one per URL. Otherwise every task
                // keeps its default save path.
                if (param.listSavePath.Count == param.listURL.Count)
                {
                    task.savePath = param.listSavePath[i];
                }
                // Every task gets the same model instance, so all of their progress writes land on
                // one object.
                task.data = downloadModel;
                list.Add(task);
            }

            //注册任务组
            iTaskGroupID = Singleton<TaskSchedule>.Instance.RegistTaskGroup(list, param.callback, param.onMoveNextCallback, true);

            downloadModel.TaskGroupID = iTaskGroupID;
        }

        private string getDownloadName(string url)
        {
            // Splits on both slash kinds and keeps the last segment. A URL that ends in a slash
            // therefore yields an empty name.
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
    }
}
