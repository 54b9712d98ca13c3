/*
 * Asks the server for the one-time registration chips. Every reply it handles ends by dispatching
 * EVENT_SHOW_GET_REGIST_PACKS, with the chip amount on a paying success and 0 otherwise.
 */
using LitJson;

using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using Gaple;

using ObdaVel;
using ObdaVel.Main;
using ObdaVel.GameCfg;
using ObdaVel.Utils;
using ObdaVel.Http;
using ObdaVel.Json;
using Obdavel.Lobby;

public class DownLoadGetRegistPacksNetMsgProxyCommand:EventCommand
{
    [Inject]
    public IRegistPacksHttpService m_service{ get; set;}

    public override void Execute ()
    {
        m_service.RequeestGetRegistPacks();
        // As in the registration reward command, the listener is added after sending, and it is
        // removed when the reply arrives.
        m_service.dispatcher.AddListener(RegistPacksHttpServiceEvent.EVENT_RETURN_GET_REGIST_PACKS_RES, _OnCompleteRequestGetRegistPacks);
    }

    private void _OnCompleteRequestGetRegistPacks(IEvent evt)
    {
        m_service.dispatcher.RemoveListener(RegistPacksHttpServiceEvent.EVENT_RETURN_GET_REGIST_PACKS_RES, _OnCompleteRequestGetRegistPacks);
        HttpResponseData resp = evt.data as HttpResponseData;
        // A network failure or a null response still dispatches the show event with 0.
        // RegistPacksMeditor treats 0 as a request to close the panel.
        if (HttpTipsHelper.ChekHttpRespNetworkFailed(resp) || resp == null)
        {
            TFDebugLog.Error("response is null");
            _showGetRegistPack();
            return;
        }

        if (resp.flag == ObdaVel.Http.HttpRespCode.SUCCESS)
        {
            int coin = JsonHelper.GetIntFromObj(JsonMapper.ToObject(resp.responseBody), "chips");
            if (coin != 0)
            {
                // Only a non-zero chips value clears the IsRegistPacks flag in the global config.
                // A success reply with 0 chips falls through to the dispatch of 0.
                GameCfgMgr.GetInstance().IsRegistPacks = false;
                _showGetRegistPack(coin);
                return;
            }
        }
        else
        {
            TFDebugLog.Error("request-GetRegistPacks failed");
        }
        _showGetRegistPack();
    }

    private void _showGetRegistPack(int value = 0)
    {
        dispatcher.Dispatch(RegistPacksEvent.EVENT_SHOW_GET_REGIST_PACKS, value);
    }
}
