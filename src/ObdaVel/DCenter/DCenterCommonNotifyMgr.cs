/*
 * Receives user common notifications forwarded from the network handler and turns them into app
 * state and events. NotifyCommonEvent re-dispatches each request on the cross-context dispatcher,
 * keyed by its notify type, and then adds a red point for that type. The private handlers that
 * Init registers for specific types pick those events up. Most handlers raise the type on the
 * context dispatcher with true, then decode the payload bytes as JSON and feed each decoded
 * element into the message, friend or feedback model. Store purchase results are parsed separately
 * to show a tip and start follow-up requests. Init must run after injection, since registration
 * needs CrossDispatcher.
 */
using System;
using System.Text;
using UnityEngine;
using Gaple;
using Obdavel.Lobby;
using GG_SystemCmd;
using GG_SystemMsg;
using GG_HallCmd;
using GG_HallMsg;
using ObdaVel;
using ObdaVel.Pattern;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using LitJson;
using ObdaVel.Json;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Payment;
using ObdaVel.Feedback;
using ObdaVel.Lobby;


namespace ObdaVel.DCenter
{
    public class DCenterCommonNotifyMgr : IDCenterCommonNotifyMgr
    {
        /// <summary>
        /// Event source for the notify types this class listens to, and also the target that
        /// NotifyCommonEvent dispatches on.
        /// </summary>
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher CrossDispatcher { get; set; }

        /// <summary>
        /// Context-level dispatcher that the handlers use to announce a notify type to the rest of
        /// the app.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher GlobalDispatcher { get; set; }

        [Inject]
        public IPaymentModel payModel { get; set; }

        [Inject]
        public IMessageCenterModel m_msgModel { get; set; }

        [Inject]
        public IFriendMsgModel m_friendMsgModel { get; set; }    
        
        [Inject]
        public IFeedbackCenterModel m_feedbackModel { get; set; }

        [Inject]
        public IFeedbackHttpService m_feedbackService { get; set; }

        [Inject]
        public ISceneStatus m_status { get; set; }

        public DCenterCommonNotifyMgr()
        {

        }

        /// <summary>
        /// Registers every handler on CrossDispatcher; until this runs, the dispatches from
        /// NotifyCommonEvent reach none of this class's handlers.
        /// </summary>
        public void Init()
        {
            _updateListeners(true);
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the instance and removes the same listeners
        /// Init added, through the shared toggle method with false.
        /// </summary>
        ~DCenterCommonNotifyMgr()
        {
            _updateListeners(false);
        }

        /// <summary>
        /// Entry point from the network handler. The request object itself is the event payload, so
        /// each handler casts evt.data back to GG_UserCommNotifyRequest.
        /// </summary>
        public void NotifyCommonEvent(GG_UserCommNotifyRequest request)
        {
            UserCommonMsgNotifyType notifyMsgType = (UserCommonMsgNotifyType)request.notifyMsgType;

            CrossDispatcher.Dispatch(notifyMsgType, request);

            // The red point is added after the dispatch, for every notify type, whether or not a
            // handler here is registered for it.
            RedPointHelper.Instance.AddRedPoint(notifyMsgType);
        }

        #region handle different event type
        private void _onRcvSystemMsg(IEvent evt)
        {
            string tag = "_onRcvSystemMsg";

            GG_UserCommNotifyRequest request = evt.data as GG_UserCommNotifyRequest;

            UserCommonMsgNotifyType notifyMsgType = (UserCommonMsgNotifyType)request.notifyMsgType;

            // The type is raised with true before the payload is parsed, so listeners see it even
            // when the JSON turns out unusable.
            GlobalDispatcher.Dispatch(notifyMsgType,true);

            // Yields the parsed msg_content value, or null when the outer parse gives null; a null
            // or non-array result goes to the error branch below.
            JsonData jData = _GetJsonDataByNofity(request.notifyData);

            if ( jData != null && jData.IsArray)
            {
                for(int i = 0; i < jData.Count; ++i)
                {
                    MessageCenterData msgCenterData = new MessageCenterData();
                    // An element whose Decode returns false is skipped without a log, so one bad
                    // entry does not drop the rest.
                    if (msgCenterData.Decode(jData[i]))
                    {
                        // Status 1 is set on each decoded system message before it enters the
                        // model.
                        msgCenterData.m_nMsgStatus = 1;
                        m_msgModel.AddMsgData(msgCenterData);
                    }                    
                }
            }
            else
            {
                TFDebugLog.Error("DCenterCommonNotifyMgr::_onRcvSystemMsg jData is null");
                return;
            }
        }

        private void _onRcvFriendMsg(IEvent evt)
        {
            string tag = "_onRcvFriendMsg";

            GG_UserCommNotifyRequest request = evt.data as GG_UserCommNotifyRequest;

            UserCommonMsgNotifyType notifyMsgType = (UserCommonMsgNotifyType)request.notifyMsgType;

            GlobalDispatcher.Dispatch(notifyMsgType, true);

            JsonData jData = _GetJsonDataByNofity(request.notifyData);

            if (jData != null && jData.IsArray)
            {
                for (int i = 0; i < jData.Count; ++i)
                {
                    FriendsMessageData friendMsgData = new FriendsMessageData();

                    // Insert and red-point refresh happen per element, so an array of three
                    // decoded messages raises three refresh events.
                    if (friendMsgData.Decode(jData[i]))
                    {
                        //插数据
                        m_friendMsgModel.InsertFriendNewMsg(friendMsgData);
                        CrossDispatcher.Dispatch(FriendsSystemEvent.EVENT_REFRESH_TAB_RED_POINT);
                    }
                }
            }
            else
            {
                TFDebugLog.Error("DCenterCommonNotifyMgr::_onRcvFriendMsg jData is null");
                return;
            }

        }

        private void _onRcvActivityAward(IEvent evt)
        {
            string tag = "_onRcvActivityAward";

            GG_UserCommNotifyRequest request = evt.data as GG_UserCommNotifyRequest;

            UserCommonMsgNotifyType notifyMsgType = (UserCommonMsgNotifyType)request.notifyMsgType;

            // Serves three notify types (new award, activity update, new activity) and forwards
            // whichever type arrived, without parsing the payload.
            GlobalDispatcher.Dispatch(notifyMsgType, true);
        }

        private void _OnFeedBack(IEvent evt)
        {
            string tag = "_OnFeedBack";

            GG_UserCommNotifyRequest request = evt.data as GG_UserCommNotifyRequest;

            UserCommonMsgNotifyType notifyMsgType = (UserCommonMsgNotifyType)request.notifyMsgType;

            GlobalDispatcher.Dispatch(notifyMsgType, true);

            JsonData jData = _GetJsonDataByNofity(request.notifyData);

            if (jData != null && jData.IsArray)
            {
                for (int i = 0; i < jData.Count; ++i)
                {
                    FeedbackCenterData feedbackData = new FeedbackCenterData();
                    if (feedbackData.Decode(jData[i]))
                    {
                        // The feedback type is set from each element just before that element is
                        // stored.
                        m_feedbackModel.SetFeedbackType((FeedbackType)feedbackData.DateType);
                        m_feedbackModel.AddFeedBackData(feedbackData);
                    }
                }
                // Dispatched once after the loop whenever the payload is an array, even an empty
                // one or one in which no element decoded.
                GlobalDispatcher.Dispatch(FeedbackEvent.EVENT_SHOW_FEEDBACKDATA);
            }
            else
            {
                TFDebugLog.Error("DCenterCommonNotifyMgr::_onRcvFriendMsg jData is null");
                return;
            }

        }
        #endregion handle different event type

        #region object func
        /// <summary>
        /// Handles store purchase results. It expects notifyData to be a JSON object whose msg
        /// object carries msg text, source, optional bankrupt details, mcht and is_first_pay. Any
        /// exception while parsing or dispatching is caught and logged, and steps already done stay
        /// done.
        /// </summary>
        private void _OnStoreBuySuccessed(IEvent payload)
        {
            try
            {
                GG_UserCommNotifyRequest request = payload.data as GG_UserCommNotifyRequest;

                // Unlike the handlers above, the payload is read directly as an object here, not
                // through the nested msg_content string.
                string jsonStr = Encoding.Default.GetString(request.notifyData);

                JsonData jObj = JsonMapper.ToObject(jsonStr);

                var jMsg = jObj["msg"];

                string msg = JsonHelper.GetStringFromObj(jMsg,"msg", string.Empty);

                // show
                TipsHelper.Instance.ShowTips(msg, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);

                //检测是否有购买红点
                ActivityCenterHttpService.Instance.RequestRedPoint();

                // request userinfo
                this.GlobalDispatcher.Dispatch(PersonalCenterEvent.CMD_REQUEST_USER_INFO);
                
                // source selects follow-up work: only "0" and "1" are compared, and any other
                // value skips both branches.
                string source = JsonHelper.GetStringFromObj(jMsg, "source", string.Empty);

                // 来源： 0-礼包、1-破产
                if (source.Equals("0"))
                {
                    // gift

                }
                else if (source.Equals("1"))
                {
                    // bankrupt
                    JsonData jsonMsg = JsonHelper.GetJsonObjectFromObj(jMsg, "bankrupt", null);
                    string pos = JsonHelper.GetStringFromObj(jsonMsg, "position", string.Empty);
                    string finish = JsonHelper.GetStringFromObj(jsonMsg, "finish", string.Empty);
                    // mcht comes from the outer msg object, while position and finish come from
                    // the nested bankrupt object.
                    string mcht = JsonHelper.GetStringFromObj(jMsg, "mcht", string.Empty);

                    // Receivers get the values as an object array in the order finish, position,
                    // mcht, which differs from the order they were read above.
                    this.GlobalDispatcher.Dispatch(BankruptDiscountEvent.EVENT_UPDATE_BANKRUPT_DISCOUNT_INFO_AFTER_BUG_SUCCESS,new object[] { finish, pos, mcht });
                }

                // A missing value defaults to 0; only exactly 1 dispatches the first-pay command.
                int isFirstPay = JsonHelper.GetIntFromObj(jMsg, "is_first_pay", 0);
                if (isFirstPay == 1)
                {
                    this.CrossDispatcher.Dispatch(FirstPayEvent.CMD_AFTER_FIRST_PAY);
                }
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }

        /// <summary>
        /// Adds (true) or removes (false) all handlers in one place, so Init and the finalizer stay
        /// symmetric. If CrossDispatcher has not been injected yet, it logs and registers nothing.
        /// </summary>
        void _updateListeners(bool value)
        {
            if (null == this.CrossDispatcher)
            {
                TFDebugLog.Error("[", this.GetType(), "]: CrossDispatcher is null");
                return;
            }

            CrossDispatcher.UpdateListener(value, UserCommonMsgNotifyType.USER_SYSTEM_MESSAGE, _onRcvSystemMsg);
            CrossDispatcher.UpdateListener(value, UserCommonMsgNotifyType.USER_FRIEND_MESSAGE, _onRcvFriendMsg);
            CrossDispatcher.UpdateListener(value, UserCommonMsgNotifyType.USER_NEW_ACTIVITY_AWARD, _onRcvActivityAward);
            CrossDispatcher.UpdateListener(value, UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE, _onRcvActivityAward);
            CrossDispatcher.UpdateListener(value, UserCommonMsgNotifyType.USER_HAS_NEW_ACTIVITY, _onRcvActivityAward);
            CrossDispatcher.UpdateListener(value, UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH, _OnFeedBack);
            CrossDispatcher.UpdateListener(value, UserCommonMsgNotifyType.USER_STORE_BUY_RETURN_NOTIFY, _OnStoreBuySuccessed);

            CrossDispatcher.UpdateListener(value, UserCommonMsgNotifyType.USER_BUY_GIFT_TO_ONE, _onRevBuyGiftToOne);
        }

        private void _onRevBuyGiftToOne(IEvent evt)
        {
            GG_UserCommNotifyRequest request = evt.data as GG_UserCommNotifyRequest;

            UserCommonMsgNotifyType notifyMsgType = (UserCommonMsgNotifyType)request.notifyMsgType;

            // Forwards the gift notice type on the context dispatcher with true, as the other
            // handlers do.
            GlobalDispatcher.Dispatch(notifyMsgType, true);
          
            string jsonStr = Encoding.Default.GetString(request.notifyData);

            JsonData jObj = JsonMapper.ToObject(jsonStr);
        }

        /// <summary>
        /// Decodes the payload bytes with Encoding.Default and parses them as JSON, then parses the
        /// string stored under msg_content as JSON a second time. For example, bytes of
        /// {"msg_content":"[{...},{...}]"} yield a two-element array. Returns null when the outer
        /// parse gives null.
        /// </summary>
        private JsonData _GetJsonDataByNofity(byte[] notifyData,string key = "msg_content")
        {
            string jsonStr = Encoding.Default.GetString(notifyData);

            JsonData jObj = JsonMapper.ToObject(jsonStr);
            if (null == jObj)
            {
                TFDebugLog.Error("DCenterCommonNotifyMgr::_GetJsonDataByNofity jobj is null, key : ", key);
                return null;
            }

            string content = JsonHelper.GetStringFromObj(jObj, "msg_content", string.Empty);

            JsonData jData = JsonMapper.ToObject(content);

            return jData;
        }

        #endregion object func
    }
}
