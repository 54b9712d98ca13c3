/*
 * Wires the rummy guidance scene's StrangeIoC context. Models and services are bound as
 * singletons, so every injection inside this context shares one instance. Table-state, hand-card,
 * poker-pool, seat, player-info, button and report events are routed to commands, and views are
 * paired with mediators. Many shared table and rummy commands and models are reused, while
 * guidance-specific commands handle drawing, other players' posts, activating players, a winner's
 * declare and leaving. ContextEvent.START runs RummyGuidanceStartCommand once, and that command
 * begins the guidance flow.
 */
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;



using Gaple.Table;


namespace ObdaVel.RummyGuidance
{
    public class RummyGuidanceContext : MVCSContext
	{
        /// <summary>
        /// Both constructors pass straight to MVCSContext; the scene root uses the one with startup
        /// flags and passes MANUAL_LAUNCH.
        /// </summary>
        public RummyGuidanceContext(MonoBehaviour view)
            : base(view)
        {
        }   

        public RummyGuidanceContext(MonoBehaviour view, ContextStartupFlags flags)
            : base(view, flags)
        {
        }

        /// <summary>
        /// The order of bindings inside this method doesn't matter as long as all of them exist
        /// before START fires. The start command injects IRummyGuidanceModel, which is bound at the
        /// very end.
        /// </summary>
        protected override void mapBindings()
        {
            #region Binding Model
            //Model
            injectionBinder.Bind<Gaple.Table.ITableModel>().To<Gaple.Table.TableModel>().ToSingleton();
            injectionBinder.Bind<ObdaVel.Table.Rummy.ITableCardModel>().To<ObdaVel.Table.Rummy.TableCardModel>().ToSingleton();
            injectionBinder.Bind<ObdaVel.Table.Rummy.IPokerPoolModel>().To<ObdaVel.Table.Rummy.PokerPoolModel>().ToSingleton();
            injectionBinder.Bind<IPlayerInfoMgr>().To<PlayerInfoMgr>().ToSingleton();
            injectionBinder.Bind<IUserBaseInfoModel>().To<UserBaseInfoModel>().ToSingleton();

            // The facade, service and table state are singletons for this context; the start
            // command calls Init on this same ITableState instance.
            injectionBinder.Bind<ITableFacade>().To<TableFacade>().ToSingleton();
            injectionBinder.Bind<ITableService>().To<TableService>().ToSingleton();
            injectionBinder.Bind<ITableState>().To<TableState>().ToSingleton();

            //胡牌后的结算界面数据
            injectionBinder.Bind<ObdaVel.Table.Rummy.IFinalReportDataModel>().To<ObdaVel.Table.Rummy.FinalReportDataModel>().ToSingleton();
            #endregion

            #region Binding Service
            // The start command injects this message handler and calls Init on it in its first
            // timed step.
            injectionBinder.Bind<IRummyGuidanceServiceMsgHandler>().To<RummyGuidanceServiceMsgHandler>().ToSingleton();
            injectionBinder.Bind<IUserinfoHttpService>().To<UserinfoHttpService>().ToSingleton();
            // GameLoop is the IGameTimer that the scene root ticks from Update with each frame's
            // delta.
            injectionBinder.Bind<IGameTimer>().To<GameLoop>().ToSingleton();
            #endregion


            #region Binding Command
            ////桌子状态改变事件
            commandBinder.Bind(TableStateEvent.CMD_COMMON_ACTION_STATE).To<ActionStateCommand>();
            // These state-change bindings are not marked Once, so each dispatch runs a fresh
            // command, unlike the START binding.
            commandBinder.Bind(TableStateEvent.CMD_FORCED_ACTION_STATE).To<ForcedActionStateCommand>();
            commandBinder.Bind(TableStateEvent.CMD_ROUND_STATE_CHANGE).To<RoundStateCommand>();
            commandBinder.Bind(TableStateEvent.CMD_SITTING_STATE_CHANGE).To<SittingStateCommand>();
   
            //启动
            commandBinder.Bind(ContextEvent.START).To<RummyGuidanceStartCommand>().Once();
            #endregion


             #region 手牌部分

            // A mediator is created when its bound view registers with the context, so these pairs
            // matter only once the guidance panel's views exist.
            mediationBinder.Bind<RummyGuidanceHandCardView>().To<RummyGuidanceHandCardMediator>();

            #region 手牌命令
            commandBinder.Bind(ObdaVel.Table.Rummy.HandCardCtrlEvent.CMD_ENABLE_COLLATING_BTN_EVENT).To<Gaple.Table.HandCardCommand.EnableCollatingBtnEventCommand>();

            commandBinder.Bind(ObdaVel.Table.Rummy.HandCardCtrlEvent.CMD_SHOW_POKER_POOL_LIGHT_TIP).To<Gaple.Table.HandCardCommand.ShowPokerPoolLightTipCommand>();

            commandBinder.Bind(ObdaVel.Table.Rummy.HandCardCtrlEvent.CMD_MOVE_HAND_CARDS).To<Gaple.Table.HandCardCommand.MoveHandCardCommand>();
			
            commandBinder.Bind(ObdaVel.Table.Rummy.HandCardCtrlEvent.CMD_REQUEST_UPDATE_HANDCARD_MODEL_COMB).To<Gaple.Table.HandCardCommand.UpdateHandCardModelCombCommand>();
            
            commandBinder.Bind(ObdaVel.Table.Rummy.HandCardCtrlEvent.CMD_TRY_DO_SORT_ANIMATION).To<Gaple.Table.HandCardCommand.TryDoSortAnimationCommand>();
            commandBinder.Bind(ObdaVel.Table.Rummy.HandCardCtrlEvent.CMD_CHANGE_POOL_NUM_LAYER_AFTER_POST_POKER).To<Gaple.Table.ChangePoolNumLayerAfterPostPoker>();

            commandBinder.Bind(ObdaVel.Table.Rummy.HandCardCtrlEvent.CMD_CARD_USER_GROUP).To<Gaple.Table.HandCardCommand.UserGroupCommand>();

            // Bound by a plain string, so dispatchers must use exactly this text for a post
            // request to reach ApplyPostCardCommand.
            commandBinder.Bind("Send_My_Post_Message_Event").To<ApplyPostCardCommand>();

            #endregion


            #endregion
			
             #region 牌堆部分
            
            mediationBinder.Bind<RummyGuidancePokerPoolView>().To<RummyGuidancePokerPoolMediator>();

            commandBinder.Bind(ObdaVel.Table.Rummy.PokerPoolCtrlEvent.CMD_SAVE_POKER_POINT_DATA).To<ObdaVel.Table.Rummy.SavePokerPointDataCommand>();
            // Drawing from the pool goes to the guidance-specific
            // RummyGuidanceApplyDrawCardCommand.
            commandBinder.Bind(ObdaVel.Table.Rummy.PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD).To<RummyGuidanceApplyDrawCardCommand>();

            #endregion


			 #region 座位区部分

            mediationBinder.Bind<RummyGuidanceSeatView>().To<RummyGuidanceSeatMediator>();
           
            // The start command dispatches CMD_ACTIVITE_PLAYER with data 0 after dealing, and that
            // dispatch is handled here.
            commandBinder.Bind(RummyGuidanceEvent.CMD_ACTIVITE_PLAYER).To<RummyGuidanceApplyActivePlayerCommand>();
            // Other players' posts go to RummyGuidanceApplyPostCardCommand.
            commandBinder.Bind(RummyGuidanceEvent.CMD_OTHER_POST_POKER).To<RummyGuidanceApplyPostCardCommand>();
            #endregion


             #region 玩家信息部分

            mediationBinder.Bind<RummyGuidancePlayerInfoView>().To<RummyGuidancePlayerInfoMediator>();

            commandBinder.Bind(ObdaVel.Table.Rummy.PlayerInfoCtrlEvent.CMD_GET_PLAYER_TRANSFORM_INFO).To<Gaple.Table.HandCardCommand.GetPlayerTransformInfoCommand>();
            #endregion
			
			 #region 操作按钮区域
            //交互
             mediationBinder.Bind<RummyGuidanceButtonControlView>().To<RummyGuidanceButtonControlMediator>();
            // The chat button opens the table's chat panel, whose phrases come from the chat model.
            injectionBinder.Bind<ObdaVel.Table.Rummy.IChatModel>().To<ObdaVel.Table.Rummy.ChatModel>().ToSingleton();
            mediationBinder.Bind<ObdaVel.Table.Rummy.CommunicationView>().To<ObdaVel.Table.Rummy.CommunicationMediator>();

            //关闭界面返回大厅事件
            commandBinder.Bind(Gaple.Table.MenuEvent.Send_Click_Return_Btn_Event).To<RummyGuidanceBackToLobbyCommand>();
            // Drop and declare requests reuse the shared rummy commands. The declare button goes
            // to ApplyDeclareBtnCommand, and a winner's declare goes to
            // RummyGuidanceApplyDeclareCommand.
            commandBinder.Bind(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_APPLY_DROP).To<ObdaVel.Table.Rummy.ApplyDropCommand>();
            commandBinder.Bind(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_APPLY_DECLARE).To<ObdaVel.Table.Rummy.ApplyDeclareCommand>();

            //理牌按钮
            commandBinder.Bind(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_SORT_HANDCARDS).To<Gaple.Table.HandCardCommand.SortHandcardCommand>();
            //请求展示Drop确认栏的命令
            commandBinder.Bind(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_SHOW_DROP_POP).To<ObdaVel.Table.Rummy.ShowDropPopCommand>();
          
            //点击丢牌按钮
            commandBinder.Bind(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_CLICK_DISCARD_BTN).To<ObdaVel.Table.Rummy.ClickDiscardBtnCommand>();

            //点击胡牌按钮
            commandBinder.Bind(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_CLICK_DECLARE_BTN).To<ApplyDeclareBtnCommand>();
            //玩家胡牌
            commandBinder.Bind(RummyGuidanceEvent.CMD_WINER_DECLARE).To<RummyGuidanceApplyDeclareCommand>();
            
        #endregion	
			

            #region 结算部分
            mediationBinder.Bind<ObdaVel.Table.Rummy.FinalReportView>().To<ObdaVel.Table.Rummy.FinalReportMeditor>();
            // Closing the final report and a try-change-room request both run
            // RummyGuidanceGoToRummyCommand, so both paths execute the same code.
            mediationBinder.Bind<ObdaVel.Table.Rummy.FinalReportDetailInfoView>().To<ObdaVel.Table.Rummy.FinalReportDetailInfoMediator>();
            ///比赛结束后关闭结算界面
            commandBinder.Bind(ObdaVel.Table.Rummy.FinalReportCtrlEvent.CMD_CLOSE_PANEL).To<RummyGuidanceGoToRummyCommand>();
   
            //额外界面
            commandBinder.Bind(ObdaVel.Table.TableCtrlEvent.CMD_APPLY_TRY_CHANGE_ROOM).To<RummyGuidanceGoToRummyCommand>();
            #endregion
            #region 引导View

            // The guidance mask view gets its own mediator. The bindings after it route the
            // play-now command to the lobby's auto-match command and register IRummyGuidanceModel
            // as a singleton.
            mediationBinder.Bind<GuidanceMaskView>().To<GuidanceMaskMediator>();
            #endregion
            //桌子时间轴引导
            commandBinder.Bind(GameCMD.CMD_APPLY_PLAY_NOW).To<ObdaVel.Lobby.Room.ApplyAutoMatchRoomCommand>();
            /// RummGuidance
            injectionBinder.Bind<IRummyGuidanceModel>().To<RummyGuidanceModel>().ToSingleton();
        }
    }
}
