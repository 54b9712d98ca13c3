/*
 * Parses activity-center HTTP responses into the injected model and turns them, along with
 * activity button clicks, into view events, reward animations and navigation. Init registers every
 * handler through _UpdateListener, partly on the singleton ActivityCenterHttpService's dispatcher,
 * which raises the response events, and partly on the global dispatcher, which carries button
 * clicks and progress checks. A claim button travels _OnActBtn, then _DisposeBtnCallback, then
 * _OnGetAwardBtn, which sends a request whose answer returns through _OnActivityAward. The model
 * and the HTTP singleton are the shared state. Most handlers catch and log their own exceptions,
 * so a bad payload usually ends in a log line.
 */
using DG.Tweening;
using Gaple;
using Gaple.Table;
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.DCenter;
using ObdaVel.GameCfg;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Payment;
using ObdaVel.Public;
using ObdaVel.Table.Rummy;
using ObdaVel.Utils;
using UnityEngine;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// Turns activity-center HTTP responses into model updates, view events and reward animations;
    /// Init must run once before any response arrives.
    /// </summary>
    public class ActivityNetMsgProxy : IActivityNetMsgProxy
    {
        /// <summary>
        /// Receives the activity list, Stage task lists and the play-progress dictionary; the
        /// response handlers below write to it.
        /// </summary>
        [Inject]
        public IActivityCenterModel m_model { get; set; }

        /// <summary>
        /// Read by the navigation helpers so lobby, room-list and store-page jumps are ignored
        /// while the player is at a table.
        /// </summary>
        [Inject]
        public ISceneStatus m_sceneStatus { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        /// <summary>
        /// View, store, feedback and progress-tip events go on the global dispatcher; red points,
        /// friends, the message center and lobby jumps go on this cross-context one.
        /// </summary>
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Passing false to _UpdateListener would detach the same set of handlers.
            _UpdateListener(true);
        }

        private void _UpdateListener(bool toAdd)
        {
            // The same singleton also sends the red-point and award requests, so its answers
            // return to these handlers.
            ActivityCenterHttpService actHttpService = Singleton<ActivityCenterHttpService>.Instance;
            actHttpService.dispatcher.UpdateListener(toAdd, ActivityHttpEvent.Event_Request_Activity_List, _OnAvctivityList);
            actHttpService.dispatcher.UpdateListener(toAdd, ActivityHttpEvent.Event_Request_Activity_Award, _OnActivityAward);
            actHttpService.dispatcher.UpdateListener(toAdd, ActivityHttpEvent.Event_Request_Activity_Hide_New, _OnActivityHideNew);
            actHttpService.dispatcher.UpdateListener(toAdd, ActivityHttpEvent.Event_Request_Activity_RedPoint, _OnActivityRedPoint);
            actHttpService.dispatcher.UpdateListener(toAdd, ActivityHttpEvent.Event_Request_Activity_Play_Poker_Progress, _onActivityPlayPokerProgress);
            actHttpService.dispatcher.UpdateListener(toAdd, ActivityHttpEvent.Event_Request_Activity_Play_Poker_Progress_Award, _OnActivityPlayPokerProgressAward);
            // These two listeners are on the global dispatcher rather than on the HTTP service.
            m_globalDispatcher.UpdateListener(toAdd, ActivityCenterEvent.Event_Check_Activity_Play_Poker_Progress_Data, _OnCheckProgressData);
            m_globalDispatcher.UpdateListener(toAdd, ActivityCenterEvent.CMD_Award_Btn_Callback, _OnActBtn);
        }

        /// <summary>
        /// Has no try/catch, so a null payload throws straight back to the dispatcher.
        /// </summary>
        private void _OnCheckProgressData(IEvent evt)
        {
            int id = 0;
            // A non-numeric payload leaves id at 0, which is still passed to the model.
            int.TryParse(evt.data.ToString(), out id);
            // For a payload of "12", id becomes 12 before the model checks the progress data.
            m_model.CheckActPlayPokerProgressDatas(id);
        }

        /// <summary>
        /// Expects data as [HttpResponseData, ActivityCenterPlayPokerProgressData]; the second item
        /// supplies the rewards to animate.
        /// </summary>
        private void _OnActivityPlayPokerProgressAward(IEvent payload)
        {
            try
            {
                // A payload that is not an object array leaves this null, so indexing throws and
                // the catch logs it.
                object[] arrEventParam = payload.data as object[];
                HttpResponseData httpData = arrEventParam[0] as HttpResponseData;
                // On a network failure this handler returns without showing anything itself.
                if (HttpTipsHelper.ChekHttpRespNetworkFailed(httpData)) return;
                if (httpData.flag == HttpRespCode.SUCCESS)
                {
                    // An unparseable body throws here and is only logged.
                    JsonData jdRet = LitJson.JsonMapper.ToObject(httpData.responseBody);
                    string nErrCode = JsonHelper.GetStringFromObj(jdRet, "error_msg", string.Empty);
                    // An empty error_msg means success; any text is shown to the player as-is.
                    if (string.IsNullOrEmpty(nErrCode))
                    {
                        // If the second item is missing or of another type, actData is null and
                        // the throw skips both the animation and the red-point refresh.
                        ActivityCenterPlayPokerProgressData actData = arrEventParam[1] as ActivityCenterPlayPokerProgressData;
                        RewardHelper.Instance.ShowRewardAnimation(actData.arrRewardInfo);
                        // Claiming may change the badge count, so it is requested again after a
                        // successful claim.
                        Singleton<ActivityCenterHttpService>.Instance.RequestRedPoint();
                    }
                    else
                    {
                        TipsHelper.Instance.ShowTips(nErrCode, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                    }
                }
                else
                {
                    // A non-SUCCESS flag shows the localized bad-network tip for two seconds.
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                }
            }
            catch (Exception ex)
            {
                // The player sees nothing when an exception is caught here.
                TFDebugLog.Exception(ex);
            }
        }

        private void _onActivityPlayPokerProgress(IEvent payload)
        {
            try
            {
                // Unlike the claim event, this payload is the bare response with no extra items.
                HttpResponseData data = payload.data as HttpResponseData;
                if (HttpTipsHelper.ChekHttpRespNetworkFailed(data)) return;
                if (data.flag == HttpRespCode.SUCCESS)
                {
                    // Old progress data is cleared before parsing, so a non-array body leaves the
                    // model empty.
                    m_model.ClearActivityPlayPokerProgressDatas();
                    JsonData jdc = JsonMapper.ToObject(data.responseBody);
                    if (jdc.IsArray)
                    {
                        Dictionary<int, ActivityCenterPlayPokerProgressData> dicPlayPokerProgressDatas = new Dictionary<int, ActivityCenterPlayPokerProgressData>();
                        // Items that are not JsonData become null, which Decode rejects, so they
                        // are skipped.
                        List<object> progressDatas = JsonHelper.GetList(jdc);
                        for (int i = 0; i < progressDatas.Count; i++)
                        {
                            ActivityCenterPlayPokerProgressData actData = new ActivityCenterPlayPokerProgressData();
                            bool ret = actData.Decode(progressDatas[i] as JsonData);
                            if (ret)
                            {
                                // Add throws on a repeated activity id, and the catch below then
                                // drops the whole list, leaving the model cleared.
                                dicPlayPokerProgressDatas.Add(actData.m_actId, actData);
                            }
                        }
                        // The model receives the dictionary only after every item has been added;
                        // progress entries without an id share key 0, so a second such entry makes
                        // Add throw.
                        m_model.SetActPlayPokerProgressDatas(dicPlayPokerProgressDatas);
                        // Not sent when the body is not an array, even though the model has
                        // already been cleared.
                        m_globalDispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_ACTIVITY_PLAY_GAME_PROGRESS_TIP, false);
                    }
                }
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
            }
        }

        /// <summary>
        /// 处理获取活动列表
        /// </summary>
        /// <param name="payload"></param>
        private void _OnAvctivityList(IEvent payload)
        {
            try
            {
                // Dispatched before the null check, so listeners may receive a null response.
                HttpResponseData data = payload.data as HttpResponseData;
                // Listeners get the raw response before any checks, including on network failure.
                m_globalDispatcher.Dispatch(ActivityCenterEvent.Event_Response_Activity_List, data);
                if (HttpTipsHelper.ChekHttpRespNetworkFailed(data)) return;
                if (data.flag == HttpRespCode.SUCCESS)
                {
                    JsonData jdInfos = LitJson.JsonMapper.ToObject(data.responseBody);
                    // The body is either a bare array or an object holding the array under "list".
                    if (jdInfos.IsArray)
                    {
                        _SaveDatas(jdInfos);
                    }
                    else
                    {
                        // GetListFromObj gives null when "list" is absent, and then the
                        // bad-network tip shows while the old model data stays.
                        List<JsonData> listData = JsonHelper.GetListFromObj(jdInfos, "list", null);
                        if (null != listData)
                        {
                            _SaveDatas(listData);
                        }
                        else
                        {
                            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                        }
                    }
                }
                else
                {
                    // Either failure branch still reaches Event_Refresh_View below.
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                }
                // Skipped when the network check returns early or parsing throws.
                m_globalDispatcher.Dispatch(ActivityCenterEvent.Event_Refresh_View);
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
                // The only handler whose catch also shows the bad-network tip besides logging.
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
            }
        }

        /// <summary>
        /// 活动领取奖励结果返回
        /// </summary>
        /// <param name="payload"></param>
        private void _OnActivityAward(IEvent payload)
        {
            try
            {
                object[] arrEventParam = payload.data as object[];
                // Expects the payload [actId, stepId, response]; the ids must be boxed ints, or
                // the casts throw into the catch.
                int actId = (int)arrEventParam[0];
                int stepId = (int)arrEventParam[1];
                HttpResponseData data = arrEventParam[2] as HttpResponseData;
                if (HttpTipsHelper.ChekHttpRespNetworkFailed(data)) return;
                if (data.flag == HttpRespCode.SUCCESS)
                {
                    ActivityTaskData taskData;
                    // A task missing from the model is ignored silently, with no animation.
                    if (!m_model.GetActivityTaskData(actId, stepId, out taskData)) return;
                    // The task is marked received and claimed before it is sent out for the item
                    // refresh.
                    taskData.btnCode = (int)BtnCode.Received;
                    taskData.isaward = (int)ActivityTaskData.ActivityIsAward.HadAward;

                    // The refresh payload is [actId, taskData].
                    object[] value = new object[] { actId, taskData };
                    m_globalDispatcher.Dispatch(ActivityCenterEvent.Event_Refresh_Task_Item, value);
                    List<RewardInfo> rewarList = new List<RewardInfo>();
                    // The animation list is rebuilt from the task's own reward data, not from the
                    // response body.
                    foreach (ActRewardData item in taskData.rewardDatas)
                    {
                        RewardInfo info = new RewardInfo();
                        info.m_type = item.reward_type;
                        // Chip rewards display reward_desc parsed as ulong and abbreviated; other
                        // types show reward_number. A non-numeric reward_desc throws and aborts
                        // the animation.
                        info.rewardNum = item.reward_type == CommonRewardType.Chip ? FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(item.reward_desc)) : item.reward_number.ToString();
                        rewarList.Add(info);
                    }
                    // Reached only when every reward converted without throwing.
                    RewardHelper.Instance.ShowRewardAnimation(rewarList);
                }
                else
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                }
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
            }
        }

        private void _OnActivityHideNew(IEvent evt)
        {
            try
            {
                // Guards against null explicitly, unlike the other handlers.
                if (evt == null || evt.data == null)
                {
                    TFDebugLog.Error("evt = null || evt.data = null");
                    return;
                }
                object[] arrParam = evt.data as object[];
                // A payload that is not an object array makes arrParam null, and reading Length
                // throws into the catch.
                if (arrParam.Length < 2)
                {
                    TFDebugLog.Error("arrParam is error");
                    return;
                }
                int nActId = (int)arrParam[0];
                // Unlike the other handlers, there is no network-failure check before reading the
                // flag.
                HttpResponseData data = arrParam[1] as HttpResponseData;
                // The server confirms by returning exactly the text "True"; any other body is
                // treated as not hidden.
                if (data.flag == HttpRespCode.SUCCESS && data.responseBody.Equals("True"))
                {
                    // Listeners receive only the activity id.
                    m_globalDispatcher.Dispatch(ActivityCenterEvent.Event_Response_Activity_Hide_New, nActId);
                }
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
            }
        }

        private void _OnActivityRedPoint(IEvent payload)
        {
            try
            {
                HttpResponseData data = payload.data as HttpResponseData;
                // No network-failure helper here; a null response throws into the catch and the
                // badge stays as it was.
                if (data.flag == HttpRespCode.SUCCESS)
                {
                    // The body must parse as a 16-bit integer; any nonzero count shows the badge.
                    int act_num = Convert.ToInt16(data.responseBody);
                    bool act = !(0 == act_num);

                    if (act)
                    {
                        // The local red-point registry and the cross-context show event are both
                        // updated.
                        Singleton<RedPointHelper>.Instance.AddRedPoint(UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE);
                        RedPointData value = new RedPointData();
                        value.bShow = true;
                        value.eType = (int)UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE;
                        m_crossDispatcher.Dispatch(LobbyEvent.EVENT_SHOW_RED_POINT, value);
                    }
                    else
                    {
                        // Removal sends no EVENT_SHOW_RED_POINT, only the state event below.
                        Singleton<RedPointHelper>.Instance.RemoveRedPoint(UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE);
                    }
                    // Sent on both branches so listeners always learn the current state.
                    m_crossDispatcher.Dispatch(ChestEvent.EVENT_AVTIVITY_CENTER_REDPOINT_STATE, act);
                }
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
            }
        }

        /// <summary>
        /// 处理活动中界图按钮动作
        /// </summary>
        /// <param name="payload"></param>
        private void _OnActBtn(IEvent payload)
        {
            try
            {
                // A payload of another type leaves param null, and reading its code throws into
                // the catch.
                ActivityBtnParams param = payload.data as ActivityBtnParams;
                // Every button except claiming closes the activity view first.
                if (param.m_nBtnCode != BtnCode.GetAward)
                {
                    m_globalDispatcher.Dispatch(ActivityCenterEvent.Event_Close_View);
                }

                // The action runs 0.02 seconds later, after the close event has been dispatched.
                Sequence seq = DOTween.Sequence();
                // The tween runs the callback later, so exceptions from _DisposeBtnCallback are
                // not caught by this try.
                seq.AppendInterval(0.02f).AppendCallback(new TweenCallback(() =>
                {
                    _DisposeBtnCallback(param);
                }));
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
            }
        }

        private void _DisposeBtnCallback(ActivityBtnParams param)
        {
            // Rank, share and URL codes do nothing here.
            switch (param.m_nBtnCode)
            {
                case BtnCode.None:
                    break;
                case BtnCode.GetAward:
                    // Only sends the request; the result comes back through the
                    // Event_Request_Activity_Award listener into _OnActivityAward.
                    _OnGetAwardBtn(param.m_nActId, param.m_nStepId);
                    break;
                case BtnCode.PlayNow:
                    _OnPlayNowBtn();
                    break;
                case BtnCode.OpenStore:
                    _OpenShowStoreBtn();
                    break;
                // OpenRank, Share and GoToUrl fall through with no action, as do unknown codes.
                case BtnCode.OpenRank:
                    break;
                case BtnCode.Share:
                    break;
                case BtnCode.EnterRoomList:
                    _OpenRoomList();
                    break;
                case BtnCode.OpenSystemMsg:
                    _OpenMsgCenter();
                    break;
                case BtnCode.OpenFansPage:
                    _openFansPage();
                    break;
                case BtnCode.FeedBack:
                    _OpenFeedBack();
                    break;
                case BtnCode.GoToGoogleStore:
                    _OpenGooglePlay();
                    break;
                case BtnCode.OpenFriendPage:
                    _OpenFriendView();
                    break;
                case BtnCode.GoToUrl:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 打开Google Play
        /// </summary>
        private void _OpenGooglePlay()
        {
            // Ignored while at a table.
            if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE) return;
            try
            {
                // Exceptions from the store jump are logged and swallowed.
                GooglePlayHelper.GoToAppStoreMainPage();
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
            }
        }

        private void _OpenFriendView()
        {
            // Sent on the cross-context dispatcher, whereas ActivityGotoCommand sends the same
            // command on the context dispatcher.
            m_crossDispatcher.Dispatch(LobbyEvent.CMD_CLICK_FRIEND_BTN);
        }

        /// <summary>
        /// 打开Facebook粉丝页面
        /// </summary>
        private void _openFansPage()
        {
            try
            {
                ActivityHelper.ShowFansPage();
            }
            catch (Exception ex)
            {
                // Logs a fixed message before the exception details.
                TFDebugLog.Error("open FansPage failed");
                TFDebugLog.Exception(ex);
            }
        }

        private void _OpenFeedBack()
        {
            // Feedback goes on the global dispatcher, unlike the friend and message-center events.
            m_globalDispatcher.Dispatch(LobbyEvent.CMD_CLICK_FEEDBACK_BTN);
        }

        private void _OpenMsgCenter()
        {
            m_crossDispatcher.Dispatch(MessageCenterEvent.Event_Open_View);
        }

        private void _OpenRoomList()
        {
            // Sends the same lobby event as _OnPlayNowBtn, with the same table check.
            if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE) return;
            m_crossDispatcher.Dispatch(LobbyEvent.CMD_CLICK_LOBBBY__BTN);
        }

        private void _OpenShowStoreBtn()
        {
            // Opens the store with no table check, unlike the lobby and room-list jumps.
            m_globalDispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
        }

        private void _OnPlayNowBtn()
        {
            // Play now goes to the lobby rather than a game, and is ignored while at a table.
            if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE) return;
            m_crossDispatcher.Dispatch(LobbyEvent.CMD_CLICK_LOBBBY__BTN);
        }

        /// <summary>
        /// 点击领取奖励按钮
        /// </summary>
        /// <param name="nActId"></param>
        /// <param name="nStepId"></param>
        private void _OnGetAwardBtn(int nActId, int nStepId)
        {
            // The award request carries both ids so the response can find the matching task with
            // GetActivityTaskData.
            ActivityCenterHttpService actHttpService = Singleton<ActivityCenterHttpService>.Instance;
            actHttpService.RequestAwardData(nActId, nStepId);
        }

        /// <summary>
        /// Replaces all activity data; entries that fail to decode are logged and skipped. Only
        /// Stage activities also store their task list.
        /// </summary>
        private void _SaveDatas(JsonData infoJD)
        {
            // Cleared first, so an exception partway through the loop leaves only the entries
            // added before it.
            m_model.ClearActivityData();
            for (int i = 0; i < infoJD.Count; ++i)
            {
                ActivityCenterData actData = new ActivityCenterData();
                // Entries are read by index from the JSON array, so the list keeps the server's
                // order.
                bool ret = actData.Decode(infoJD[i]);
                if (ret)
                {
                    m_model.AddActivityDatas(actData);
                    // Task lists of non-Stage activities are not stored, so claims against them
                    // find no task in _OnActivityAward.
                    if (actData.act_showType == ActShowType.Stage)
                    {
                        m_model.SetActivityTaskDatas(actData.act_id, actData.act_taskDatas);
                    }
                }
                else
                {
                    Gaple.TFDebugLog.Error("ActivityNetMsgProxy::_SaveDatas decode is error");
                }
            }
        }

        /// <summary>
        /// Same steps as the JsonData overload, for bodies that hold the array under "list".
        /// </summary>
        private void _SaveDatas(List<JsonData> listData)
        {
            // Returns before clearing, so a null list keeps the previous data.
            if (null == listData)
            {
                TFDebugLog.Error("ActivityNetMsgProxy | _SaveDatas | listData is null");
                return;
            }
            m_model.ClearActivityData();
            for (int i = 0; i < listData.Count; ++i)
            {
                ActivityCenterData actData = new ActivityCenterData();
                // Each element is decoded into a new ActivityCenterData, so a failed entry leaves
                // no partial object in the model.
                JsonData data = listData[i];
                bool ret = actData.Decode(data);
                if (ret)
                {
                    m_model.AddActivityDatas(actData);
                    if (actData.act_showType == ActShowType.Stage)
                    {
                        m_model.SetActivityTaskDatas(actData.act_id, actData.act_taskDatas);
                    }
                }
                else
                {
                    Gaple.TFDebugLog.Error("ActivityNetMsgProxy::_SaveDatas decode is error");
                }
            }
        }
    }
}
