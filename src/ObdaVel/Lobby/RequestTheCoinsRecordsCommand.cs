/*
 * Fetches the dashboard list through the personal service, stores up to 20 of its entries in the
 * CoinsRecords cache and dispatches a coin-updated event. Execute retains the command and listens
 * for the service's record response before sending the query. The handler removes that listener
 * and releases the command on every exit.
 */
using LitJson;
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using Gaple;
using ObdaVel.Http;
using ObdaVel.Main;
using ObdaVel.Personal;
using ObdaVel.Public;
using ObdaVel.Utils;
using ObdaVel.Json;

namespace ObdaVel.Lobby
{
    public class RequestTheCoinsRecordsCommand : EventCommand
    {
        [Inject]
        public IPersonalHttpService service { get; set; }

        public override void Execute()
        {
            Retain();
            service.dispatcher.AddListener(PersonalServiceEvent.EVENT_GET_USER_COINSRECORD_RESPON, _onResponse);
            service.QueryUserCoinsRecord(true);
        }

        private void _onResponse(IEvent evt)
        {
            service.dispatcher.RemoveListener(PersonalServiceEvent.EVENT_GET_USER_COINSRECORD_RESPON, _onResponse);

            HttpResponseData respData = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(respData))
            {
                Release();
                return;
            }
            if (respData == null)
            {
                Release();
                TFDebugLog.Error("response is null");
                return;
            }
            if (respData.flag == HttpRespCode.SUCCESS)
            {
                JsonData mdata = JsonMapper.ToObject(respData.responseBody);
                var DashboardLogsValue = JsonHelper.GetList(mdata);
                // The updated event is dispatched even when SaveTheData keeps the old cache
                // because the first entry matched; listeners can check CoinsRecords.isUpdate.
                CoinsRecords.SaveTheData(DashboardLogsValue);
                dispatcher.Dispatch(PersonalCenterEvent.EVENT_USER_USER_COIN_UPDATED);
            }
            Release();
        }

        private int _parseResponse(HttpResponseData resp)
        {
            return 0;
        }
    }
}
