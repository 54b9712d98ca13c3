/*
 * Loads the GoogleUpdatePanel prefab through LoadResourcePrefabHelper and registers its
 * GoogleUpdateView with the injected strange context. Unlike ShowDownloadViewCommand, it reads no
 * event payload and sets no fields on the view.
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
    /// 显示下载Google地址页面
    /// </summary>
    public class ShowGoogleUpdateViewCommand : EventCommand
    {
        /// <summary>
        /// contextview
        /// </summary>
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { set; get; }

        /// <summary>
        /// Native资源检查数据模型
        /// </summary>
        [Inject]
        public INativeResCheckModel nativeResCheckModel { set; get; }

        /// <summary>
        /// strange context
        /// </summary>
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        public ShowGoogleUpdateViewCommand()
            : base()
        {
        }

        public override void Execute()
        {

            // Uses the same folder, resource type and final flag as the other panel commands. Only
            // the prefab name and component type differ.
            GameObject Panel = LoadResourcePrefabHelper.Instance().LoadPrefab("GoogleUpdatePanel", "Prefab/Main/", ResourceType.Dynamic, true);

            GoogleUpdateView view = Panel.GetComponent<GoogleUpdateView>();
            m_context.AddView(view);

        }
    }
}
