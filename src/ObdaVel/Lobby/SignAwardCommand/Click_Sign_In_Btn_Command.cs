/*
 * Handles the sign-in button: it asks the sign-award service for the award, then waits for the
 * service's result event. On a SUCCESS response it decodes the body into a new SignAwardInfo,
 * stores it in the model and dispatches the reward-animation event. The listener removes itself on
 * its first call, so each Execute handles one response.
 */
using ObdaVel;
using ObdaVel.Main;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.command.impl;
using ObdaVel.Http;
using Obdavel.Lobby;
using ObdaVel.Lobby;
using ObdaVel.Utils;
using ObdaVel.DCenter;
using Gaple;

namespace Obdavel.Lobby.SignAwardCommand
{
    public class Click_Sign_In_Btn_Command : EventCommand
    {
        [Inject]
        public ISignAwardHttpService m_service { get; set; }

        [Inject]
        public ISignAwardDataModel m_model { get; set; }

        public override void Execute()
        {
            m_service.RequestGetSignAward();
            m_service.dispatcher.AddListener(SigninAwardServiceEvent.EVENT_RETURN_GET_SIGN_AWARD_RES, _OnCompleteRequestGetSignAward);
        }

        /// <summary>
        /// The listener is removed before anything else, so later results for the same event no
        /// longer reach this command. Responses that HttpTipsHelper reports as network failures
        /// stop here.
        /// </summary>
        private void _OnCompleteRequestGetSignAward(IEvent evt)
        {
            m_service.dispatcher.RemoveListener(SigninAwardServiceEvent.EVENT_RETURN_GET_SIGN_AWARD_RES, _OnCompleteRequestGetSignAward);
            HttpResponseData resp = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(resp))
            {
                return;
            }
            _parseGetSignAward(resp);
        }

        /// <summary>
        /// Returns -1 only for a null response and 0 otherwise, even when the flag is not SUCCESS
        /// or decoding fails. The caller ignores the value.
        /// </summary>
        private int _parseGetSignAward(HttpResponseData resp)
        {
            if (null == resp)
            {
                TFDebugLog.Error("response is null");
                return -1;
            }
            if (resp.flag == HttpRespCode.SUCCESS)
            {
                SignAwardInfo info = new SignAwardInfo();
                bool bret = info.Decode(resp.responseBody);
                if(bret)
                {
                    // isAward is forced to 1 after decoding, which overwrites whatever the
                    // 'isaward' field held.
                    info.isAward = 1;
                    m_model.AddSignAwardData(info);
                }
                else
                {
                    TFDebugLog.Error("request-GetSignAward failed");
                }
                // Dispatched for every SUCCESS response, including one that failed to decode; in
                // that case the model keeps its previous data.
                dispatcher.Dispatch(SignAwardEvent.CMD_SHOW_SIGN_IN_REWARD_ANIMATION);
            }
            return 0;
        }
    }
}
