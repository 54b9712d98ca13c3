/*
 * Opens the download panel. It reads a DownloadViewParam from the event, loads the DownViewPanel
 * prefab through LoadResourcePrefabHelper, and registers the panel's DownloadView with the
 * injected strange context. It then copies the GUID and type from the parameter onto that view.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using ObdaVel.Main.Download;

namespace ObdaVel.Main.Download
{
    /// <summary>
    /// 显示下载页面
    /// </summary>
    public class ShowDownloadViewCommand : EventCommand
    {
        /// <summary>
        /// 下载页面参数
        /// </summary>
        public class DownloadViewParam
        {
            public string strGuid = string.Empty;
            /// <summary>
            /// Copied to DownloadView.viewType, and defaults to 1 when the sender leaves it unset.
            /// </summary>
            public int type = 1;
        }

        /// <summary>
        /// contextview
        /// </summary>
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { set; get; }


        /// <summary>
        /// strange context
        /// </summary>
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        public ShowDownloadViewCommand()
            : base()
        {
        }

        public override void Execute()
        {
            DownloadViewParam param = evt.data as DownloadViewParam;
            // Without a DownloadViewParam payload, no panel is loaded.
            if (param == null)
            {
                return;
            }

            GameObject Panel = LoadResourcePrefabHelper.Instance().LoadPrefab("DownViewPanel", "Prefab/Main/", ResourceType.Dynamic, true);

            // Unity's GetComponent returns null when the prefab has no DownloadView.
            DownloadView view = Panel.GetComponent<DownloadView>();
            m_context.AddView(view);
            view.strGuid = param.strGuid;
            view.viewType = param.type;
        }
    }
}
