/*
 * Collects network and update statistics in one lazily created shared instance, and reports some
 * of them to the "Statistics" HTTP service. Callers hand strange event dispatchers to the Register
 * and Remove methods, which attach or detach private handlers. Each handler does one of three
 * things: it folds the event into the public lists and dictionaries, it writes to
 * UpdateVersionState or PlayerPrefs, or it posts a JSON body through HttpClientHelper.Request.
 * Disconnect reasons and delay histograms are kept twice, once for the D-center connection and
 * once for the table connection (the T-suffixed members). The collected data stays in memory until
 * ClearNetWorkData empties it.
 */
using strange.extensions.context.api;
using UnityEngine;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using LitJson;
using ObdaVel.Http;
using ObdaVel.HttpService;
using ObdaVel.Public;
using System.Collections.Generic;
using ObdaVel.Network;
using ObdaVel.Main;

public class GameDataHttpService
{
    /// <summary>
    /// Created on the first GetInstance call and reused afterwards, so every dispatcher registered
    /// through it feeds the same collections.
    /// </summary>
    private static GameDataHttpService _instance = null;
    public static GameDataHttpService GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameDataHttpService();
        }
        return _instance;
    }

    /// <summary>
    /// Starts at 0 each time the instance is created and is not loaded from PlayerPrefs, so each
    /// enter-table event stores this in-memory count under "enter_room_game_times".
    /// </summary>
    public int enterTableCount = 0;
    /// <summary>
    /// Distinct D-center reason codes in the order they were first seen; reasonListT holds the same
    /// for the table connection.
    /// </summary>
    public List<int> reasonList = new List<int>();
    public List<int> reasonListT = new List<int>();
    public Dictionary<string, int> ReasonDic = new Dictionary<string, int>();
    /// <summary>
    /// Number of events per reason, keyed by the code as a decimal string, e.g. code 1000 becomes
    /// key "1000".
    /// </summary>
    public Dictionary<string, int> reasonCountDic = new Dictionary<string, int>();
    /// <summary>
    /// Highest, lowest and summed average ping sampled at each event of a reason; dividing the sum
    /// by reasonCountDic for the same key gives the mean.
    /// </summary>
    public Dictionary<string, float> reasonMaxPingDic = new Dictionary<string, float>();
    public Dictionary<string, float> reasonMinPingDic = new Dictionary<string, float>();
    public Dictionary<string, float> reasonCountPingDic = new Dictionary<string, float>();

    /// <summary>
    /// T-suffixed copies of the reason collections, filled only by the table handlers.
    /// </summary>
    public Dictionary<string, int> ReasonDicT = new Dictionary<string, int>();
    public Dictionary<string, int> reasonCountDicT = new Dictionary<string, int>();
    public Dictionary<string, float> reasonMaxPingDicT = new Dictionary<string, float>();
    public Dictionary<string, float> reasonMinPingDicT = new Dictionary<string, float>();
    public Dictionary<string, float> reasonCountPingDicT = new Dictionary<string, float>();

    /// <summary>
    /// Histograms keyed by the bucket from covertTimeLevel, with the number of events in each
    /// bucket as the value; heartbeat and request delays are kept apart, D for D-center and T for
    /// table.
    /// </summary>
    public Dictionary<int, int> heartBeatDelayD = new Dictionary<int, int>();
    public Dictionary<int, int> requestDelayD = new Dictionary<int, int>();

    public Dictionary<int, int> heartBeatDelayT = new Dictionary<int, int>();
    public Dictionary<int, int> requestDelayT = new Dictionary<int, int>();

    /// <summary>
    /// Empties every collection but leaves enterTableCount and anything saved in PlayerPrefs
    /// untouched.
    /// </summary>
    public void ClearNetWorkData()
    {
        reasonList.Clear();
        reasonListT.Clear();

        ReasonDic.Clear();
        reasonCountDic.Clear();
        reasonMaxPingDic.Clear();
        reasonMinPingDic.Clear();
        reasonCountPingDic.Clear();

        ReasonDicT.Clear();
        reasonCountDicT.Clear();
        reasonMaxPingDicT.Clear();
        reasonMinPingDicT.Clear();
        reasonCountPingDicT.Clear();

        heartBeatDelayD.Clear();
        requestDelayD.Clear();

        heartBeatDelayT.Clear();
        requestDelayT.Clear();
    }

    /// <summary>
    /// UpdateListener adds the listeners when value is true and removes them when false, so detach
    /// by calling again with the same dispatcher and false; a null dispatcher is ignored.
    /// </summary>
    public void RegisterNetDisconnecDispatcher(IEventDispatcher dispatcher, bool value = true)
    {
        if (dispatcher != null)
        {
            dispatcher.UpdateListener(value, MainEvent.EVENT_DCENTER_NETWORK_TIMEOUT, onNetWorkTimeOut);
            dispatcher.UpdateListener(value, MainEvent.EVENT_DCENTER_NETWORK_CONNECT_FAILED, onNetWorkFaild);
            dispatcher.UpdateListener(value, MainEvent.EVENT_DCENTER_NETWORK_CLOSED, onNetWorkClose);
        }
    }

    /// <summary>
    /// The timeout event carries no data, so the fixed code 1000 stands in as its reason.
    /// </summary>
    void onNetWorkTimeOut()
    {
        int errorCode = 1000;
        GetDcenterNetMessage(errorCode);
    }

    /// <summary>
    /// The failed and closed events must carry a boxed int in data, otherwise the unboxing cast
    /// throws.
    /// </summary>
    void onNetWorkFaild(IEvent et)
    {
        int errorCode = (int)et.data;
        GetDcenterNetMessage(errorCode);
    }

    void onNetWorkClose(IEvent et)
    {
        int errorCode = (int)et.data;
        GetDcenterNetMessage(errorCode);
    }


    /// <summary>
    /// Reason 1000 arriving twice with pings 80 then 120 leaves count 2, max 120, min 80 and sum
    /// 200 under key "1000".
    /// </summary>
    void GetDcenterNetMessage(int reason)
    {
        //-----------------原因
        if (!reasonList.Contains(reason))
        {//加入原因数字
            reasonList.Add(reason);
        }
        //-----------------次数
        string _key = Convert.ToString(reason);
        if (reasonCountDic.ContainsKey(_key))
        {
            reasonCountDic[_key]++;
        }
        else
        {
            reasonCountDic.Add(_key, 1);
        }

        //-----------------ping值
        //拿到现在的ping值，进行比大小
        float pingValue = GameNetworkSession.GetNetworkAveragePing();
        // The first sample for a key seeds both max and min, so they start out equal.
        if (reasonMaxPingDic.ContainsKey(_key))
        {//取之大ping的那一个
            if (reasonMaxPingDic[_key] < pingValue)
            {
                reasonMaxPingDic[_key] = pingValue;
            }
        }
        else
        {
            reasonMaxPingDic.Add(_key, pingValue);
        }

        if (reasonMinPingDic.ContainsKey(_key))
        {//取较小的那一个
            if (reasonMinPingDic[_key] > pingValue)
            {
                reasonMinPingDic[_key] = pingValue;
            }
        }
        else
        {
            reasonMinPingDic.Add(_key, pingValue);
        }

        if (reasonCountPingDic.ContainsKey(_key))
        {//累计ping
            reasonCountPingDic[_key] += pingValue;
        }
        else
        {
            reasonCountPingDic.Add(_key, pingValue);
        }
    }




    /// <summary>
    /// Table-connection counterpart of RegisterNetDisconnecDispatcher, with the same add and remove
    /// behaviour for value.
    /// </summary>
    public void RegisterTableNetDispatcher(IEventDispatcher dispatcher, bool value = true)
    {
        if (dispatcher != null)
        {
            dispatcher.UpdateListener(value, MainEvent.EVENT_TABLE_NETWORK_TIMEOUT, onTableNetWorkTimeOut);
            dispatcher.UpdateListener(value, MainEvent.EVENT_TABLE_NETWORK_CONNECT_FAILED, onTableNetWorkFaild);
            dispatcher.UpdateListener(value, MainEvent.EVENT_TABLE_NETWORK_CLOSED, onTableNetWorkClose);
        }
    }

    void onTableNetWorkTimeOut()
    {
        // As with the D-center timeout, 1000 is the reason code for a table timeout.
        int errorCode = 1000;
        GetTableNetMessage(errorCode);
    }

    void onTableNetWorkFaild(IEvent et)
    {
        int errorCode = (int)et.data;
        GetTableNetMessage(errorCode);
    }

    void onTableNetWorkClose(IEvent et)
    {
        int errorCode = (int)et.data;
        GetTableNetMessage(errorCode);
    }


    /// <summary>
    /// Same aggregation as GetDcenterNetMessage but into the T collections, so a change to one
    /// method needs the same change in the other to keep the two sets comparable.
    /// </summary>
    void GetTableNetMessage(int reason)
    {
        //-----------------原因
        if (!reasonListT.Contains(reason))
        {//加入原因数字
            reasonListT.Add(reason);
        }
        //-----------------次数
        string _key = Convert.ToString(reason);
        if (reasonCountDicT.ContainsKey(_key))
        {
            reasonCountDicT[_key]++;
        }
        else
        {
            reasonCountDicT.Add(_key, 1);
        }
        //-----------------ping值
        //拿到现在的ping值，进行比大小
        float pingValue = GameNetworkSession.GetNetworkAveragePing();
        if (reasonMaxPingDicT.ContainsKey(_key))
        {//取之大ping的那一个
            if (reasonMaxPingDicT[_key] < pingValue)
            {
                reasonMaxPingDicT[_key] = pingValue;
            }
        }
        else
        {
            reasonMaxPingDicT.Add(_key, pingValue);
        }

        if (reasonMinPingDicT.ContainsKey(_key))
        {//取较小的那一个
            if (reasonMinPingDicT[_key] > pingValue)
            {
                reasonMinPingDicT[_key] = pingValue;
            }
        }
        else
        {
            reasonMinPingDicT.Add(_key, pingValue);
        }

        if (reasonCountPingDicT.ContainsKey(_key))
        {//累计ping
            reasonCountPingDicT[_key] += pingValue;
        }
        else
        {
            reasonCountPingDicT.Add(_key, pingValue);
        }

    }

    /// <summary>
    /// Unlike the network registration methods this has no null check, so a null dispatcher throws;
    /// pair it with RemoveUpdateInfoDispacher on the same dispatcher.
    /// </summary>
    public void RegidterUpdateInfoDispacher(IEventDispatcher dispatcher)
    {
        dispatcher.AddListener(DataHttpEvent.EVENT_UPDATE__SUCCESS_RECORD, onUpdateSuccessRecord);
        dispatcher.AddListener(DataHttpEvent.EVENT_UPDATE_FAILED_RECORD, onUpdateFailedRecord);
        dispatcher.AddListener(DataHttpEvent.EVENT_GET_UPDATED_VERSION_RECORD, onGetUpdatedVersionRecord);
        dispatcher.AddListener(DataHttpEvent.EVENT_JUMP_UPDATE_LOGIN_RECORD, onJumpUpdateLoginRecord);
        dispatcher.AddListener(DataHttpEvent.EVENT_UPDATE_STATE_SERVICE, onStartGameHttpService);
    }

    /// <summary>
    /// Marks the update as succeeded and saves the record right away, so it survives a restart.
    /// </summary>
    void onUpdateSuccessRecord()
    {
        UpdateVersionState.GetInstance().updateState = 1;
        UpdateVersionState.GetInstance().SaveUpdateDataJson();
    }

    /// <summary>
    /// The state is 0 in either case; data 0 sets updateCancle, and any other value sets
    /// updateClose.
    /// </summary>
    void onUpdateFailedRecord(IEvent ev)
    {
        UpdateVersionState.GetInstance().updateState = 0;
        int cancle = (int)ev.data;
        if (cancle == 0)
        {
            UpdateVersionState.GetInstance().updateCancle = 1;
        }
        else
        {
            UpdateVersionState.GetInstance().updateClose = 1;
        }
        UpdateVersionState.GetInstance().SaveUpdateDataJson();
    }

    /// <summary>
    /// The version is recorded only when IsUpdateDateJson reports an existing record; otherwise the
    /// event is dropped.
    /// </summary>
    void onGetUpdatedVersionRecord(IEvent et)
    {
        if (UpdateVersionState.GetInstance().IsUpdateDateJson())
        {
            UpdateVersionState.GetInstance().version = (string)et.data;
            UpdateVersionState.GetInstance().SaveUpdateDataJson();
        }
    }

    void onJumpUpdateLoginRecord(IEvent et)
    {
        UpdateVersionState.GetInstance().jumpUpdateLogin = (int)et.data;
        UpdateVersionState.GetInstance().SaveUpdateDataJson();
    }

    /// <summary>
    /// Sends the saved update record to Statistics/update, then deletes the file right after the
    /// Request call; onReposeCallBack does nothing with the response.
    /// </summary>
    void onStartGameHttpService()
    {
        if (UpdateVersionState.GetInstance().IsUpdateDateJson())
        {
            string temp = UpdateVersionState.GetInstance().ReadUpdateDataJson();
            HttpClientHelper.Request("UpdateDataMessage_OnStartGame", "Statistics", "update", onReposeCallBack, temp, true, string.Empty, null);
            UpdateVersionState.GetInstance().DeleteFile();
        }
    }

    public void RemoveUpdateInfoDispacher(IEventDispatcher dispatcher)
    {
        dispatcher.RemoveListener(DataHttpEvent.EVENT_UPDATE__SUCCESS_RECORD, onUpdateSuccessRecord);
        dispatcher.RemoveListener(DataHttpEvent.EVENT_UPDATE_FAILED_RECORD, onUpdateFailedRecord);
        dispatcher.RemoveListener(DataHttpEvent.EVENT_GET_UPDATED_VERSION_RECORD, onGetUpdatedVersionRecord);
        dispatcher.RemoveListener(DataHttpEvent.EVENT_JUMP_UPDATE_LOGIN_RECORD, onJumpUpdateLoginRecord);
        dispatcher.RemoveListener(DataHttpEvent.EVENT_UPDATE_STATE_SERVICE, onStartGameHttpService);
    }

    /// <summary>
    /// value true adds the listener and false removes it; there is no null check here.
    /// </summary>
    public void RegisterEnterCountDispatcher(IEventDispatcher dispatcher, bool value)
    {
        dispatcher.UpdateListener(value, DataHttpEvent.EVENT_ENTER_TABLE_RECORD, _onEnterTableService);
    }
    /// <summary>
    /// Each event raises the count by one and overwrites the stored value, so after three events in
    /// one run the key holds 3.
    /// </summary>
    void _onEnterTableService()
    {
        enterTableCount++;
        PlayerPrefs.SetInt("enter_room_game_times", enterTableCount);
    }

    /// <summary>
    /// Null is ignored here and in the matching Remove method.
    /// </summary>
    public void RegisterRealTimeLostDispacher(IEventDispatcher dispatcher)
    {
        if (dispatcher != null)
        {
            dispatcher.AddListener(DataHttpEvent.EVENT_REALTIME_LOST_SERVICE, onRealTimeLostService);
        }
    }

    public void RemoveRealTimeLostDispacher(IEventDispatcher dispatcher)
    {
        if (dispatcher != null)
        {
            dispatcher.RemoveListener(DataHttpEvent.EVENT_REALTIME_LOST_SERVICE, onRealTimeLostService);
        }
    }

    /// <summary>
    /// data must be a boxed int; it is sent with the device ID to Statistics/churnRate.
    /// </summary>
    void onRealTimeLostService(IEvent et)
    {
        int type = (int)et.data;
        JsonData jsonData = new JsonData();
        jsonData["imei"] = DeviceInfo.DeviceUniqueID;
        jsonData["type"] = type;
        string dataStr = jsonData.ToJson();
        HttpClientHelper.Request("RealTimeStat_Lost", "Statistics", "churnRate", onReposeCallBack, dataStr, true, string.Empty, null);
    }

    public void RegisterEnterTableLostDispacher(IEventDispatcher dispatcher)
    {
        dispatcher.AddListener(DataHttpEvent.EVENT_ENTER_TABLE_COUNT_SERVICE, onEnterTableHttpService);
    }

    public void RemoveEnterTableLostDispacher(IEventDispatcher dispatcher)
    {
        dispatcher.RemoveListener(DataHttpEvent.EVENT_ENTER_TABLE_COUNT_SERVICE, onEnterTableHttpService);
    }

    /// <summary>
    /// Reports only when a count has been stored, then deletes the key so the same value is not
    /// sent twice. enterTableCount is not reset, so one more enter after a report of 2 stores 3.
    /// </summary>
    void onEnterTableHttpService(IEvent et)
    {

        Debug.Log("ReportedHttpService");
        int type = (int)et.data;

        Debug.Log("HasKey" + PlayerPrefs.HasKey("enter_room_game_times"));
        if (PlayerPrefs.HasKey("enter_room_game_times"))
        {
            JsonData jsonData = new JsonData();
            jsonData["imei"] = DeviceInfo.DeviceUniqueID;
            jsonData["type"] = type;
            jsonData["enter_room_game_times"] = PlayerPrefs.GetInt("enter_room_game_times");
            string dataStr = jsonData.ToJson();
            HttpClientHelper.Request("Stat_OnEnterTable", "Statistics", "churnRate", onReposeCallBack, dataStr, true, string.Empty, null);

            PlayerPrefs.DeleteKey("enter_room_game_times");
        }
    }

    /// <summary>
    /// Shared callback for the statistics requests; responses are ignored.
    /// </summary>
    void onReposeCallBack(HttpResponseData responseData)
    { }

    public void RegisterNoviceBehaviorDispacher(IEventDispatcher dispatcher)
    {
        dispatcher.AddListener(DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, onUpdateNoviceBehaviorHttpService);
    }

    public void RemoveNoviceBehaviorDispacher(IEventDispatcher dispatcher)
    {
        dispatcher.RemoveListener(DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, onUpdateNoviceBehaviorHttpService);
    }

    /// <summary>
    /// data must be a NoviceBehaviorEvent, and its integer value is sent as "id"; no callback is
    /// passed.
    /// </summary>
    void onUpdateNoviceBehaviorHttpService(IEvent et)
    {
        NoviceBehaviorEvent behavior = (NoviceBehaviorEvent)et.data;
        JsonData jsonData = new JsonData();
        jsonData["id"] = (int)behavior;
        string dataStr = jsonData.ToJson();
        HttpClientHelper.Request("UpdateNoviceBehaviorHttp", "Statistics", "noviceBehavior", null, dataStr, true, string.Empty, null);

    }

    /// <summary>
    /// Adds or removes all four delay listeners together, depending on value.
    /// </summary>
    public void RegisterNetDelayDispatcher(IEventDispatcher dispatcher, bool value = true)
    {
        if (dispatcher != null)
        {
            dispatcher.UpdateListener(value, MainEvent.EVENT_DCENTER_NETWORK_DELAY_H, onNetWorkDelayDCH);
            dispatcher.UpdateListener(value, MainEvent.EVENT_DCENTER_NETWORK_DELAY_R, onNetWorkDelayDCR);

            dispatcher.UpdateListener(value, MainEvent.EVENT_TABLE_NETWORK_DELAY_H, onNetWorkDelayTBH);
            dispatcher.UpdateListener(value, MainEvent.EVENT_TABLE_NETWORK_DELAY_R, onNetWorkDelayTBR);
        }
    }

    /// <summary>
    /// Uses integer division into buckets of 20, capped at 50. For example, 45 gives 2, 1000 gives
    /// 50, and 5000 gives 250 before the cap brings it back to 50. A negative time such as -30
    /// gives -1, because only the upper bound is clamped.
    /// </summary>
    int covertTimeLevel(int time)
    {
        int lev = time / 20;
        if (lev > 50)
        {
            lev = 50;
        }
        return lev;
    }

    /// <summary>
    /// D-center heartbeat delay: count one event in its bucket; the next three handlers do the same
    /// for the other histograms.
    /// </summary>
    void onNetWorkDelayDCH(IEvent et)
    {
        int delayTime = (int)et.data;
        int _key = covertTimeLevel(delayTime);
        if (heartBeatDelayD.ContainsKey(_key))
        {
            heartBeatDelayD[_key]++;
        }
        else
        {
            heartBeatDelayD.Add(_key, 1);
        }
    }
    /// <summary>
    /// D-center request delay histogram.
    /// </summary>
    void onNetWorkDelayDCR(IEvent et)
    {
        int delayTime = (int)et.data;
        int _key = covertTimeLevel(delayTime);
        if (requestDelayD.ContainsKey(_key))
        {
            requestDelayD[_key]++;
        }
        else
        {
            requestDelayD.Add(_key, 1);
        }
    }
    /// <summary>
    /// Table heartbeat delay histogram.
    /// </summary>
    void onNetWorkDelayTBH(IEvent et)
    {
        int delayTime = (int)et.data;
        int _key = covertTimeLevel(delayTime);
        if (heartBeatDelayT.ContainsKey(_key))
        {
            heartBeatDelayT[_key]++;
        }
        else
        {
            heartBeatDelayT.Add(_key, 1);
        }
    }
    /// <summary>
    /// Table request delay histogram.
    /// </summary>
    void onNetWorkDelayTBR(IEvent et)
    {
        int delayTime = (int)et.data;
        int _key = covertTimeLevel(delayTime);
        if (requestDelayT.ContainsKey(_key))
        {
            requestDelayT[_key]++;
        }
        else
        {
            requestDelayT.Add(_key, 1);
        }
    }
}
