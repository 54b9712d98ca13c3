/*
 * Requests login-award info over HTTP, stores a successful reply as a LoginAwardData entry in the
 * model, and announces the countdown through events. Execute retains the command and subscribes
 * before sending the request. The reply handler unsubscribes, checks for network failure, parses
 * the reply and releases the command, so the command lives for exactly one round trip.
 */
using strange.extensions.command.impl;
using ObdaVel.Http;
using ObdaVel.Lobby;
using Gaple.Lobby;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Json;
using Gaple;
using ObdaVel.Utils;
using ObdaVel.Main;

    public class ChestRequestLoginAwardCommand : EventCommand
    {
        [Inject]
        public ILoginAwardHttpService m_service { get; set; }
        [Inject]
        public ILoginAwardDataModel m_model { get; set; }

        public override void Execute()
        {
            // Retain keeps the command alive after Execute returns, until the asynchronous reply
            // arrives; both paths through the reply handler end with Release.
            Retain();
            m_service.dispatcher.AddListener(LoginAwardServiceEvent.EVENT_RETURN_LOGIN_AWARD_INFO, _OnCompleteRequestLoginAwardInfo);
            m_service.RequestLoginAwardInfo();
        }

        void _OnCompleteRequestLoginAwardInfo(IEvent evt)
        {
            m_service.dispatcher.RemoveListener(LoginAwardServiceEvent.EVENT_RETURN_LOGIN_AWARD_INFO, _OnCompleteRequestLoginAwardInfo);
            HttpResponseData resp = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(resp))
            {
                Release();
                return;
            }
            _parseLoginAwardInfo(resp);
            Release();
        }

        private int _parseLoginAwardInfo(HttpResponseData resp)
        {
            if (null == resp)
            {
                TFDebugLog.Error("response is null");
                return -1;
            }
            // A reply with any other flag stores nothing and dispatches nothing.
            if (resp.flag == HttpRespCode.SUCCESS)
            {
                LoginAwardData data = new LoginAwardData();
                data.step = JsonHelper.GetIntFromObj(LitJson.JsonMapper.ToObject(resp.responseBody), "step", 0);
                data.outTime = JsonHelper.GetIntFromObj(LitJson.JsonMapper.ToObject(resp.responseBody), "outtime", 0);

                // Past step 3 the countdown is switched off: a reply with step 4 and outtime 120
                // is stored with outTime -1.
                if (data.step > 3)
                {
                    data.outTime = -1;
                }

                m_model.AddLoginAwardData(data);
                //保存登录奖励的倒计时时间
                dispatcher.Dispatch(ChestEvent.EVENT_SAVE_LOGIN_AWARD_TIME, data.outTime);
                //显示出领取金币倒计时
                dispatcher.Dispatch(LoginAwardEvent.EVENT_SHOW_GET_AWARD_OUT_TIME);
            }
            return 0;
        }
    }
