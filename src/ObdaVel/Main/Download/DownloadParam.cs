/*
 * Carries the inputs for DownloadCommand: the URLs, optional per-URL save paths, the mode copied
 * onto each DownloadTask, and the two callbacks handed to TaskSchedule.RegistTaskGroup.
 */
using System.Collections.Generic;
using ObdaVel.Pattern.TaskSchedule;

namespace ObdaVel.Main.Download
{
    /// <summary>
    /// 下载参数
    /// </summary>
    public class DownloadParam
    {
        public TaskFinishedDelegate callback;

        public TaskMoveNextDelegate onMoveNextCallback;

        public int downloadType = 1;

        public List<string> listURL = new List<string>();

        public List<string> listSavePath = new List<string>();

        public DownloadParam()
        {
        }
    }
}
