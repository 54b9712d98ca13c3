/*
 * Requests the registration reward state over HTTP, stores it in the injected model once the reply
 * arrives, and announces it so the reward panel can update. Execute sends the request through the
 * injected service and then subscribes to that service's own dispatcher. The handler unsubscribes
 * before doing anything else, so each execution handles one reply. A network failure ends the flow
 * without any event. A successful reply is parsed into a new RegistAwardInfo that replaces the
 * model's info.
 */
using System.Collections.Generic;

using strange.extensions.injector.api;

using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;
using ObdaVel.Utils;
using ObdaVel.Main;
using LitJson;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.HttpService;
using ObdaVel.Public;

public class DownLoadGetRegistAwardNetMsgProxyCommand : EventCommand
{
    [Inject]
    public Obdavel.Lobby.IRegistAwardHttpService m_service { get; set; }

    [Inject]
    public IRegistAwardDataModel m_model { get; set; }

    public override void Execute()
    {
        m_service.RequeestGetRegistAward();
        m_service.dispatcher.AddListener(Obdavel.Lobby.RegistAwardHttpServiceEvent.EVENT_RETURN_GET_REGIST_AWARD_RES, _OnCompleteRequestGetRegistAward);
    }

    private void _OnCompleteRequestGetRegistAward(IEvent evt)
    {
        m_service.dispatcher.RemoveListener(Obdavel.Lobby.RegistAwardHttpServiceEvent.EVENT_RETURN_GET_REGIST_AWARD_RES, _OnCompleteRequestGetRegistAward);
        HttpResponseData resp = evt.data as HttpResponseData;
        if (HttpTipsHelper.ChekHttpRespNetworkFailed(resp))
        {
            return;
        }
        _parseGetRegistAward(resp);
    }

    private int _parseGetRegistAward(HttpResponseData resp)
    {
        if (resp == null)
        {
            TFDebugLog.Error("response is null");
            return -1;
        }
        if (resp.flag == HttpRespCode.SUCCESS)
        {
            // The body is parsed again for each field read. is_award chooses the branch below, and
            // award_day is stored unchanged.
            int is_award = JsonHelper.GetIntFromObj(JsonMapper.ToObject(resp.responseBody), "is_award");
            int award_day = JsonHelper.GetIntFromObj(JsonMapper.ToObject(resp.responseBody), "award_day");

            List<int> awardCount = new List<int>();

            // Each entry under award_count becomes one int. If the key is absent, the list stays
            // empty, and RegistAwardView.Start then draws nothing.
            List<JsonData> listData = JsonHelper.GetListFromObj(JsonMapper.ToObject(resp.responseBody), "award_count");
            if (listData != null)
            {
                for (int i = 0; i < listData.Count; i++)
                {
                    if (null != awardCount)
                    {
                        awardCount.Add(JsonHelper.GetInt(listData[i]));
                    }
                }
            }

            if (1 == is_award)
            {
                Obdavel.Lobby.RegistAwardInfo m_RegistAwardInfo = new Obdavel.Lobby.RegistAwardInfo();
                // A reply with is_award 1 is stored as 0, which the model's IsGetToday reports as
                // true.
                m_RegistAwardInfo.is_award = 0;
                m_RegistAwardInfo.award_day = award_day;
                // The award amounts are not read from this reply. The list the model currently
                // holds is reused, so amounts from an earlier load carry into the new info.
                m_RegistAwardInfo.award_array = m_model.AwardArray();
                m_RegistAwardInfo.award_count = awardCount;

                m_model.AddRegistAwardInfo(m_RegistAwardInfo);

                dispatcher.Dispatch(RegistAwardEvent.EVENT_SHOW_GET_REGIST_AWARD);
            }
            else
            {
                TFDebugLog.Error("request-GetRegistAward failed");
            }
        }

        // Every non-null response returns 0 whatever its flag. Only a null response gives -1.
        return 0;
    }
}
