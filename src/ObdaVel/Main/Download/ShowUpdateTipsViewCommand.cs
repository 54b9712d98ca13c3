/*
 * Loads the UpdateTipsPanel prefab through LoadResourcePrefabHelper and registers its
 * UpdateTipsView with the injected strange context. No event data is read.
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
    /// 显示更新提示页面
    /// </summary>
    public class ShowUpdateTipsViewCommand : EventCommand
    {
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

        public ShowUpdateTipsViewCommand()
            : base()
        {
        }

        public override void Execute()
        {

            // Uses the same folder, resource type and flag as the download and update panels.
            GameObject Panel = LoadResourcePrefabHelper.Instance().LoadPrefab("UpdateTipsPanel", "Prefab/Main/", ResourceType.Dynamic, true);

            UpdateTipsView view = Panel.GetComponent<UpdateTipsView>();
            m_context.AddView(view);
        }
    }
}
