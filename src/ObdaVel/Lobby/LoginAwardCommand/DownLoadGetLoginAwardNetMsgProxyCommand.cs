/*
 * Sends the get-award request and handles one reply: the listener removes itself on its first
 * call, and a failed network response stops there. A SUCCESS flag decodes the body into a new
 * LoginAwardData stored in the model. The model is updated before the three events are dispatched,
 * so handlers such as the view's ShowAwardRes read the new step, chips and countdown.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Http;
using ObdaVel.Main;
using ObdaVel.Utils;

namespace ObdaVel.Lobby.LoginAwardCommand
{
    public class DownLoadGetLoginAwardNetMsgProxyCommand : EventCommand
    {
        [Inject]
        public ILoginAwardHttpService m_service { get; set; }

        [Inject]
        public Gaple.Lobby.ILoginAwardDataModel m_model { get; set; }
        public override void Execute()
        {
            // The listener is added after the request call, so this relies on the service
            // dispatching EVENT_GET_AWARD later rather than inside RequestGetAwardData.
            m_service.RequestGetAwardData();
            m_service.dispatcher.AddListener(LoginAwardServiceEvent.EVENT_GET_AWARD, _OnCompleteGetLoginAward);
        }

        void _OnCompleteGetLoginAward(IEvent evt)
        {
            m_service.dispatcher.RemoveListener(LoginAwardServiceEvent.EVENT_GET_AWARD, _OnCompleteGetLoginAward);

            HttpResponseData resp = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(resp))
            {
                return;
            }

            _parseGetAwardInfo(resp);
        }


        /// <summary>
        /// Returns -1 for a null response and 0 otherwise, including non-success flags that change
        /// nothing; the caller ignores the value.
        /// </summary>
        private int _parseGetAwardInfo(HttpResponseData resp)
        {
            if (null == resp)
            {
                Gaple.TFDebugLog.Error("response is null");
                return -1;
            }
            if (resp.flag == HttpRespCode.SUCCESS)
            {
                Gaple.Lobby.LoginAwardData data = new Gaple.Lobby.LoginAwardData(); 
                data.Decode(resp.responseBody);

                m_model.AddLoginAwardData(data);

                //通知model已获得领取奖励
                dispatcher.Dispatch(LoginAwardEvent.EVENT_SHOW_GET_AWARD_RES);
                dispatcher.Dispatch(LobbyEvent.EVENT_SHOW_LOGIN_AWARD_TIME);
                // The step is passed as the event payload.
                dispatcher.Dispatch(ChestEvent.EVENT_GET_LOGIN_AWARD, data.step);
            }
            return 0;
        }
    }
}
