/*
 * Sets up the table scene's dependency-injection context and the behaviour that owns it.
 * TableContext.mapBindings maps interfaces to implementations, view types to mediators, and event
 * keys (enum values or plain strings) to commands, so dispatching a key on the context dispatcher
 * runs the matching command. TableRoot creates the context in Awake without launching it, launches
 * it in Start, and ticks the game timer every frame. On pause and on destroy it clears the message
 * handler, table state and network session; after a pause it reinitialises the handler and
 * dispatches CMD_GO_TO_TABLE to re-enter the table.
 */
using UnityEngine;
using strange.extensions.context.api;

using strange.extensions.injector.api;
using strange.extensions.context.impl;
using strange.extensions.command.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using ObdaVel.Table;
using ObdaVel.Table.Rummy;
using ObdaVel.Main;
using ObdaVel.Payment;
using ObdaVel.Lobby;
using ObdaVel.Feedback;
using ObdaVel.Public;

using Obdavel.Lobby;
namespace Gaple.Table
{
    /// <summary>
    /// Context for the table scene, whose whole configuration is the set of bindings made in
    /// mapBindings.
    /// </summary>
    public class TableContext : MVCSContext
    {
        /// <summary>
        /// Uses the base context's default startup flags, so the context also launches itself
        /// during startup.
        /// </summary>
        public TableContext(MonoBehaviour view) : base(view)
        {
        }

        /// <summary>
        /// TableRoot uses this overload with MANUAL_LAUNCH, so bindings are mapped at construction
        /// but ContextEvent.START fires only when Launch is called.
        /// </summary>
        public TableContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
        {
        }

        /// <summary>
        /// Three binders are used: injectionBinder resolves an interface to a class,
        /// mediationBinder attaches a mediator to each instance of a view type, and commandBinder
        /// runs a new command instance each time its key is dispatched. Bindings take effect when
        /// something is injected or dispatched, after this method has returned.
        /// </summary>
        protected override void mapBindings()
        {
            // ToSingleton makes one shared instance for the whole context, so commands, mediators
            // and TableRoot all see the same table model, service and state.
            injectionBinder.Bind<ITableModel>().To<TableModel>().ToSingleton();
            injectionBinder.Bind<ITableCardModel>().To<TableCardModel>().ToSingleton();
            injectionBinder.Bind<ITableService>().To<TableService>().ToSingleton();
            injectionBinder.Bind<ITableState>().To<TableState>().ToSingleton();
            injectionBinder.Bind<IServiceMsgHandler>().To<ServiceMsgHandler>().ToSingleton();


            injectionBinder.Bind<IUserBaseInfoModel>().To<UserBaseInfoModel>().ToSingleton();
            injectionBinder.Bind<ITableFacade>().To<TableFacade>().ToSingleton();
            // GameLoop is the only IGameTimer in this context; TableRoot.Update passes it each
            // frame's delta time.
            injectionBinder.Bind<IGameTimer>().To<GameLoop>().ToSingleton();
            injectionBinder.Bind<IChatModel>().To<ChatModel>().ToSingleton();
            injectionBinder.Bind<IUserinfoHttpService>().To<UserinfoHttpService>().ToSingleton();

            injectionBinder.Bind<IPlayerInfoMgr>().To<PlayerInfoMgr>().ToSingleton();
            injectionBinder.Bind<IMyPostingTipsContorller>().To<MyPostingTipsContorller>().ToSingleton();
            injectionBinder.Bind<IUsePropTimerContorller>().To<UsePropTimerContorller>().ToSingleton();


            // When a HandCardView registers with the context, a HandCardMediator is created for it
            // and injected; the other mediation bindings work the same way.
            mediationBinder.Bind<HandCardView>().To<HandCardMediator>();
            mediationBinder.Bind<PlayerInfoView>().To<PlayerInfoMediator>();
            mediationBinder.Bind<SeatView>().To<SeatMediator>();
            mediationBinder.Bind<MenuView>().To<MenuMeditor>();
            mediationBinder.Bind<CommonPopView>().To<CommonPopMeditor>();
            mediationBinder.Bind<CommunicationView>().To<CommunicationMediator>();
            mediationBinder.Bind<HelpPopView>().To<HelpPopMeditor>();
            mediationBinder.Bind<TablePlayerInfoDlg>().To<TablePlayerInfoMediator>();
            mediationBinder.Bind<GiveChipView>().To<GiveChipMediator>();

            // A fresh GoBackToLogInSceneCommand is created and executed each time this hall
            // command key is dispatched on the context dispatcher.
            commandBinder.Bind(GG_HallCmd.GG_EnumHallCmd.GG_CMD_PLAYER_LOGIN_ELSEWHERE).To<GoBackToLogInSceneCommand>();
            commandBinder.Bind(PlayerInfoCtrlEvent.CMD_GET_PLAYER_TRANSFORM_INFO).To<Table.HandCardCommand.GetPlayerTransformInfoCommand>();
            commandBinder.Bind(SeatViewEvent.Head_Clicked_Event).To<Table.SeatViewCommand.HeadClickedCommand>();
            commandBinder.Bind(GiveChipEvent.CMD_Play_Add_Chip_Anim).To<Table.SeatViewCommand.PlayAddChipAnimCommand>();
            commandBinder.Bind(GiveChipEvent.CMD_Play_Add_Chip_Effect).To<Table.SeatViewCommand.PlayAddChipEffectCommand>();
            commandBinder.Bind(SeatViewEvent.CMD_CHANGESEAT_ANIM_FINISHED).To<Table.SeatViewCommand.PlaySeatHilightTipsCommond>();
            mediationBinder.Bind<PokerPoolView>().To<PokerPoolMediator>();
            // A string key must match the dispatched string exactly; an event sent with a
            // different spelling runs no command.
            commandBinder.Bind("Save_Card_Event").To<SaveCardCommand>();
            commandBinder.Bind(PokerPoolCtrlEvent.CMD_SAVE_POKER_POINT_DATA).To<SavePokerPointDataCommand>();
            commandBinder.Bind(PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD).To<ApplyDrawCardCommand>();
            // Bound after PokerPoolMediator, which is fine because the model is only resolved
            // later, when something asks for it.
            injectionBinder.Bind<IPokerPoolModel>().To<PokerPoolModel>().ToSingleton();
            mediationBinder.Bind<ButtonControlView>().To<ButtonControlMediator>();
            commandBinder.Bind(ButtonCtrlEvent.CMD_APPLY_DROP).To<ApplyDropCommand>();
            commandBinder.Bind(ButtonCtrlEvent.CMD_APPLY_DECLARE).To<ApplyDeclareCommand>();
            commandBinder.Bind(ButtonCtrlEvent.CMD_SORT_HANDCARDS).To<Table.HandCardCommand.SortHandcardCommand>();
            commandBinder.Bind(ButtonCtrlEvent.CMD_SHOW_DROP_POP).To<ShowDropPopCommand>();
            commandBinder.Bind(ButtonCtrlEvent.CMD_CLICK_DISCARD_BTN).To<ClickDiscardBtnCommand>();
            commandBinder.Bind(ButtonCtrlEvent.CMD_CLICK_DECLARE_BTN).To<ClickDeclareBtnCommand>();
            injectionBinder.Bind<IFinalReportDataModel>().To<FinalReportDataModel>().ToSingleton();
            mediationBinder.Bind<FinalReportView>().To<FinalReportMeditor>();
            mediationBinder.Bind<FinalReportDetailInfoView>().To<FinalReportDetailInfoMediator>();
            commandBinder.Bind(FinalReportCtrlEvent.CMD_CLOSE_PANEL).To<CloseFinalReportPanelCommand>();
            commandBinder.Bind(HandCardCtrlEvent.CMD_ENABLE_COLLATING_BTN_EVENT).To<Table.HandCardCommand.EnableCollatingBtnEventCommand>();
            commandBinder.Bind(HandCardCtrlEvent.CMD_SHOW_POKER_POOL_LIGHT_TIP).To<Table.HandCardCommand.ShowPokerPoolLightTipCommand>();
            commandBinder.Bind(HandCardCtrlEvent.CMD_MOVE_HAND_CARDS).To<Table.HandCardCommand.MoveHandCardCommand>();
            commandBinder.Bind(HandCardCtrlEvent.CMD_REQUEST_UPDATE_HANDCARD_MODEL_COMB).To<Table.HandCardCommand.UpdateHandCardModelCombCommand>();
            commandBinder.Bind(HandCardCtrlEvent.CMD_TRY_DO_SORT_ANIMATION).To<Table.HandCardCommand.TryDoSortAnimationCommand>();
            commandBinder.Bind(HandCardCtrlEvent.CMD_CHANGE_POOL_NUM_LAYER_AFTER_POST_POKER).To<ChangePoolNumLayerAfterPostPoker>();

            // Grouping of hand cards is bound to its own command, separate from sorting and
            // moving.
            commandBinder.Bind(HandCardCtrlEvent.CMD_CARD_USER_GROUP).To<Table.HandCardCommand.UserGroupCommand>();

            // The player-info dialog sends these three requests as events; each is handled by its
            // own command.
            commandBinder.Bind(TablePlayerInfoDlgEvent.CMD_Request_Add_Friend).To<RequestAddFriendCommand>();
            commandBinder.Bind(TablePlayerInfoDlgEvent.CMD_Request_User_Prop).To<RequestUserPropCommand>();
            commandBinder.Bind(TablePlayerInfoDlgEvent.CMD_Show_Playerinfo_Dlg).To<ShowPlayerInfoDlgCommand>();

            // Requests that go to the server are dispatched as ServiceEvent keys and handled by
            // the Apply commands below.
            commandBinder.Bind(ServiceEvent.Send_Apply_Seat_Event).To<ApplySeatCommand>();

            commandBinder.Bind(ServiceEvent.Send_Apply_Standup_Event).To<ApplyStandupCommand>();
            commandBinder.Bind(ServiceEvent.Send_Apply_ChangeRoom_Event).To<ApplyChangeRoomCommand>();
            commandBinder.Bind(ServiceEvent.Send_Apply_Quit_Room_Event).To<ApplyQuitAreaCommand>();
            commandBinder.Bind(ServiceEvent.Send_Test_Broadcast_Event).To<ApplyTestBroadcastCommand>();
            commandBinder.Bind(ServiceEvent.Send_Apply_Close_Trusee_Event).To<ApplyTrusteeOffCommand>();
            // These four keys are plain strings rather than enum values, so they are matched by
            // exact text.
            commandBinder.Bind("Send_Apply_Auto_Standup_Event").To<ApplyAutoStandupCommand>();
            commandBinder.Bind("Send_Apply_Close_Final_Report_Event").To<ApplyCloseFinalReportCommand>();
            commandBinder.Bind("Drag_Realease_Hand_Event").To<Table.CardAnimCommand.DragPostCardCommand>();
            commandBinder.Bind("Other_Player_Post_Event").To<Table.CardAnimCommand.OtherPlayerPostCommand>();
            commandBinder.Bind("Clicked_Post_Card_Event").To<Table.CardAnimCommand.ClickedPostCommand>();
            commandBinder.Bind("Send_My_Post_Message_Event").To<ApplyPostCardCommand>();

            // Table state changes are routed through these four keys to their state commands.
            commandBinder.Bind(TableStateEvent.CMD_COMMON_ACTION_STATE).To<ActionStateCommand>();
            commandBinder.Bind(TableStateEvent.CMD_FORCED_ACTION_STATE).To<ForcedActionStateCommand>();
            commandBinder.Bind(TableStateEvent.CMD_ROUND_STATE_CHANGE).To<RoundStateCommand>();
            commandBinder.Bind(TableStateEvent.CMD_SITTING_STATE_CHANGE).To<SittingStateCommand>();

            // Each menu button click is handled by its own command.
            commandBinder.Bind(MenuEvent.Send_Click_Return_Btn_Event).To<Send_Click_Return_Btn_Command>();
            commandBinder.Bind(MenuEvent.Send_Click_Change_Table_Btn_Event).To<Send_Click_Change_Table_Btn_Command>();
            commandBinder.Bind(MenuEvent.Send_Click_Stand_Up_Btn_Event).To<Send_Click_Stand_Up_Btn_Command>();
            commandBinder.Bind(MenuEvent.Send_Click_Help_Btn_Event).To<Send_Click_Help_Btn_Command>();
            commandBinder.Bind(SeatCtrlEvent.EVENT_SHOW_CHAT).To<SaveChatRecordCommand>();

            commandBinder.Bind(CommunicationEvent.CMD_Chat).To<ApplyChatCommand>();
            commandBinder.Bind(CommunicationEvent.CMD_Emotion).To<ApplyFaceShowCommand>();

            commandBinder.Bind(TableCtrlEvent.CMD_APPLY_TRY_CHANGE_ROOM).To<ApplyTryChangeRoomCommand>();
            commandBinder.Bind(TableCtrlEvent.CMD_GO_BACK_TO_LOBBY).To<GoBackToLobbyCommand>();
            commandBinder.Bind(TableCtrlEvent.CMD_START_TO_ENTER_TABLE_INIT).To<StartEnterTableInitCommand>();
            commandBinder.Bind(TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE).To<EnterTableInitCompleteCommand>();

            // A table network disconnect is bound to a command that leads back to the login scene.
            commandBinder.Bind(MainEvent.CMD_TABLE_NETWORK_DISCONNECT).To<DisconnectAndGotoLoginSceneCommand>();
            // TableRoot dispatches this key after returning from a pause to re-enter the table.
            commandBinder.Bind(MainEvent.CMD_GO_TO_TABLE).To<GoToTableCommand>();
            // Once() removes the binding after its first use, so StartCommand runs only for the
            // first ContextEvent.START, which Launch in TableRoot.Start fires.
            commandBinder.Bind(ContextEvent.START).To<StartCommand>().Once();
            commandBinder.Bind(TableCtrlEvent.CMD_ENTER_GAME).To<EnterGameCommand>();
            commandBinder.Bind(TableCtrlEvent.CMD_SHOW_QUIT_ROOM_POP).To<ShowQuitRoomPop>();

            commandBinder.Bind(MainEvent.CMD_ACTIVITY_GOTO).To<ActivityGotoCommand>();

            /*  ************************************************************宝箱开始   ************************************************************  */
            commandBinder.Bind(ChestEvent.CMD_REQUEST_LOGIN_AWARD_TIME).To<ChestRequestLoginAwardCommand>();
            // The chest features use two commands plus a mediator for the chest button view.
            commandBinder.Bind(ChestEvent.CMD_UPDATE_CHEST_BOX_ANI_STATE).To<ChestUpdateChestBoxAniState>();
            mediationBinder.Bind<ChestBtnView>().To<ChestListMediator>();
            /*  ************************************************************商店开始   ************************************************************  */

            mediationBinder.Bind<StoreView>().To<StoreMediator>();
            mediationBinder.Bind<StoreHistoryView>().To<StoreHistoryMediator>();
            commandBinder.Bind(StoreEvent.CMD_CLICK_MERCHANT_ITEM).To<ClickMerchantItemCommand>();

            /*  ************************************************************商店结束   ************************************************************  */
            /*  *******************************************************活动中心开始   *****************************************************  */
            mediationBinder.Bind<ActivityCenterView>().To<ActivityCenterMediator>();
            // No ToSingleton here, so each injection of IActivityStageItem gets a new
            // ActivityStageItem; the same holds for the other bindings without it below.
            injectionBinder.Bind<IActivityStageItem>().To<ActivityStageItem>();
            injectionBinder.Bind<IActivityNetMsgProxy>().To<ActivityNetMsgProxy>();
            /*  ******************************************************活动中心结束   ******************************************************  */
            /*  ******************************************************签到奖励开始   ******************************************************  */
            mediationBinder.Bind<LoginAwardView>().To<LoginAwardMediator>();
            injectionBinder.Bind<ILoginAwardHttpService>().To<LoginAwardHttpService>().ToSingleton();
            // Fully qualified, so the command's namespace is explicit.
            commandBinder.Bind(LoginAwardEvent.CMD_CLICK_GET_LOGIN_AWARD_BTN).To<ObdaVel.Lobby.LoginAwardCommand.DownLoadGetLoginAwardNetMsgProxyCommand>();
            /*  *******************************************************签到奖励结束   *****************************************************  */
            /*  ******************************************************每日签到开始   *******************************************************  */
            mediationBinder.Bind<SignAwardView>().To<SignAwardMeditor>();
            injectionBinder.Bind<ISignAwardHttpService>().To<SignAwardHttpService>().ToSingleton();
            /*  ******************************************************每日签到结束   *******************************************************  */
            /* ******************************************************新手助理开始   ********************************************************  */
            injectionBinder.Bind<Obdavel.Lobby.IRegistAwardHttpService>().To<Obdavel.Lobby.RegistAwardHttpService>().ToSingleton();
            mediationBinder.Bind<RegistAwardView>().To<RegistAwardMeditor>();
            /* ******************************************************新手助理结束   ********************************************************  */
            /* ******************************************************意见反馈开始   ********************************************************  */
            commandBinder.Bind(LobbyEvent.CMD_CLICK_FEEDBACK_BTN).To<ObdaVel.Lobby.Click_Feedback_Btn_Command>();
            mediationBinder.Bind<FeedbackCenterView>().To<FeedbackCenterMediator>();
            mediationBinder.Bind<FeedbackChatWindowView>().To<FeedbackChatWindowMediator>();
            commandBinder.Bind(FeedbackEvent.CMD_RUQUEST_FEEDBACK_DATA).To<RequestFeedbackListCommand>();
            commandBinder.Bind(FeedbackEvent.CMD_SEND_FEEDBACK_DATA).To<SendFeedBackDataCommand>();
            /* ******************************************************意见反馈结束   ********************************************************  */
            /* ******************************************************好友系统开始  ********************************************************  */
            injectionBinder.Bind<IFriendsListDataModel>().To<FriendsListDataModel>().ToSingleton();
            // Each injection gets its own FriendSystemNetMsgProxy, while the friends list model
            // above is shared.
            injectionBinder.Bind<IFriendSystemNetMsgProxy>().To<FriendSystemNetMsgProxy>();
            commandBinder.Bind(LobbyEvent.CMD_CLICK_FRIEND_BTN).To<Click_Friends_System_Btn_Command>();
            commandBinder.Bind(FriendsSystemEvent.CMD_CHANGE_DELETE_FRIEND_STATE).To<Deleted_Friend_State_Command>();
            commandBinder.Bind(FriendsSystemEvent.CMD_CHANGE_DELETE_FRIEND_MSG_STATE).To<Deleted_Friend_Msg_State_Command>();
            commandBinder.Bind(FriendsSystemEvent.CMD_APPLY_DELETE_FRIEND).To<Update_State_After_Del_Friend_Command>();
            commandBinder.Bind(FriendsSystemEvent.CMD_APPLY_DELETE_FRIEND_MSG).To<Update_State_After_Del_Friend_Msg_Command>();
            mediationBinder.Bind<FriendsSystemView>().To<FriendsSystemMeditor>();
            // Attaches the AddFriendHelperMeditor to each AddFriendHelperView in the scene.
            mediationBinder.Bind<AddFriendHelperView>().To<AddFriendHelperMeditor>();
            /* ******************************************************好友系统结束   ********************************************************  */
            /* *****************************************************消息中心开始   *****************************************************  */
            injectionBinder.Bind<IMessageItem>().To<MessageCenterItem>();
            injectionBinder.Bind<IMsgCenterNetMsgProxy>().To<MsgCenterNetMsgProxy>();
            mediationBinder.Bind<MessageCenterView>().To<MessageCenterMediator>();
            /* ******************************************************消息中心结束   ********************************************************  */
            /* ******************************************************道具密罐开始   ********************************************************  */
            mediationBinder.Bind<MyGoodsView>().To<MyGoodsMediator>();

            mediationBinder.Bind<GiftStoreView>().To<GiftStoreMediator>();

            // Each gift store step is bound to its own command, from opening the store through
            // buying, showing and clearing gifts.
            commandBinder.Bind(GiftStoreEvent.CMD_Set_Entry_Gift_Store).To<SetEntryGiftStoreCommand>();
            commandBinder.Bind(GiftStoreEvent.CMD_Set_Entry_User_Gifts).To<SetEntryUserGiftsCommand>();
            commandBinder.Bind(GiftStoreEvent.CMD_Open_Store_Gift_Prop).To<ClickBuyGiftPopupCommond>();
            commandBinder.Bind(GiftStoreEvent.CMD_Table_Click_Buy_Gift).To<TableClickBuyGiftCommand>();
            commandBinder.Bind(GiftStoreEvent.EVENT_OPEN_GIFT_POPUP_VIEW).To<Click_Gift_Item_Btn_Command>();
            commandBinder.Bind(GiftStoreEvent.EVENT_OPEN_SALE_POPUP_VIEW).To<Click_Sale_Btn_Command>();
            commandBinder.Bind(GiftStoreEvent.CMD_Player_Open_Gift_Store).To<PlayerOpenGiftStoreCommand>();
            commandBinder.Bind(GiftStoreEvent.CMD_Buy_Gift_Finshed_Handle).To<BuyGiftSendServerCommand>();
            commandBinder.Bind(GiftStoreEvent.CMD_Show_Gift_Finish_Handle).To<ShowGiftFinishHandleCommand>();
            commandBinder.Bind(GiftStoreEvent.CMD_Clear_User_Gifts).To<ClearUserGiftsCommand>();
            commandBinder.Bind(GiftStoreEvent.CMD_Set_Send_Friend_Info).To<SetSendFriendInfoCommand>();
            /* ******************************************************道具密罐结束   ********************************************************  */
            /* *******************************************************限时大礼包开始  ********************************************************  */
            mediationBinder.Bind<BankruptDiscountView>().To<BankruptDiscountMediator>();
            commandBinder.Bind(LobbyEvent.CMD_SHOW_BANKRUPT_TIP).To<BankruptPopUpCommand>();
            // Refreshes the bankrupt discount info after a purchase; the key is used as it stands.
            commandBinder.Bind(BankruptDiscountEvent.EVENT_UPDATE_BANKRUPT_DISCOUNT_INFO_AFTER_BUG_SUCCESS).To<UpdateBankruptDiscountInfoAfterBugSuccessCommand>();

            // The network error pop window command is bound in this group as well.
            commandBinder.Bind(MainEvent.CMD_SHOW_NETWOR_ERROR_POP_WINDOW).To<ShowNetWorkErrorPopWindowCommand>();
            /* *******************************************************限时大礼包结束  ********************************************************  */
            /* *******************************************************TablePanelManager开始  ********************************************************  */
            injectionBinder.Bind<ITablePanelManager>().To<TablePanelManager>().ToSingleton();
            commandBinder.Bind(TableCtrlEvent.CMD_START_TABLE_PANEL_MANAGER).To<StartTablePanleManagerCommand>();
            /* *******************************************************TablePanelManager结束  ********************************************************  */
            commandBinder.Bind(FirstPayEvent.CMD_CONFIRM_GET_FIRST_PAY_AWARD).To<ConfirmGetFirstPayAwardCommand>();
            // First-pay handling uses two commands: confirming the award and the step after
            // payment.
            commandBinder.Bind(FirstPayEvent.CMD_AFTER_FIRST_PAY).To<AfterFirstPayCommand>();

            /* *******************************************************大转盘开始  ********************************************************  */
            mediationBinder.Bind<ObdaVel.DiamondWinner.DiamondMainView>().To<ObdaVel.DiamondWinner.DiamondMainMeditor>();
            mediationBinder.Bind<ObdaVel.DiamondWinner.RewardRecordView>().To<ObdaVel.DiamondWinner.RewardRecordMeditor>();
            mediationBinder.Bind<ObdaVel.DiamondWinner.DiamondWinnerHelpView>().To<ObdaVel.DiamondWinner.DiamondWinnerHelpMeditor>();
            mediationBinder.Bind<ObdaVel.DiamondWinner.RewardSuccessView>().To<ObdaVel.DiamondWinner.RewardSuccessMeditor>();

            mediationBinder.Bind<ObdaVel.DiamondWinner.DiamondWinnnerIconView>().To<ObdaVel.DiamondWinner.DiamondWinnerIconMediator>();
            /* *******************************************************大转盘结束  ********************************************************  */
        }
    }

    /// <summary>
    /// Scene behaviour that owns the TableContext; its injected properties are used in Start,
    /// Update, on pause and on destroy.
    /// </summary>
    public class TableRoot : ContextView
    {
        /// <summary>
        /// The network service; its session is closed whenever message state is cleared.
        /// </summary>
        [Inject]
        public ITableService service { get; set; }

        /// <summary>
        /// Handler for incoming service messages; it is cleared on pause and destroy and
        /// initialised again on resume.
        /// </summary>
        [Inject]
        public IServiceMsgHandler m_servEvtListener { get; set; }

        [Inject]
        public ITableState tableState { get; set; }

        [Inject]
        public ITableModel model { get; set; }

        [Inject]
        public IGameTimer gameTimer { get; set; }

        /// <summary>
        /// The named injection supplies the context-wide dispatcher, the same one commandBinder
        /// listens on, so events dispatched here reach the bound commands.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject]
        public ISceneStatus _sceneState { get; set; }

        [Inject]
        public ITablePanelManager tablePanleManager { get; set; }

        /// <summary>
        /// -1 means no pause has been recorded yet, and resume handling is skipped until a pause
        /// sets a time.
        /// </summary>
        private long m_enterBackgroundTime = -1;

        /// <summary>
        /// Caps the frame rate at 60. The context is built here with MANUAL_LAUNCH, so its bindings
        /// are mapped before any Start runs but its START event waits for this Start.
        /// </summary>
        void Awake()
        {
            Application.targetFrameRate = 60;
            context = new TableContext(this, ContextStartupFlags.MANUAL_LAUNCH);
        }

        /// <summary>
        /// Order matters: Launch fires ContextEvent.START (running StartCommand once), the panel
        /// manager is initialised, and only then is the scene-start event sent with this root and
        /// the name "TableRoot".
        /// </summary>
        void Start()
        {
            context.Launch();
            tablePanleManager.Init();
            ((MVCSContext)context).dispatcher.Dispatch(MainEvent.EVENT_ENTER_SCENE_START, new SceneInfo(this, "TableRoot"));
		}

        void Update()
        {
            // The null check skips frames where no timer has been injected; at the 60 fps target
            // each call passes about 0.0167 seconds.
            if (gameTimer != null) { gameTimer.Update(Time.deltaTime); }
        }

        void OnApplicationFocus(bool hasFocus)
        {
        }

        /// <summary>
        /// Unity calls this with true when the app goes to the background and false when it
        /// returns. Going out records the time and tears down messaging; coming back, after a
        /// recorded pause, tears down again, reinitialises the handler and re-enters the table.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                // Stores the current time from FormatTime; this also switches the resume branch
                // on.
                m_enterBackgroundTime = ObdaVel.Utils.FormatTime.CurrentDateTimeToTime_T();
                _clearMsgStatus();
            }
            else if (m_enterBackgroundTime != -1)
            {
                long curTime = ObdaVel.Utils.FormatTime.CurrentDateTimeToTime_T();
                long deltaTimeS = curTime - m_enterBackgroundTime;

                // Clearing again just before Init means the handler, state and session start from
                // cleared values even if anything changed while in the background.
                _clearMsgStatus();

				// Init comes after Clear, so the handler is cleared and then set up again before
				// the table is re-entered.
				m_servEvtListener.Init();

                // Dispatched with no data; mapBindings routes this key to GoToTableCommand.
                dispatcher.Dispatch(MainEvent.CMD_GO_TO_TABLE);
            }
        }

        /// <summary>
        /// Teardown order: clear the message handler, reset and then pause the table state, close
        /// the service session. Null checks let this run before injection has happened. An
        /// exception is logged, and the steps after the one that threw are skipped.
        /// </summary>
        void _clearMsgStatus()
        {
            try
            {
                if (m_servEvtListener != null) { m_servEvtListener.Clear(); }
                if (tableState != null) { tableState.Reset(); tableState.Pause(); }
                if (service != null) { service.CloseSession(); }
            }
            catch (System.Exception e)
            {
                // Logs the exception so the pause or destroy path carries on instead of failing.
                TFDebugLog.Exception(e);
            }
        }

        /// <summary>
        /// Clears messaging first, then the table model and service, then the panel manager, then
        /// the base context view; the scene-exit event is sent last. Unlike _clearMsgStatus, these
        /// calls have no null checks, so they need the injected properties to be set.
        /// </summary>
        protected override void OnDestroy()
        {
            _clearMsgStatus();

            model.ClearTableModel();
            service.Clear();
            // Pairs with the Init call in Start.
            tablePanleManager.OnDestroy();
            // The base ContextView cleanup runs before the scene-exit event is dispatched below.
            base.OnDestroy();

            ((MVCSContext)context).dispatcher.Dispatch(MainEvent.EVENT_OUT_SCENE_DESTROY, new SceneInfo(this, "TableRoot"));
        }
    }
}
