/*
 * Holds the StrangeIoC event commands that run when lobby buttons and lobby lifecycle events fire.
 * Each command reads evt.data and the injected models, then opens a pooled view, dispatches a
 * follow-up event or changes scene. Several commands check a red-point flag from RedPointHelper to
 * pick between two views and clear the flag after use. The login-award command is asynchronous: it
 * asks the HTTP service for data, then waits for a reply event, stores the parsed step and outTime
 * in the model and announces them.
 */
using System;
using System.Collections.Generic;

using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using ObdaVel.Main;
using ObdaVel.Lobby.Room;
using ObdaVel.Public;
using ObdaVel.GameCfg;
using ObdaVel.Http;
using ObdaVel.Utils;
using ObdaVel.Login;
using ObdaVel.Json;
using ObdaVel.DCenter;
using ObdaVel.Pattern;
using ObdaVel.Feedback;
using Gaple;

namespace ObdaVel.Lobby
{
    public class Click_Lobby_Btn_Command : EventCommand
    {
        [Inject]
        public IRoomModel _RoomModel { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        /// <summary>
        /// The evt.data argument comes in one of three shapes. A Lua table of numeric strings or a
        /// List&lt;long&gt; restricts the room list to those activity blinds; anything else, null
        /// included, clears the activity filter.
        /// </summary>
        public override void Execute()
        {
            try
            {
                //处理传入的活动房间类型
                XLua.LuaTable iLuaTable = evt.data as XLua.LuaTable;
                if (iLuaTable != null)
                {
                    List<UInt64> LbindTableId = new List<UInt64>();
                    // Each value is parsed with Convert.ToUInt64, so a non-numeric string such as
                    // "abc" throws before the model is touched. The catch block then logs it, and
                    // the room list is neither opened nor requested.
                    iLuaTable.ForEach<int, string>((k, v) => { LbindTableId.Add(Convert.ToUInt64(v)); });
                    _RoomModel.IsOpenByActivityCenter = true;
                    _RoomModel.ActivityBlind = LbindTableId;
                }
                else
                {
                    List<long> LbindTableId = evt.data as List<long>;
                    if (LbindTableId != null)
                    {
                        _RoomModel.IsOpenByActivityCenter = true;
                        _RoomModel.ActivityBlind = new List<UInt64>();
                        foreach (var item in LbindTableId)
                        {
                            // The cast is unchecked, so a negative id wraps: -1 becomes
                            // 18446744073709551615.
                            _RoomModel.ActivityBlind.Add((UInt64)item);
                        }
                    }
                    else {
                        _RoomModel.IsOpenByActivityCenter = false;
                        _RoomModel.ActivityBlind = null;
                    }
                }
                
                // The view is opened before the room list request is dispatched, and both run only
                // after ActivityBlind is set, so the view sees the new filter.
                m_manager.OpenView(PoolViewType.RoomList_View);
                dispatcher.Dispatch(GameCMD.CMD_APPLY_ROOMLIST);
            }
            catch (Exception e)
            {
                TFDebugLog.Error("[", GetType(), "]", "exception: ", e.Message);
            }
        }
    }



    public class Click_Play_Now_Btn_Command : EventCommand
    {
        [Inject]
        public IRoomModel m_room_model { get; set; }


        [Inject]
        public IMainEnviromentModel mainModel { get; set; }
        [Inject]
        public ISceneStatus _sceneStatus { get; set; }

        /// <summary>
        /// On the guidance path, the novice click is recorded and the guidance scene is entered
        /// without any chip check. Otherwise the player needs at least the level-1 minimum carry.
        /// </summary>
        public override void Execute()
        {
            if (mainModel.HasRummyGuidance)
            {
                dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, NoviceBehaviorEvent.EVENT_CLICK_PLAY_NOW);
                LobbyControlHelper.LobbyGotoRummyGuidanceScene(this.dispatcher, _sceneStatus);
            }
            else
            {
                UInt64 currentProposedBetPoint = m_room_model.GetMinCarry(RoomLevel.Level_1);
                UInt64 userBetPoint = m_room_model.GetUserTotalchips();
                // For example, with a minimum carry of 1000, a player holding 800 sees the tip and
                // nothing is dispatched. Holding exactly 1000 passes, because the test is strictly
                // less-than.
                if(userBetPoint < currentProposedBetPoint)
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.LobbyLessChips"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
                    return;
                }

                dispatcher.Dispatch(GameCMD.CMD_APPLY_PLAY_NOW);
            }
            
        }

    }


    public class Click_Get_Award_Btn_Command : EventCommand
    {
        public override void Execute()
        {
            // Unboxing requires evt.data to be a boxed int; null or any other type throws here,
            // and nothing catches it.
            dispatcher.Dispatch(LoginAwardEvent.EVENT_SHOW_GET_AWARD_OUT_TIME, (int)evt.data);
        }

    }

    public class Click_Friends_System_Btn_Command : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        [Inject]
        public Obdavel.Lobby.IFriendMsgModel m_model { get; set; }
        public override void Execute()
        {
            UserCommonMsgNotifyType type = UserCommonMsgNotifyType.USER_FRIEND_MESSAGE;
            // A friend-message red point set to true sends the user to the feedback centre window
            // instead of the friend list, and it is cleared only after that view has opened. A
            // missing dictionary or a missing key falls through to the friend list.
            var msgList = Singleton<RedPointHelper>.Instance.GetAllRedPoint();
            if (msgList != null && msgList.ContainsKey(type) && msgList[type] == true)
            {
                m_manager.OpenView(PoolViewType.FeedbackCenter_Window_View);
                Singleton<RedPointHelper>.Instance.RemoveRedPoint(type);
            }
            else
            {
                m_manager.OpenView(PoolViewType.Friend_View);
            }
        }
    }


    public class Click_Feedback_Btn_Command : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        [Inject]
        public IFeedbackCenterModel m_model { get; set; }

        public override void Execute()
        {
            UserCommonMsgNotifyType type = UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH;

            var msgList = Singleton<RedPointHelper>.Instance.GetAllRedPoint();
            // When handled feedback is flagged, the window is asked for through an event whose
            // payload is an object array of the feedback type and true, and the red point is then
            // cleared. With no flag, the plain feedback view opens.
            if (msgList != null && msgList.ContainsKey(type) && msgList[type] == true)
            {
                FeedbackType _feedbackType = m_model.GetFeedbackType();
                dispatcher.Dispatch(FeedbackEvent.CMD_CLICK_FEEDBACK_WINDOWN_BTN, new object[] { _feedbackType, true });
                Singleton<RedPointHelper>.Instance.RemoveRedPoint(type);

            }
            else
            {
                UnityEngine.Debug.Log(m_model.GetFeedbackType());
                m_manager.OpenView(PoolViewType.Feedback_View);
            }
        }
    }

    public class Click_Rank_Btn_Command : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        public override void Execute()
        {
            m_manager.OpenView(PoolViewType.Rank_View);
        }
    }

    public class Click_PersonalCenter_Btn_Command : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        public override void Execute()
        {
            m_manager.OpenView(PoolViewType.Personal_View);
        }
    }

    public class Finish_Get_Login_Award_Command : EventCommand
    {
        public override void Execute()
        {
            // Relays the finish signal as a lobby event, so lobby listeners never handle the
            // login-award event directly.
            dispatcher.Dispatch(LobbyEvent.EVENT_FINISH_GET_LOGIN_AWARD);
        }
    }

    public class DownLoadLoginAwardNetMsgProxyCommand : EventCommand
    {
        [Inject]
        public ILoginAwardHttpService m_service { get; set; }

        [Inject]
        public Gaple.Lobby.ILoginAwardDataModel m_model { get; set; }
        /// <summary>
        /// The listener is registered on the service's own dispatcher, not on the command's,
        /// because the reply arrives there.
        /// </summary>
        public override void Execute()
        {
            m_service.RequestLoginAwardInfo();
            m_service.dispatcher.AddListener(LoginAwardServiceEvent.EVENT_RETURN_LOGIN_AWARD_INFO,this._OnCompleteRequestLoginAwardInfo);
        }

        void _OnCompleteRequestLoginAwardInfo(IEvent evt)
        {
            // Removing the listener first makes the handler one-shot, so later replies are not
            // parsed again by this command.
            m_service.dispatcher.RemoveListener(LoginAwardServiceEvent.EVENT_RETURN_LOGIN_AWARD_INFO,this._OnCompleteRequestLoginAwardInfo);
            HttpResponseData response = evt.data as HttpResponseData;
            // A failed network response stops here, before any parsing, so the model keeps its
            // previous award data.
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(response))
            {
                return ;
            }
            _parseLoginAwardInfo (response);
        }

        /// <summary>
        /// Returns -1 only for a null response and 0 otherwise. A non-success flag also returns 0,
        /// but it stores nothing and dispatches nothing.
        /// </summary>
        int _parseLoginAwardInfo(HttpResponseData resp)
        {
            if (resp == null)
            {
                TFDebugLog.Error("response is null");
                return -1;
            }
            
            if (resp.flag == HttpRespCode.SUCCESS)
            {
                // The body is parsed into JSON twice, once for "step" and once for "outtime"; both
                // must be present for the stored award to be meaningful.
                int step = JsonHelper.GetIntFromObj(LitJson.JsonMapper.ToObject(resp.responseBody), "step");
                int outTime = JsonHelper.GetIntFromObj(LitJson.JsonMapper.ToObject(resp.responseBody), "outtime");
                Gaple.Lobby.LoginAwardData loginAward = new Gaple.Lobby.LoginAwardData();
                loginAward.step = step;
                loginAward.outTime = outTime;
                
                m_model.AddLoginAwardData(loginAward);
                // Both events are dispatched after AddLoginAwardData, so their listeners read the
                // freshly stored award.
                dispatcher.Dispatch(LobbyEvent.EVENT_SHOW_LOGIN_AWARD_TIME);
                dispatcher.Dispatch(LoginAwardEvent.EVENT_SHOW_GET_AWARD_OUT_TIME);
            }
            return 0;
        }
    }

    public class LobbyGoToTableCommand : EventCommand
    {
        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        public override void Execute()
        {
            try
            {
                // evt.data is expected to be an object array holding an int room id and then a
                // host string. Any other non-null value makes the cast yield null, and indexing it
                // throws into the catch block, so the scene change is skipped.
                if (evt.data != null)
                {
                    object[] enterRoomData = evt.data as object[];
                    int roomId = (int)enterRoomData[0];
                    string host = enterRoomData[1] as string;
                    GlobalUserBaseInfo.GetInstance().SetLastTableId(roomId);
                    GlobalUserBaseInfo.GetInstance().SetLastGameHost(host);

                    _gSceneStatus.SetRequestEnterRoomState(EnterTableState.SUCCESS);
                }

                // These last two steps run even when evt.data is null, so the table scene is
                // entered without updating the last table, the host or the enter state.
                DCenterModel.LastEnterMatchRoomType = ObdaVel.DCenter.EnterRoomType.Other;
                LobbyControlHelper.LobbySceneGotoTableScene(this.dispatcher, _gSceneStatus);
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }
    }

    public class GoBackToLogInSceneCommand : EventCommand
    {
        [Inject]
        public ObdaVel.OnlineState.ILogoutHelper m_logoutHelper { get; set; }
        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        public override void Execute()
        {
            // The flag is set after Logout is called, and it is not set at all if Logout throws.
            m_logoutHelper.Logout(SceneType.SCENE_LOBBY, false);
            _gSceneStatus.IsEnterLoginShowElseWhere = true;
        }
    }

    public class HallPopViewAllFinishedCommand : EventCommand
    {
        [Inject]
        public IMainEnviromentModel mainModel { get; set; }
        public override void Execute()
        {
            NewGuideManager guideManager = NewGuideManager.GetInstance();
            // The PLAYNOW guide mask loads only when guidance is still pending and a guide manager
            // instance exists; otherwise the popups simply finish with no further step.
            if (mainModel.HasRummyGuidance && guideManager != null)
            {
                guideManager.LoadGuideMask(ENewGuideStage.PLAYNOW);
            }
        }
    }
}
