/*
 * Runs when the table context starts: it hands the context view, the context and its dispatcher to
 * the resource and network-tips helpers, hides the loading screen, starts table entry by
 * dispatching the enter-table-init event, then initialises the friend and message-center proxies.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using ObdaVel.LoadRes;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Lobby;
namespace Gaple.Table
{
    /// <summary>
    /// 启动牌桌时候发送的命令
    /// </summary>
    public class StartCommand : EventCommand
    {
        public StartCommand() { }

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public ITableModel model { get; set; }
        [Inject]
        public IUserBaseInfoModel m_userBaseModel { get; set; }


        [Inject]
        public ITableService service { get; set; }
        [Inject]
        public IServiceMsgHandler m_servEvtListener { get; set; }
        [Inject]
        public ITableState tableState { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext oContext { set; get; }

        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        [Inject]
        public IFriendSystemNetMsgProxy m_friendProxy { get; set; }

        [Inject]
        public IMsgCenterNetMsgProxy m_msgProxy { get; set; }

        public override void Execute()
        {
			// The helpers receive the view and dispatcher before any event is dispatched, so they
			// are already set when handlers of the dispatch below run.
			_contextBindings();
            ObdaVel.UI.LoadingHelper.Instance.HideLoading(true);
            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_START_TO_ENTER_TABLE_INIT);
            m_friendProxy.Init();
            m_msgProxy.Init();
        }
        private void _contextBindings()
        {
            LoadResourcePrefabHelper.Instance().SetContextView(contextView);
            ObdaVel.Utils.NetworkErrorTipsHelper.Instance.SetContext(oContext, dispatcher);
        }
    }
}
