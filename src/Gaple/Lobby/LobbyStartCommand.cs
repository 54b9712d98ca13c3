/*
 * Starts the lobby scene. It binds the context view to the prefab loader, loads the lobby pool
 * prefab and gives the network-error tips helper the context and dispatcher. It then clears any
 * stored table-entry failure and initialises the lobby proxies and managers. The injected
 * properties must be filled before Execute runs.
 */
namespace Gaple.Lobby
{
    public class LobbyStartCommand : strange.extensions.command.impl.EventCommand
    {
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
        public UnityEngine.GameObject contextView { get; set; }

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT)]
        public strange.extensions.context.api.IContext m_context { get; set; }
        
        [Inject]
        public ObdaVel.Lobby.IMsgCenterNetMsgProxy m_msgProxy { get; set; }

        [Inject]
        public ObdaVel.Lobby.IFriendSystemNetMsgProxy m_friendProxy { get; set; }

        [Inject]
        public ObdaVel.Lobby.IRankNetMsgProxy m_rankProxy { get; set; }

        [Inject]
        public ObdaVel.Lobby.IDialogPoolManager m_manager { get; set; }

        [Inject]
        public ObdaVel.Public.ISceneStatus _gSceneStatus { get; set; }

        [Inject]
        public ObdaVel.Lobby.IHallPopViewMgr hallPopViewMgr { get; set; }

        [Inject]
        public IRegistAwardDataModel m_registModel { get; set; }
        
        [Inject]
        public ISignAwardDataModel m_signModel { get; set; }

        [Inject]
        public ObdaVel.Lobby.IOfflineActivityMsgProxy offlineActivityMsgProxy { get; set; }

        /// <summary>
        /// Order matters: the bindings run first, so the error-tips helper has the context and
        /// dispatcher before the disconnect dialog may be shown, and init runs last, after the
        /// failure code is handled.
        /// </summary>
        public override void Execute()
        {
            this._contextBindings();

            string strDebug = Gaple.Table.PublicDebug.FileName() + Gaple.Table.PublicDebug.FuncName() + Gaple.Table.PublicDebug.Line().ToString();

            ObdaVel.UI.LoadingHelper.Instance.HideLoading(true);
            // The stored failure code is reset to SUCCESS once read, so the same failure is not
            // handled again on a later lobby start; a chip shortage is cleared with no dialog, and
            // other codes are left as they are.
            if (_gSceneStatus.LastEnterRoomFailedCode == ObdaVel.Public.EnterTableErrorCode.FAILED_NETWORK_DISCONNECT)
            {
                _gSceneStatus.LastEnterRoomFailedCode = ObdaVel.Public.EnterTableErrorCode.SUCCESS;
                ObdaVel.Utils.NetworkErrorTipsHelper.Instance.ShowNetworkDisconnectDlg();
            }
            else if (_gSceneStatus.LastEnterRoomFailedCode == ObdaVel.Public.EnterTableErrorCode.FAILED_CHIP_NOT_ENOUGH)
            {
                _gSceneStatus.LastEnterRoomFailedCode = ObdaVel.Public.EnterTableErrorCode.SUCCESS;
            }

            this.init();
        }

        private void init()
        {
            // The pop-view manager gets this command's dispatcher, the same one the command's own
            // events go through.
            this.hallPopViewMgr.init(this.dispatcher);
            this.m_msgProxy.Init();
            this.m_friendProxy.Init();
            this.m_rankProxy.Init();
            this.m_manager.InitHall();
     
            offlineActivityMsgProxy.Init();
        }

        private void _contextBindings()
        {
            LoadResourcePrefabHelper.Instance().SetContextView(this.contextView);
            LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Lobby_Pool_Name, PrefabName.Lobby_Pool_Path, ResourceType.Root, true, null, false);
            ObdaVel.Utils.NetworkErrorTipsHelper.Instance.SetContext(this.m_context, this.dispatcher);
        }
    }
}
