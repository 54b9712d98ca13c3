/*
 * Wires up the lobby scene's StrangeIoC context. It maps interfaces to models and services, event
 * keys to commands, and views to mediators, all in one mapBindings pass. The base MVCSContext runs
 * mapBindings during startup and then dispatches ContextEvent.START, which runs LobbyStartCommand.
 * A command runs only when its key is dispatched on this context's dispatcher. A mediator is
 * attached only when its view registers with the context. Nothing bound here does any work until
 * one of those things happens.
 */
namespace ObdaVel.Login
{
    using ObdaVel.Lobby;
    using ObdaVel.Lobby.Room;
    using ObdaVel.Main;
    using ObdaVel.Feedback;
    using ObdaVel.Payment;
    using UnityEngine;
    using strange.extensions.context.api;
    using GG_HallCmd;

    /// <summary>
    /// Binds the lobby's models, services, commands and mediators. Bindings without ToSingleton
    /// create a new instance for each injection.
    /// </summary>
    public class LobbyContext : strange.extensions.context.impl.MVCSContext
    {
        /// <summary>
        /// Leaves the startup flags at the base class default, so mapping and launch follow the
        /// library's standard sequence.
        /// </summary>
        public LobbyContext(MonoBehaviour view) : base(view)
        {
        }

        /// <summary>
        /// Passes the caller's ContextStartupFlags to the base context, which uses them to decide
        /// whether mapping and launch happen now or wait for a manual call. With a manual launch,
        /// START is dispatched later, and so LobbyStartCommand runs later too.
        /// </summary>
        public LobbyContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
        {
        }

        /// <summary>
        /// Runs before START is dispatched, so every binding made here already exists when
        /// LobbyStartCommand executes.
        /// </summary>
        protected override void mapBindings()
        {
            //Model绑定
            this.injectionBinder.Bind<IActivityStageItem>().To<ActivityStageItem>();
            this.injectionBinder.Bind<IMessageItem>().To<MessageCenterItem>();
            // Not a singleton, so each injection point gets its own message-center proxy.
            this.injectionBinder.Bind<IMsgCenterNetMsgProxy>().To<MsgCenterNetMsgProxy>();
            // Singleton, so the friends list is shared by every view and command in this context.
            this.injectionBinder.Bind<Obdavel.Lobby.IFriendsListDataModel>().To<Obdavel.Lobby.FriendsListDataModel>().ToSingleton();
            // The friend-system net proxy is built for each injection, while the friends list
            // model above it is shared. Friend state that must outlive a single consumer therefore
            // has to live in the model, not the proxy.
            this.injectionBinder.Bind<IFriendSystemNetMsgProxy>().To<FriendSystemNetMsgProxy>();
            // A new command instance is created for each dispatch of the friends button event and
            // of each of the four delete-state events below.
            this.commandBinder.Bind(LobbyEvent.CMD_CLICK_FRIEND_BTN).To<Click_Friends_System_Btn_Command>();
            this.commandBinder.Bind(FriendsSystemEvent.CMD_CHANGE_DELETE_FRIEND_STATE).To<Deleted_Friend_State_Command>();
            this.commandBinder.Bind(FriendsSystemEvent.CMD_CHANGE_DELETE_FRIEND_MSG_STATE).To<Deleted_Friend_Msg_State_Command>();
            this.commandBinder.Bind(FriendsSystemEvent.CMD_APPLY_DELETE_FRIEND).To<Update_State_After_Del_Friend_Command>();
            this.commandBinder.Bind(FriendsSystemEvent.CMD_APPLY_DELETE_FRIEND_MSG).To<Update_State_After_Del_Friend_Msg_Command>();
            // A mediator instance is created for each view of these types that registers with this
            // context.
            this.mediationBinder.Bind<FriendsSystemView>().To<FriendsSystemMeditor>();
            this.mediationBinder.Bind<FriendsInfoPopView>().To<FriendsInfoPopMediator>();

            // Because it is bound with ToSingleton, every room command and mediator that injects
            // IRoomModel reads and writes the same object for the life of this context.
            this.injectionBinder.Bind<IRoomModel>().To<RoomModel>().ToSingleton();
            // ActivityCenterHttpService has no binding here. It is a Singleton<T> with its own
            // EventDispatcher, so its results arrive on that dispatcher and not on this context's.
            this.injectionBinder.Bind<ILobbyHttpService>().To<LobbyHttpService>().ToSingleton();
            this.commandBinder.Bind(LobbyEvent.CMD_CLICK_FEEDBACK_BTN).To<Click_Feedback_Btn_Command>();
            this.mediationBinder.Bind<FeedbackCenterView>().To<FeedbackCenterMediator>();
            this.mediationBinder.Bind<FeedbackChatWindowView>().To<FeedbackChatWindowMediator>();
            this.commandBinder.Bind(FeedbackEvent.CMD_RUQUEST_FEEDBACK_DATA).To<RequestFeedbackListCommand>();
            this.commandBinder.Bind(FeedbackEvent.CMD_SEND_FEEDBACK_DATA).To<SendFeedBackDataCommand>();
            this.injectionBinder.Bind<ISignAwardHttpService>().To<SignAwardHttpService>().ToSingleton();
            this.injectionBinder.Bind<ILoginAwardHttpService>().To<LoginAwardHttpService>().ToSingleton();
            // Obdavel, with a lower-case v, is a different namespace from ObdaVel because C# names
            // are case-sensitive. The same applies to the friends list model and the sign-in
            // command bound in this method.
            this.injectionBinder.Bind<Obdavel.Lobby.IRegistAwardHttpService>().To<Obdavel.Lobby.RegistAwardHttpService>().ToSingleton();
            this.injectionBinder.Bind<Obdavel.Lobby.IRegistPacksHttpService>().To<Obdavel.Lobby.RegistPacksHttpService>().ToSingleton();
            // The key here is a hall server command enum value, not a LobbyEvent. Dispatching that
            // value on this context runs GoBackToLogInSceneCommand.
            this.commandBinder.Bind(GG_EnumHallCmd.GG_CMD_PLAYER_LOGIN_ELSEWHERE).To<GoBackToLogInSceneCommand>();

            this.commandBinder.Bind(LobbyEvent.CMD_CLICK_PLAYNOW_BTN).To<Click_Play_Now_Btn_Command>();
            // Play-now uses two keys: the click command above and CMD_APPLY_PLAY_NOW here.
            // Dispatching CMD_APPLY_PLAY_NOW on its own therefore runs only the apply step.
            this.commandBinder.Bind(GameCMD.CMD_APPLY_PLAY_NOW).To<ObdaVel.Lobby.Room.ApplyAutoMatchRoomCommand>();
            this.commandBinder.Bind(GameCMD.CMD_APPLY_ROOMLIST).To<ApplyRoomListCommand>();
            this.commandBinder.Bind(GameCMD.CMD_APPLY_BLIND_MATCH_ROOM).To<ApplyBlindMatchRoomCommand>();
            this.commandBinder.Bind(LobbyEvent.CMD_CLICK_LOBBBY__BTN).To<Click_Lobby_Btn_Command>();
            this.commandBinder.Bind(LobbyEvent.CMD_CLICK_PERSONALCENTER_BTN).To<Click_PersonalCenter_Btn_Command>();
            this.commandBinder.Bind(LobbyEvent.CMD_CLICK_GET_AWARD_BTN).To<Click_Get_Award_Btn_Command>();
            // The red-point update is a command keyed by a LobbyEvent, separate from the activity
            // service's red-point request, which reports through its own dispatcher.
            this.commandBinder.Bind(LobbyEvent.CMD_UPDATE_RED_POINT).To<UpdateLobbyRedPointCommand>();
            this.commandBinder.Bind(LobbyEvent.CMD_REQUEST_LOGIN_AWARDIN_INFO).To<DownLoadLoginAwardNetMsgProxyCommand>();
            this.commandBinder.Bind(LobbyEvent.CMD_LOBBY_GOTO_TABLE).To<LobbyGoToTableCommand>();

            this.commandBinder.Bind(LoginAwardEvent.CMD_FINISH_GET_LOGIN_AWARD).To<Finish_Get_Login_Award_Command>();
            this.commandBinder.Bind(LobbyEvent.CMD_SHOW_BANKRUPT_TIP).To<ObdaVel.Main.BankruptPopUpCommand>();
            // The settings commands are nested in the SettingCenterCommand type, so their full
            // names are needed here.
            this.commandBinder.Bind(SettingCenterEvent.CMD_SET_SOUNDS_EFFECT_ON_OFF).To<ObdaVel.Lobby.SettingCenterCommand.Set_Sounds_Effect_OffOrOn_Command>();
            this.commandBinder.Bind(SettingCenterEvent.CMD_SET_BG_MUSCI_ON_OFF).To<ObdaVel.Lobby.SettingCenterCommand.Set_Bg_Music_OffOrOn_Command>();
            this.commandBinder.Bind(SettingCenterEvent.CMD_CLICK_SWITCH_ACCOUNT).To<ObdaVel.Lobby.SettingCenterCommand.Click_Switch_Account_Command>();
            this.commandBinder.Bind(SettingCenterEvent.CMD_CLICK_HELP_POP_BTN).To<ObdaVel.Lobby.SettingCenterCommand.Click_HelpPop_Command>();
            this.commandBinder.Bind(LobbyEvent.CMD_CLICK_CDKEY_BTN).To<Open_CDKey_Command>();
            // With ToSingleton, Open_CDKey_Command and CDKeyMediator share one CDKeyModel if both
            // inject ICDKeyModel.
            this.injectionBinder.Bind<ICDKeyModel>().To<CDKeyModel>().ToSingleton();
            this.mediationBinder.Bind<CDKeyView>().To<CDKeyMediator>();
            // Rank data lives in a shared model. The rank proxy bound just after it is per
            // injection, so rank data kept between views has to go through the model.
            this.injectionBinder.Bind<IRankModel>().To<RankModel>().ToSingleton();
            // The rank proxy is not a singleton, unlike IRankModel, so each consumer gets its own
            // instance.
            this.injectionBinder.Bind<IRankNetMsgProxy>().To<RankNetMsgProxy>();
            this.commandBinder.Bind(LobbyEvent.CMD_CLICK_RANK_BTN).To<Click_Rank_Btn_Command>();
            this.mediationBinder.Bind<RankView>().To<RankMeditor>();
            this.mediationBinder.Bind<RankPlayerInfoView>().To<RankPlayerInfoMediator>();
            this.commandBinder.Bind(RoomListEvent.CMD_CLICK_ROOMLIST_BACK_BTN).To<Click_RoomList_Back_Btn_Command>();
            this.commandBinder.Bind(SignAwardEvent.CMD_CLICK_SIGN_IN_BTN).To<Obdavel.Lobby.SignAwardCommand.Click_Sign_In_Btn_Command>();
            // The login-award click command lives in the LoginAwardCommand namespace, while the
            // registration award and packs commands below are resolved through the file's using
            // directives.
            this.commandBinder.Bind(LoginAwardEvent.CMD_CLICK_GET_LOGIN_AWARD_BTN).To<ObdaVel.Lobby.LoginAwardCommand.DownLoadGetLoginAwardNetMsgProxyCommand>();
            this.commandBinder.Bind(RegistAwardEvent.CMD_CLICK_GET_REGIST_AWARD_BTN).To<DownLoadGetRegistAwardNetMsgProxyCommand>();
            this.commandBinder.Bind(RegistPacksEvent.CMD_CLICK_GET_REGIST_PACKS_BTN).To<DownLoadGetRegistPacksNetMsgProxyCommand>();

            this.commandBinder.Bind(HallPopViewMgrEvent.EVENT_HALL_POPVIEW_ALL_FINISHED).To<HallPopViewAllFinishedCommand>();
            this.mediationBinder.Bind<UserInfoView>().To<UserInfoMediator>();
            this.mediationBinder.Bind<LobbyView>().To<LobbyMediator>();
            this.mediationBinder.Bind<RoomListView>().To<RoomListMediator>();
            //event
            this.mediationBinder.Bind<ObdaVel.Lobby.ActivityCenterView>().To<ActivityCenterMediator>();
            //消息
            this.mediationBinder.Bind<ObdaVel.Lobby.MessageCenterView>().To<MessageCenterMediator>();
            //设置
            this.mediationBinder.Bind<SettingCenterView>().To<SettingCenterMeditor>();
            this.mediationBinder.Bind<SignAwardView>().To<SignAwardMeditor>();
            
            this.mediationBinder.Bind<LoginAwardView>().To<LoginAwardMediator>();
            this.mediationBinder.Bind<HelpPopView>().To<HelpPopMeditor>();
            this.mediationBinder.Bind<VersionUpdateView>().To<VersionUpdateMeditor>();
            this.mediationBinder.Bind<CommonPopView>().To<CommonPopMeditor>();
            this.mediationBinder.Bind<RegistAwardView>().To<RegistAwardMeditor>();
            this.mediationBinder.Bind<RegistPacksView>().To<RegistPacksMeditor>();

            //store
            this.mediationBinder.Bind<StoreView>().To<StoreMediator>();
            this.mediationBinder.Bind<StoreHistoryView>().To<StoreHistoryMediator>();
            // Store and store-history mediators are bound per view. A merchant item click becomes
            // a command dispatch rather than a direct call.
            this.commandBinder.Bind(StoreEvent.CMD_CLICK_MERCHANT_ITEM).To<ClickMerchantItemCommand>();

            this.mediationBinder.Bind<GiftStoreView>().To<GiftStoreMediator>();
            this.mediationBinder.Bind<MyGoodsView>().To<MyGoodsMediator>();
            // The gift-store entry, purchase, popup, clear and send-friend keys each map to their
            // own command. Dispatching a key with no binding here runs no command in this context.
            this.commandBinder.Bind(GiftStoreEvent.CMD_Set_Entry_Gift_Store).To<SetEntryGiftStoreCommand>();
            this.commandBinder.Bind(GiftStoreEvent.CMD_Set_Entry_User_Gifts).To<SetEntryUserGiftsCommand>();
            this.commandBinder.Bind(GiftStoreEvent.CMD_Open_Store_Gift_Prop).To<ClickBuyGiftPopupCommond>();
            this.commandBinder.Bind(GiftStoreEvent.CMD_Lobby_Click_Buy_Gift).To<LobbyClickBuyGiftCommand>();

            this.commandBinder.Bind(GiftStoreEvent.EVENT_OPEN_GIFT_POPUP_VIEW).To<Click_Gift_Item_Btn_Command>();
            this.commandBinder.Bind(GiftStoreEvent.EVENT_OPEN_SALE_POPUP_VIEW).To<Click_Sale_Btn_Command>();

            this.commandBinder.Bind(GiftStoreEvent.CMD_Clear_User_Gifts).To<ClearUserGiftsCommand>();

            this.commandBinder.Bind(GiftStoreEvent.CMD_Set_Send_Friend_Info).To<SetSendFriendInfoCommand>();

            
            // Both offline activity models are context-wide singletons. Data loaded into them
            // stays visible to the offline activity mediators for as long as this context lives.
            this.injectionBinder.Bind<IOfflineActivityModel>().To<OfflineActivityModel>().ToSingleton();
            this.injectionBinder.Bind<IOfflineActivityInfoModel>().To<OfflineActivityInfoModel>().ToSingleton();
            // Singleton, so LobbyStartCommand initialises the same proxy that the offline-activity
            // mediators inject.
            this.injectionBinder.Bind<IOfflineActivityMsgProxy>().To<OfflineActivityMsgProxy>().ToSingleton();


            // These mediators are created only when their views register, which happens after
            // START has already run LobbyStartCommand.
            this.mediationBinder.Bind<OfflineActivityView>().To<OfflineActivityMediator>();
            this.mediationBinder.Bind<OfflineActivityInfoView>().To<OfflineActivityInfoMediator>();
            // Once() removes the binding after the first START, so the start command never runs
            // twice in this context.
            this.commandBinder.Bind(strange.extensions.context.api.ContextEvent.START).
                To<Gaple.Lobby.LobbyStartCommand>().Once();
            this.mediationBinder.Bind<ObdaVel.Main.BankruptDiscountView>().To<ObdaVel.Main.BankruptDiscountMediator>(); //破产页面
            this.commandBinder.Bind(ObdaVel.Main.BankruptDiscountEvent.EVENT_UPDATE_BANKRUPT_DISCOUNT_INFO_AFTER_BUG_SUCCESS).To<ObdaVel.Main.UpdateBankruptDiscountInfoAfterBugSuccessCommand>(); //破产购买成功后操作指令
            // PayGiftActivityEvent.OPEN_VIEW opens its view through a command, while
            // PayGiftMediator is attached separately when PayGiftView registers.
            this.commandBinder.Bind(PayGiftActivityEvent.OPEN_VIEW).To<ObdaVel.Lobby.PayGiftCommand>(); //顺序活动
            this.mediationBinder.Bind<PayGiftView>().To<PayGiftMediator>();
            // Each DiamondWinner view has its own mediator. These types are written with full
            // names because no using directive for ObdaVel.DiamondWinner appears in this file.
            this.mediationBinder.Bind<ObdaVel.DiamondWinner.DiamondMainView>().To<ObdaVel.DiamondWinner.DiamondMainMeditor>();
            this.mediationBinder.Bind<ObdaVel.DiamondWinner.RewardRecordView>().To<ObdaVel.DiamondWinner.RewardRecordMeditor>();
            this.mediationBinder.Bind<ObdaVel.DiamondWinner.DiamondWinnerHelpView>().To<ObdaVel.DiamondWinner.DiamondWinnerHelpMeditor>();
            this.mediationBinder.Bind<ObdaVel.DiamondWinner.RewardSuccessView>().To<ObdaVel.DiamondWinner.RewardSuccessMeditor>();
            this.mediationBinder.Bind<ObdaVel.DiamondWinner.DiamondWinnnerIconView>().To<ObdaVel.DiamondWinner.DiamondWinnerIconMediator>();
            // The first-pay flow is split into four event keys: a button-type choice, a
            // reward-data request, award confirmation and an after-pay step. Each key runs a new
            // command instance on every dispatch.
            this.mediationBinder.Bind<FirstPayView>().To<FirstPayMediator>();
            this.mediationBinder.Bind<StoreFirstPayView>().To <StoreFirstPayMediator>();
            this.commandBinder.Bind(FirstPayEvent.CMD_CHOOSE_DO_BY_BTN_TYPE).To<ChooseCallbackByBtnType>();
            this.commandBinder.Bind(FirstPayEvent.CMD_REQUEST_FIRSTPAY_REWARD_DATA).To< GetFirstPayRewardDataCommand>();
            this.commandBinder.Bind(FirstPayEvent.CMD_CONFIRM_GET_FIRST_PAY_AWARD).To<ConfirmGetFirstPayAwardCommand>();
            this.commandBinder.Bind(FirstPayEvent.CMD_AFTER_FIRST_PAY).To<AfterFirstPayCommand>();
            // The key comes from MainEvent, but this binding applies only while this lobby context
            // is alive and the event is dispatched on its dispatcher.
            this.commandBinder.Bind(MainEvent.CMD_ACTIVITY_GOTO).To<ActivityGotoCommand>();
        }
    }
}
