/*
 * Builds a small JSON body for each of three message-center HTTP calls and passes it to
 * HttpClientHelper.Request. Each reply is re-dispatched on this instance's dispatcher under the
 * event for that request. If building or sending throws, a synthetic REQUST_WRAPPER_EXCEPTION
 * reply is dispatched under the same event. Listeners therefore receive exactly one event per
 * call, whether it succeeds or fails in this wrapper.
 */
using Gaple;
using LitJson;
using System;
using ObdaVel.Http;
using ObdaVel.Pattern;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// Sends the message-center requests and re-dispatches every reply on its own dispatcher for
    /// MsgCenterNetMsgProxy.
    /// </summary>
    public class MessageCenterHttpService : Singleton<MessageCenterHttpService>
    {
        /// <summary>
        /// Callers reach this class through Singleton&lt;MessageCenterHttpService&gt;.Instance, so
        /// MsgCenterNetMsgProxy subscribes to this same dispatcher object that the requests publish
        /// on.
        /// </summary>
        public EventDispatcher dispatcher = new EventDispatcher();

        [Inject]
        public IMessageCenterModel m_model { get; set; }

        public MessageCenterHttpService() { }

        /// <summary>
        /// msg_type 1 is sent as the request body; the reply goes out as Event_Request_Msg_List.
        /// </summary>
        public void RequestMessageDatas()
        {
            try
            {
                JsonData jBody = new JsonData();
                jBody["msg_type"] = 1;
                string strJsonBody = jBody.ToJson();
                HttpClientHelper.Request(
                    "GetMsgDatas",
                    "Message", "getmessage",
                    delegate(HttpResponseData responseData)
                    {
                        // The response is forwarded unchanged, failure flags included, so the
                        // listener decides between network error, server error and success.
                        dispatcher.Dispatch(MsgCenterNetMsgProxy.MsgHttpEvent.Event_Request_Msg_List, responseData);
                    },
                    strJsonBody, true, string.Empty, null);
            }
            catch (Exception ex)
            {
                // The fallback text keeps the log line from ending without a reason.
                string err = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", " request-login Err. Exception: ", err);
                // The failure is turned into a normal reply so the list handler still runs and
                // hides the data-loading tip instead of leaving it shown.
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(MsgCenterNetMsgProxy.MsgHttpEvent.Event_Request_Msg_List, responseData);
            }
        }

        /// <summary>
        /// cMsgId must be numeric: Convert.ToInt32 throws on other text, which lands in the catch
        /// and dispatches a REQUST_WRAPPER_EXCEPTION reply.
        /// </summary>
        public void RequestAwardData(string cMsgId)
        {
            try
            {
                JsonData jBody = new JsonData();
                // Convert.ToInt32 returns 0 for a null string, so a null id sends msg_id 0. An
                // out-of-range value such as "3000000000" throws OverflowException and takes the
                // catch path.
                jBody["msg_id"] = Convert.ToInt32(cMsgId);
                HttpClientHelper.Request(
                    "GetMsgAward",
                    "Message", "getmessageaward",
                    delegate(HttpResponseData responseData)
                    {
                        dispatcher.Dispatch(MsgCenterNetMsgProxy.MsgHttpEvent.Event_Request_Get_Award, responseData);
                    },
                    jBody.ToJson(), true, string.Empty, null);
            }
            catch (Exception ex)
            {
                string err = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", " request-login Err. Exception: ", err);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(MsgCenterNetMsgProxy.MsgHttpEvent.Event_Request_Get_Award, responseData);
            }
        }

        /// <summary>
        /// Same id rule as RequestAwardData; the id is sent as an int, for example "42" becomes 42.
        /// </summary>
        public void RequestDeleteMsg(string cMsgId)
        {
            try
            {
                JsonData jBody = new JsonData();
                jBody["msg_id"] = Convert.ToInt32(cMsgId);
                HttpClientHelper.Request(
                    "DelMsg",
                    "Message", "delmessage",
                    delegate(HttpResponseData responseData)
                    {
                        // The delete reply uses its own event, so it reaches only the delete
                        // handler and not the list or award handlers.
                        dispatcher.Dispatch(MsgCenterNetMsgProxy.MsgHttpEvent.Event_Request_Del_Msg, responseData);
                    },
                    jBody.ToJson(), true, string.Empty, null);
            }
            catch (Exception ex)
            {
                string err = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", " request-login Err. Exception: ", err);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                // Even on a local failure, the delete listener gets a reply it can check for the
                // network-failure flag.
                dispatcher.Dispatch(MsgCenterNetMsgProxy.MsgHttpEvent.Event_Request_Del_Msg, responseData);
            }
        }
    }
}
