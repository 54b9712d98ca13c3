/*
 * Sends activity-center HTTP requests to the configured activity domain and reports each outcome
 * as an event on the class's public dispatcher. These cover the activity list, play-poker
 * progress, reward claims, clearing the new mark and the red-point query. Each method wraps its
 * request in a try block; if building or sending throws, it logs the error and dispatches the same
 * event with a REQUST_WRAPPER_EXCEPTION response. Listeners therefore hear of success and failure
 * through one event. Claiming an award can chain a red-point query when the config switch is on.
 */
namespace ObdaVel.Lobby
{
    using ObdaVel.Http;
    using ObdaVel.Main;
    using LitJson;
    using System;
    using Gaple;
    using strange.extensions.dispatcher.eventdispatcher.impl;
    using ObdaVel.GameCfg;
    using ObdaVel.Pattern;

    /// <summary>
    /// Singleton wrapper for the activity-center HTTP calls. Results come only as events on the
    /// public dispatcher, including a REQUST_WRAPPER_EXCEPTION response when the request throws.
    /// </summary>
    public class ActivityCenterHttpService : Singleton<ActivityCenterHttpService>
    {
        /// <summary>
        /// Listeners subscribe here; each request method dispatches its own ActivityHttpEvent, and
        /// the payload shape differs per event, either a bare response or an object array.
        /// </summary>
        public EventDispatcher dispatcher = new EventDispatcher();
        /// <summary>
        /// Read once when the singleton is constructed, so later changes to the config's domain are
        /// not seen by this instance.
        /// </summary>
        private string activityDomain = Singleton<MainConfig>.Instance.PhpActivityUrlDomain;
        /// <summary>
        /// Backing field for IsQueryRedPointSwitch; within this class only the property touches it.
        /// </summary>
        private bool m_bIsQueryRedSwitch = false;

        public bool IsQueryRedPointSwitch
        {
            get 
            {
                return m_bIsQueryRedSwitch;
            }
            set
            {
                m_bIsQueryRedSwitch = value;
            }
        }

        /// <summary>
        /// Claims a play-poker progress reward, sending the activity id and step as JSON. On
        /// success listeners get an array of the response and the progress data passed in; if the
        /// call throws they get an array holding only the response.
        /// </summary>
        public void RequestPlayPokerProgressAwardData(ActivityCenterPlayPokerProgressData progressdata)
        {
            try
            {
                JsonData valPack = new JsonData();
                valPack["aid"] = progressdata.m_actId;
                valPack["step"] = progressdata.m_step;
                string pack = valPack.ToJson();
                // The callback captures progressdata, so the same object comes back in the event
                // and listeners can tell which step the reward was for.
                HttpClientHelper.Request("GetPlayPokerProgressAward", "Activitycenter", "getreward",
                    delegate(HttpResponseData responseData)
                    {
                        object[] message = new object[] { responseData, progressdata };
                        this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_Play_Poker_Progress_Award, message);
                    },
                    pack, true, this.activityDomain);
            }
            catch (Exception ex)
            {
                // A null Message is replaced with fixed text, so the log call always gets a
                // string.
                string ErrorMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-game-cfg Err. Exception: ", ErrorMsg);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_Play_Poker_Progress_Award, new object[] { responseData });
            }
        }

        /// <summary>
        /// Fetches play-poker progress with an empty body; the payload is the bare response in both
        /// the callback and the exception path.
        /// </summary>
        public void RequestPlayPokerProgressData()
        {
            try
            {
                HttpClientHelper.Request("GetPlayGamesProgress", "Activitycenter", "getPlayGamesProgress",
                    delegate(HttpResponseData responseData)
                    {
                        this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_Play_Poker_Progress, responseData);
                    },
                    string.Empty, true, this.activityDomain);
            }
            catch (Exception ex)
            {
                string ErrorMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-login Err. Exception: ", ErrorMsg);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_Play_Poker_Progress, responseData);
            }
        }

        /// <summary>
        /// Fetches the activity list the same way: empty body, bare response as payload on both
        /// paths.
        /// </summary>
        public void RequestActivityData()
        {
            try
            {
                HttpClientHelper.Request("GetActivityData", "Activitycenter", "getactivitylist",
                    delegate(HttpResponseData responseData)
                    {
                        this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_List, responseData);
                    },
                    string.Empty, true, this.activityDomain);
            }
            catch (Exception ex)
            {
                string ErrorMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-login Err. Exception: ", ErrorMsg);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_List, responseData);
            }
        }

        /// <summary>
        /// Claims a step reward. For example, ids 3 and 2 produce the body {"aid":3,"step":2}. The
        /// success payload is the array of activity id, step id and response, while the exception
        /// path dispatches the bare response.
        /// </summary>
        public void RequestAwardData(int nActId, int nStepId)
        {
            try
            {
                JsonData valPack = new JsonData();
                valPack["aid"] = nActId;
                valPack["step"] = nStepId;
                string pack = valPack.ToJson();
                HttpClientHelper.Request("GetAward", "Activitycenter", "getreward",
                    delegate(HttpResponseData responseData)
                    {
                        object[] message = new object[] { nActId, nStepId, responseData };
                        this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_Award, message);

                        // The award event goes out first, then red points are re-queried only when
                        // the game config switch is on, so a claim can refresh red-point state.
                        if (GameCfgMgr.GetInstance().IsActRedPointSwtich())
                            Singleton<ActivityCenterHttpService>.Instance.RequestRedPoint();
                    },
                    pack, true, this.activityDomain);
            }
            catch (Exception ex)
            {
                string ErrorMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-game-cfg Err. Exception: ", ErrorMsg);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_Award, responseData);
            }
        }

        /// <summary>
        /// Clears an activity's new mark on the server; both the callback and the exception path
        /// send an array of the activity id and the response, so listeners can tell which activity
        /// it was.
        /// </summary>
        public void RequestHideNew(int nActId)
        {
            try
            {
                JsonData valPack = new JsonData();
                valPack["aid"] = nActId;
                string pack = valPack.ToJson();
                HttpClientHelper.Request("HideActivityNew", "Activitycenter", "setisnew",
                    delegate(HttpResponseData responseData)
                    {
                        this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_Hide_New, new object[] { nActId, responseData });
                    },
                    pack, true, this.activityDomain);
            }
            catch (Exception ex)
            {
                // Here and in RequestRedPoint the whole exception is logged, not just its message.
                TFDebugLog.Exception(ex);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_Hide_New, new object[] { nActId, responseData });
            }
        }

        /// <summary>
        /// Queries red-point state with an empty body; the payload is the bare response on both
        /// paths.
        /// </summary>
        public void RequestRedPoint()
        {
            try
            {
                HttpClientHelper.Request("QueryRedPoint", "Activitycenter", "getreddot",
                    delegate(HttpResponseData responseData)
                    {
                        this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_RedPoint, responseData);
                    },
                    string.Empty, true, this.activityDomain);
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(ActivityHttpEvent.Event_Request_Activity_RedPoint, responseData);
            }
        }
    }
}
