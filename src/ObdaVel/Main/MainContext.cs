/*
 * Builds the main StrangeIoC context that the root scene view launches: mapBindings fills four
 * binders by forwarding chosen events across contexts, mapping interfaces to services, models and
 * helpers, attaching mediators to views, and tying events to commands. Most injection bindings are
 * cross-context singletons, so scene contexts created later share their state with this one. A few
 * helpers and two store views are instead built fresh for each injection. A dispatch from another
 * context reaches a command here only when its event is both in the bridge list and in the command
 * bindings.
 */
using ObdaVel.UI;
using ObdaVel.Table;
using ObdaVel.HttpService;
using ObdaVel.OnlineState;
using ObdaVel.social;
using ObdaVel.DCenter;
using ObdaVel.LoadRes;
using ObdaVel.Login;
using ObdaVel.Lobby;
using ObdaVel.Audio;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Http;
using ObdaVel.Personal;
using ObdaVel.Feedback;
using Gaple.Lobby;
using ObdaVel.Public;
using ObdaVel.Main.Download;
using ObdaVel.Payment;

namespace ObdaVel.Main
{
    /// <summary>
    /// Composition root for the main scene: every shared event, service, model and command used
    /// from login through the lobby and table is registered here, so other contexts can rely on
    /// these bindings existing.
    /// </summary>
    public class MainContext : MVCSContext
    {
        /// <summary>
        /// Without flags the base class uses StrangeIoC's automatic startup, so the bindings are
        /// mapped and the context is launched, firing START, as part of construction.
        /// </summary>
        public MainContext(MonoBehaviour view) : base(view) { }

        /// <summary>
        /// MainRoot passes MANUAL_LAUNCH here; with that flag the constructor still maps the
        /// bindings, but START, and with it StartMainCommand, waits until the caller invokes
        /// Launch.
        /// </summary>
        public MainContext(MonoBehaviour view, ContextStartupFlags flags)
			: base(view, flags) { }

        /// <summary>
        /// StrangeIoC calls this once while the context launches, before ContextEvent.START fires,
        /// so every binding below is in place before StartMainCommand runs.
        /// </summary>
        protected override void mapBindings ()
        {
            // crossContextBridge entries let an event fired in any context reach listeners in
            // every context; an event left off this list stays inside the context that dispatched
            // it.
            crossContextBridge.Bind (MainEvent.EVENT_REQUEST_PERMISSIONS_RESULT);
            // Bridging adds no handler of its own: the permission events here have no command
            // binding in this method, so only listeners registered on some context's dispatcher
            // react to them.
            crossContextBridge.Bind (MainEvent.EVENT_CHECK_PERMISSIONS_RESULT);
            crossContextBridge.Bind(ObdaVel.Payment.StoreEvent.CMD_Open_Store_View_Event);
            crossContextBridge.Bind (MainEvent.EVENT_UPDATE_UPGRADE_INFO);
            crossContextBridge.Bind(FeedbackEvent.CMD_CLICK_FEEDBACK_WINDOWN_BTN);
            crossContextBridge.Bind(ObdaVel.Payment.StoreEvent.EVENT_CLICK_MERCHANT_ITEM);
            // Bridged here and bound to CheckUpgradeStateCommand further down, so an upgrade check
            // requested from any context runs that command; EVENT_UPDATE_UPGRADE_INFO above has no
            // command binding here.
            crossContextBridge.Bind (MainEvent.CMD_CHECK_UPGRADE);

            // These CompatibleEvent entries are bridged only, with no command binding in this
            // method; the CompatibleView mediation binding below is the related view-side binding
            // in this context.
            crossContextBridge.Bind(CompatibleEvent.CMD_AUTO_WORK);
            crossContextBridge.Bind(CompatibleEvent.EVENT_LOBBY_SCENE);
            crossContextBridge.Bind(CompatibleEvent.EVENT_GAPLE_SCENE);
            // MainRoot dispatches this pair with a SceneInfo payload holding its root view and the
            // name MainRoot, from Start and OnDestroy; bridging lets listeners in other contexts
            // receive both.
            crossContextBridge.Bind (MainEvent.EVENT_ENTER_SCENE_START);
            crossContextBridge.Bind (MainEvent.EVENT_OUT_SCENE_DESTROY);
            crossContextBridge.Bind(DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE);
            // ToSingleton().CrossContext() makes one shared instance that child contexts inject as
            // well; dropping CrossContext gives each scene context its own instance, or none, and
            // splits their state.
            injectionBinder.Bind<IHttpNetworkService>().To<HttpNetworkService>().ToSingleton().CrossContext();
            // Mediation bindings live in this context's own binder and are not bridged, so a
            // CompatibleView placed under another context's root gets a mediator only if that
            // context binds one itself.
            mediationBinder.Bind<CompatibleView>().To<CompatibleMediator>();
            mediationBinder.Bind<BundlesLoadConfigView>().To<BundlesLoadConfigMediator>();
            // MainRoot.GetXLuaService resolves this binding through the context and casts the
            // result to XLuaService, which succeeds because XLuaService is the type bound here.
            injectionBinder.Bind<IXLuaService>().To<XLuaService>().ToSingleton().CrossContext();
            // No ToSingleton here, so each injection point receives a fresh ContentFillerOne.
            injectionBinder.Bind<IContentFiller>().To<ContentFillerOne>();
            // The environment model must be a cross-context singleton because bundle-load and
            // patch flags written in one scene are read in later ones.
            injectionBinder.Bind<IMainEnviromentModel>().To<MainEnviormentModel>().ToSingleton().CrossContext();
            crossContextBridge.Bind (MainEvent.ENENT_COMPLETE_LOAD_BUNDLE);
            crossContextBridge.Bind (MainEvent.EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE);
            // Bridged and also bound to UpdateBuglyCfgCommand in the command section, so a config
            // update dispatched from any context reaches that command here.
            crossContextBridge.Bind (MainEvent.EVENT_UPDATE_BUGLY_CFG);
            // EVENT_SWITCH_SCENE_COMPLETE, which re-enables input, is not in this bridge list. A
            // dispatch of this event from any context turns input off, but a dispatch of that
            // event in another context does not reach EnableInputStateCommand here.
            crossContextBridge.Bind (MainEvent.DISENABLE_INPUT_STATE);
            // LOAD_SCENE is bridged but has no command binding in this method; the command that
            // loads a scene is LoadSceneCommand, bound to CMD_EXECUTE_SWITCH_SCENE below.
            crossContextBridge.Bind (MainEvent.LOAD_SCENE);
            crossContextBridge.Bind (MainEvent.NATIVE_PATCH_COMPLETE);
            crossContextBridge.Bind (MainEvent.NATIVE_RES_CHECK_COMPLETE);
            crossContextBridge.Bind (MainEvent.CMD_QUIT_GAME);
            crossContextBridge.Bind (MainEvent.CMD_SHOW_NETWOR_ERROR_POP_WINDOW);
            crossContextBridge.Bind (MainEvent.EVENT_GLOABLE_COUNTDOWN);
            // MainRoot.OnApplicationPause dispatches these two only after its context has finished
            // starting, the foreground one carrying the elapsed background time as a long;
            // bridging lets scene contexts receive them.
            crossContextBridge.Bind (MainEvent.EVENT_APPLICATION_DID_ENTER_BACKGROUND);
            crossContextBridge.Bind (MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND);
            // Common, lobby and table resources report completion by separate events, and each is
            // bridged with no command bound to it in this method.
            crossContextBridge.Bind (MainEvent.CMD_COMMON_RES_ASYNC_LOAD_COMPLETE);
            crossContextBridge.Bind (MainEvent.CMD_LOBBY_RES_ASYNC_LOAD_COMPLETE);
            crossContextBridge.Bind (MainEvent.CMD_TABLE_RES_ASYNC_LOAD_COMPLETE);
            crossContextBridge.Bind (MainEvent.CMD_UNLOAD_ALL_LOADED_RES);
            // One LoadResourceMgr instance serves every context that injects ILoadResourceMgr, so
            // what it holds is shared across scene contexts rather than rebuilt per scene.
            injectionBinder.Bind<ILoadResourceMgr> ().To<LoadResourceMgr> ().ToSingleton().CrossContext();
            // Each of these five DCenter command events is bridged here and bound to its own
            // command further down. Opening, closing, token login and both room matches therefore
            // run in this context whichever context requests them.
            crossContextBridge.Bind (MainEvent.CMD_OPEN_DCENTER_SESSION);
            crossContextBridge.Bind (MainEvent.CMD_CLOSE_DCENTER_SESSION);
            crossContextBridge.Bind (MainEvent.CMD_DCENTER_TOKEN_LOGIN);
            crossContextBridge.Bind (MainEvent.CMD_DC_AUTO_MATCH_ROOM);
            crossContextBridge.Bind (MainEvent.CMD_DC_BLIND_MATCH_ROOM);
            // The DCenter connection status events are bridged with no command here. The table
            // connection below has timeout, connect-failed and closed events, but, unlike DCenter,
            // no separate error event.
            crossContextBridge.Bind (MainEvent.EVENT_DCENTER_OPEN);
            crossContextBridge.Bind (MainEvent.EVENT_DCENTER_NETWORK_ERR);
            crossContextBridge.Bind (MainEvent.EVENT_DCENTER_NETWORK_TIMEOUT);
            crossContextBridge.Bind (MainEvent.EVENT_DCENTER_NETWORK_CONNECT_FAILED);
            crossContextBridge.Bind (MainEvent.EVENT_DCENTER_NETWORK_CLOSED);
            crossContextBridge.Bind (MainEvent.EVENT_TABLE_NETWORK_TIMEOUT);
            crossContextBridge.Bind (MainEvent.EVENT_TABLE_NETWORK_CONNECT_FAILED);
            crossContextBridge.Bind (MainEvent.EVENT_TABLE_NETWORK_CLOSED);
            crossContextBridge.Bind (MainEvent.EVENT_LOGIN_SCENE_ENTER);
            crossContextBridge.Bind (LoginEvent.EVENT_USER_BASE_LOGIN_SUCCESS);
            crossContextBridge.Bind (LoginEvent.EVENT_LOGIN_SUCCESS);
            crossContextBridge.Bind (LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE);
            crossContextBridge.Bind (LobbyEvent.EVENT_ENTER_LOBBY);
            crossContextBridge.Bind (TableCtrlEvent.EVENT_RETRY_MATCH_ROOM);
            crossContextBridge.Bind (TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
            injectionBinder.Bind<ILogoutHelper>().To<LogoutHelper>().ToSingleton().CrossContext();
            // Of this pair only CMD_USER_BANKRUPT has a command here,
            // WriteBankruptDataToModelCommand; CMD_USER_LVL_UPGRADE is bridged for listeners
            // alone.
            crossContextBridge.Bind (MainEvent.CMD_USER_LVL_UPGRADE);
            crossContextBridge.Bind (MainEvent.CMD_USER_BANKRUPT);
            crossContextBridge.Bind (LobbyEvent.CMD_SHOW_BANKRUPT_TIP);
            crossContextBridge.Bind (DataHttpEvent.EVENT_ENTER_TABLE_RECORD);
            // The three request events in this group are bound to commands just below; the two
            // UPDATED events are bridged for listeners only.
            crossContextBridge.Bind (PersonalCenterEvent.CMD_SET_USERNAME_SEX_AVATAR);
            crossContextBridge.Bind(PersonalCenterEvent.CMD_REQUEST_USER_INFO);
            crossContextBridge.Bind(PersonalCenterEvent.CMD_REQUEST_USER_COIN_RECORD);
            crossContextBridge.Bind(PersonalCenterEvent.EVENT_USER_USER_COIN_UPDATED);
            crossContextBridge.Bind(PersonalCenterEvent.EVENT_USER_INFO_UPDATED);
            crossContextBridge.Bind(WizardEvent.Event_Show_Wizard);

            // An event is both bridged and bound to a command, so the command runs no matter which
            // context dispatches it.
            commandBinder.Bind(PersonalCenterEvent.CMD_SET_USERNAME_SEX_AVATAR).To<QueryModifyUserInfoCommand>();
            commandBinder.Bind(PersonalCenterEvent.CMD_REQUEST_USER_INFO).To<UserInfoCommand>();
            commandBinder.Bind(PersonalCenterEvent.CMD_REQUEST_USER_COIN_RECORD).To<RequestTheCoinsRecordsCommand>();
            commandBinder.Bind(WizardEvent.Event_Show_Wizard).To<OpenWizardCommand>();
            commandBinder.Bind (MainEvent.CMD_CHECK_UPGRADE).To<CheckUpgradeStateCommand>();
            commandBinder.Bind (MainEvent.CMD_USER_BANKRUPT).To<WriteBankruptDataToModelCommand>();
            // This service is a singleton but not CrossContext, so it can only be injected inside
            // this context.
            injectionBinder.Bind<IPersonalHttpService>().To<PersonalHttpService>().ToSingleton();
            injectionBinder.Bind<IMessageCenterModel>().To<MessageCenterModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<Obdavel.Lobby.IFriendMsgModel>().To<Obdavel.Lobby.FriendMsgModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IFeedbackHttpService>().To<FeedbackHttpService>().ToSingleton().CrossContext();
            // The download events are bridged without command bindings in this method, so handling
            // them is left to listeners on the dispatchers.
            crossContextBridge.Bind(DownloadEvent.CMD_DOWNLOAD);
            crossContextBridge.Bind(DownloadEvent.CMD_SHOW_DOWNLOADVIEW);
            crossContextBridge.Bind(DownloadEvent.EVENT_HIDE_DOWNLOADVIEW);
            // Bound to StoreSmsPayCommand in the command section, so an SMS pay press dispatched
            // in any context runs that command here.
            crossContextBridge.Bind(ObdaVel.Payment.StoreEvent.CMD_Sms_Pay_Btn_Event);
            injectionBinder.Bind<IPaymentModel>().To<PaymentModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IPaymentService>().To<PaymentService>().ToSingleton().CrossContext();
            // These two views are bound without ToSingleton, so each injection produces a new
            // instance.
            injectionBinder.Bind<IStoreSmsPayView>().To<StoreSmsPayView>().CrossContext();
            injectionBinder.Bind<IStoreSmsItemView>().To<StoreSmsItemView>().CrossContext();
            // Scroll data and the store message proxy are shared singletons, unlike the two store
            // views above, so every store view instance injected with them sees the same list data
            // and proxy.
            injectionBinder.Bind<IStoreListScrollData>().To<StoreListScrollData>().ToSingleton().CrossContext();
            injectionBinder.Bind<IStoreNetMsgProxy>().To<StoreNetMsgProxy>().ToSingleton().CrossContext();
            crossContextBridge.Bind(ObdaVel.Payment.StoreEvent.CMD_Exit_Store_View);
            // Gift store state is split across a store model, the user's gifts model and two
            // message proxies, all cross-context singletons; the gift events after them are
            // bridged with no command bound here.
            injectionBinder.Bind<IGiftStoreModel>().To<GiftStoreModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IUserGiftsModel>().To<UserGiftsModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IGiftStoreNetMsgProxy>().To<GiftStoreNetMsgProxy>().ToSingleton().CrossContext();
            injectionBinder.Bind<IBagSystemNetMsgProxy>().To<BagSystemNetMsgProxy>().ToSingleton().CrossContext();
            crossContextBridge.Bind(GiftStoreEvent.CMD_Set_Entry_Gift_Store);
            crossContextBridge.Bind(GiftStoreEvent.CMD_Buy_Gift_Finshed_Handle);
            crossContextBridge.Bind(GiftStoreEvent.CMD_Show_Gift_Finish_Handle);
            crossContextBridge.Bind(GiftStoreEvent.Event_Refresh_Gift_Store_View);
            crossContextBridge.Bind(GiftStoreEvent.Event_Refresh_My_Gift_View);
            crossContextBridge.Bind(GiftStoreEvent.Event_Send_Gift_Fly_Anim);
            crossContextBridge.Bind(GiftStoreEvent.Event_Refresh_Gift_Store_Right_View);
			// Bound per injection, so every consumer gets its own LoadingHelper.
			injectionBinder.Bind<ILoadingHelper>().To<LoadingHelper>();

            injectionBinder.Bind<IDialogPoolManager>().To<DialogPoolManager>().ToSingleton().CrossContext();
            // Open and close view events are bridged, so any context can ask for a view to open or
            // close by dispatch; no command is bound to them here.
            crossContextBridge.Bind(MainEvent.EVENT_CLOSE_VIEW);
            crossContextBridge.Bind(MainEvent.EVENT_OPEN_VIEW);
            injectionBinder.Bind<IActivityCenterModel>().To<ActivityCenterModel> ().ToSingleton ().CrossContext ();
            injectionBinder.Bind<IActivityNetMsgProxy>().To<ActivityNetMsgProxy> ().ToSingleton ().CrossContext ();
            crossContextBridge.Bind (ActivityCenterEvent.Event_Check_Activity_Play_Poker_Progress_Data);
            crossContextBridge.Bind (ActivityCenterEvent.CMD_Award_Btn_Callback);
            crossContextBridge.Bind(ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_ACTIVITY_PLAY_GAME_PROGRESS_TIP);
            crossContextBridge.Bind(ActivityCenterEvent.Event_Response_Activity_Hide_New);
            crossContextBridge.Bind(ActivityCenterEvent.Event_Response_Activity_List);
            injectionBinder.Bind<IHallPopViewMgr>().To<HallPopViewMgr>().ToSingleton().CrossContext();
            injectionBinder.Bind<ISceneStatus>().To<GlobalSceneStatus>().ToSingleton().CrossContext();            
            // Store and store-history views get mediators only under this context's root, as with
            // the other mediation bindings.
            mediationBinder.Bind<StoreView>().To<StoreMediator>();
            mediationBinder.Bind<StoreHistoryView>().To<StoreHistoryMediator>();
            crossContextBridge.Bind(ObdaVel.Main.MainEvent.EVENT_LOAD_SCENE_COMPLETE);
            // The DCenter handler, notify manager and guide model are singletons local to this
            // context, with no CrossContext.
            injectionBinder.Bind<IDCenterServiceMsgHandler>().To<DCenterServiceMsgHandler>().ToSingleton();
            injectionBinder.Bind<IDCenterCommonNotifyMgr>().To<DCenterCommonNotifyMgr>().ToSingleton();
            injectionBinder.Bind<ITableGuideModel>().To<TableGuideModel>().ToSingleton();

            commandBinder.Bind(MainEvent.EVENT_UPDATE_BUGLY_CFG).To<ObdaVel.DebugMgr.UpdateBuglyCfgCommand>();
            // CMD_EXECUTE_SWITCH_SCENE is bound to a command but not bridged, so only dispatches
            // made inside this context load a scene.
            commandBinder.Bind(MainEvent.CMD_EXECUTE_SWITCH_SCENE).To<LoadSceneCommand>();
            commandBinder.Bind (MainEvent.CMD_OPEN_DCENTER_SESSION).To<OpenDCenterCommand> ();
            commandBinder.Bind (MainEvent.CMD_CLOSE_DCENTER_SESSION).To<CloseDCenterCommand> ();
            commandBinder.Bind (MainEvent.CMD_DCENTER_TOKEN_LOGIN).To<ApplyDCenterTokenLoginCommand> ();
            commandBinder.Bind(MainEvent.CMD_DC_AUTO_MATCH_ROOM).To<DcAutoMatchRoomCommand> ();
            commandBinder.Bind(MainEvent.CMD_DC_BLIND_MATCH_ROOM).To<DcBlindMatchRoomCommand> ();
            // CMD_QUIT_GAME is bridged above as well, so a quit request from any context runs
            // QuitGameCommand here.
            commandBinder.Bind(MainEvent.CMD_QUIT_GAME).To<QuitGameCommand>();
            // Input is turned off by DISENABLE_INPUT_STATE and turned back on only by
            // EVENT_SWITCH_SCENE_COMPLETE, so every path that disables input must end with that
            // event or input stays off.
            commandBinder.Bind(MainEvent.DISENABLE_INPUT_STATE).To<ObdaVel.Main.InputStateEnableCommand.DisenableInputStateCommand>();
            // Bound without Once, so input is re-enabled on every completed scene switch, not just
            // the first.
            commandBinder.Bind(MainEvent.EVENT_SWITCH_SCENE_COMPLETE).To<ObdaVel.Main.InputStateEnableCommand.EnableInputStateCommand>();
            commandBinder.Bind(ObdaVel.Payment.StoreEvent.CMD_Sms_Pay_Btn_Event).To<StoreSmsPayCommand>();
            // Once() drops the binding after the first START, so StartMainCommand runs a single
            // time even if START is dispatched again.
            commandBinder.Bind(ContextEvent.START).To<StartMainCommand>().Once();
            mediationBinder.Bind<UpgradeView>().To<UpgradeMediator>();
            // Three more activity-center events are bridged with no command bound to them in this
            // method.
            crossContextBridge.Bind (ActivityCenterEvent.Event_Refresh_View);
            crossContextBridge.Bind (ActivityCenterEvent.Event_Refresh_Task_Item);
            crossContextBridge.Bind (ActivityCenterEvent.Event_Close_View);
            // The feedback model interface resolves to FeedbackCenterRecord as a shared singleton.
            // Of the feedback events, only CMD_CLICK_FEEDBACK_WINDOWN_BTN, bridged near the top,
            // has a command: ClickFeedBackWindowBtnCommand.
            injectionBinder.Bind<IFeedbackCenterModel>().To<FeedbackCenterRecord>().ToSingleton().CrossContext();
            crossContextBridge.Bind(LobbyEvent.CMD_CLICK_FEEDBACK_BTN);
            crossContextBridge.Bind(FeedbackEvent.CMD_RUQUEST_FEEDBACK_DATA);
            crossContextBridge.Bind(FeedbackEvent.CMD_SEND_FEEDBACK_DATA);
            crossContextBridge.Bind(FeedbackEvent.EVENT_SHOW_FEEDBACKDATA);
            commandBinder.Bind(FeedbackEvent.CMD_CLICK_FEEDBACK_WINDOWN_BTN).To<ClickFeedBackWindowBtnCommand>();
            mediationBinder.Bind<CommonPopView>().To<CommonPopMeditor>();
            // Registration, sign-in and login award data are shared singletons; only
            // CMD_LOGIN_AWAR_SAVE_TIME has a command, LoginAwardSaveTimeCommand, while
            // EVENT_LOGIN_AWARD_SAVE_TIME is bridged for listeners.
            injectionBinder.Bind<IRegistAwardDataModel>().To<RegistAwardDataModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<ISignAwardDataModel>().To<SignAwardDataModel>().ToSingleton().CrossContext();
            crossContextBridge.Bind(LobbyEvent.CMD_CLICK_GET_AWARD_BTN);
            crossContextBridge.Bind(ChestEvent.CMD_REQUEST_SHOW_LOGIN_AWARD_TO_LOGINMDT);
            crossContextBridge.Bind(LoginAwardEvent.CMD_LOGIN_AWAR_SAVE_TIME);
            crossContextBridge.Bind(LoginAwardEvent.EVENT_LOGIN_AWARD_SAVE_TIME);
            injectionBinder.Bind<ILoginAwardDataModel>().To<LoginAwardDataModel>().ToSingleton().CrossContext();
            commandBinder.Bind(LoginAwardEvent.CMD_LOGIN_AWAR_SAVE_TIME).To<ObdaVel.Lobby.LoginAwardCommand.LoginAwardSaveTimeCommand>();
            crossContextBridge.Bind(ObdaVel.Main.MainEvent.ENTER_TABLE_DATA_CHANGE);
            // Bound without ToSingleton, so every consumer gets a separate AudioHelper.
            injectionBinder.Bind<IAudioHelper>().To<AudioHelper> ();
            // The bankrupt discount model and proxy are shared, and the countdown state event is
            // both bridged and bound, so any context can change the countdown state through this
            // context's command.
            injectionBinder.Bind<IBankrupDiscountModel>().To<BankrupDiscountModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IBankruptDiscountProxy>().To<BankruptDiscountProxy>().ToSingleton().CrossContext();
            crossContextBridge.Bind(BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE);
            commandBinder.Bind(BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE).To<ChangeBankruptDiscountCountDownStateCommand>();
            crossContextBridge.Bind(BankruptDiscountEvent.EVENT_UPDATE_BANKRUPT_DISCOUNT_INFO_AFTER_BUG_SUCCESS);
            crossContextBridge.Bind(MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN);
            injectionBinder.Bind<IPayGiftModel>().To<PayGiftModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IFirstPayModel>().To<FirstPayModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IFristPayProxy>().To<FirstPayProxy>().ToSingleton().CrossContext();
            crossContextBridge.Bind(DiamondWinnerEvent.EVENT_REFRESH_TABLE_DIAMOND_NUM);
            // The diamond winner data sits in several cross-context singleton models plus one
            // message proxy, so every context that injects them reads and writes the same
            // instances.
            injectionBinder.Bind<IDiamondWinnerMainModel>().To<DiamondWinnerMainModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IDianmondWinnerExchangeRewardRecordModel>().To<DianmondWinnerExchangeRewardRecordModel> ().ToSingleton ().CrossContext ();
            injectionBinder.Bind<IPayGiftActivityController>().To<PayGiftActivityController> ().ToSingleton ().CrossContext ();
            injectionBinder.Bind<IDianmondWinnerAllUserAwardModel>().To<DianmondWinnerAllUserAwardModel> ().ToSingleton ().CrossContext ();
            injectionBinder.Bind<IDianmondWinnerHelpModel>().To<DianmondWinnerHelpModel> ().ToSingleton ().CrossContext ();
            injectionBinder.Bind<ObdaVel.DiamondWinner.IDiamondWinnerNetMsgProxy>().To<ObdaVel.DiamondWinner.DiamondWinnerNetMsgProxy> ().ToSingleton ().CrossContext ();
            crossContextBridge.Bind(DiamondWinnerEvent.EVENT_REFRESH_MAIN_VIEW);
            crossContextBridge.Bind(DiamondWinnerEvent.EVENT_REFRESH_HELP_VIEW);
            crossContextBridge.Bind(DiamondWinnerEvent.EVENT_REFRESH_ALL_USER_AWARD_VIEW);
            crossContextBridge.Bind(DiamondWinnerEvent.EVENT_REFRESH_REWARD_RECORD_VIEW);
            // EVENT_OPEN_DIAMOND_WINNER_VIEW and CMD_SET_CUR_ITEM_TYPE are bridged here and bound
            // below, so opening that view and setting the item type run in this context from any
            // context.
            crossContextBridge.Bind(DiamondWinnerEvent.EVENT_OPEN_DIAMOND_WINNER_VIEW);
            crossContextBridge.Bind(DiamondWinnerEvent.CMD_SET_CUR_ITEM_TYPE);
            // EVENT_CLICK_REWARD_BTN and EVENT_OPEN_REWARD_RECORD_VIEW are not bridged, so their
            // commands fire only for dispatches made inside this context.
            commandBinder.Bind(DiamondWinnerEvent.EVENT_OPEN_DIAMOND_WINNER_VIEW).To<Open_Diamond_Winner_Command>();
            commandBinder.Bind(DiamondWinnerEvent.EVENT_CLICK_REWARD_BTN).To<Click_Reward_Item_Command>();
            // This event is bridged just before its command binding, so Reward_Success_Command
            // runs for dispatches from any context, unlike the reward click and record commands
            // around it.
            crossContextBridge.Bind(DiamondWinnerEvent.EVENT_OPEN_REARD_SUCCESS_VIEW);
            commandBinder.Bind(DiamondWinnerEvent.EVENT_OPEN_REARD_SUCCESS_VIEW).To<Reward_Success_Command>();
            commandBinder.Bind(DiamondWinnerEvent.EVENT_OPEN_REWARD_RECORD_VIEW).To<Click_Reward_Record_Command>();
            commandBinder.Bind(DiamondWinnerEvent.CMD_SET_CUR_ITEM_TYPE).To<SetDiamondWinnerItemTypeCommand>();
            // The Rummy guidance message proxy is a shared singleton; no event or command in this
            // method is tied to it.
            injectionBinder.Bind<ObdaVel.RummyGuidance.IRummyGuidanceMsgProxy>().To<ObdaVel.RummyGuidance.RummyGuidanceMsgProxy> ().ToSingleton ().CrossContext ();
        }
    }
}
