/*
 * Routes DiamondWinnerHttpService responses into the Diamond Winner models and turns them into UI
 * events. Init attaches one handler for each DiamondWinnerServiceEvent to the service singleton's
 * own dispatcher. Each handler follows the same path. It hides the loading indicator (the exchange
 * handler skips this), then stops on network failure or a null response. On SUCCESS it decodes the
 * body, stores the result in the matching injected model, and dispatches a refresh on the context
 * dispatcher. Otherwise it shows a bad-network tip. Main-data and exchange responses arrive as
 * object arrays that carry extra request context, while the other three arrive as a bare
 * HttpResponseData.
 */
using ObdaVel.Json;
using ObdaVel.Main;
using UnityEngine;
using LitJson;
using ObdaVel.Http;
using ObdaVel.UI;
using ObdaVel.Lobby;
using ObdaVel.Public;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Utils;

namespace ObdaVel.DiamondWinner
{
    public class DiamondWinnerNetMsgProxy : IDiamondWinnerNetMsgProxy
    {
        /// <summary>
        /// Keys the service uses to dispatch each kind of response. _updateListener binds exactly
        /// one handler to each key.
        /// </summary>
        public enum DiamondWinnerServiceEvent
        {
            EVENT_RETURN_MAIN_DATA_SERVICE,
            EVENT_RETURN_All_USER_AWARD_DATA_SERVICE,
            EVENT_RETURN_EXCHANGE_REWARD_DATA_SERVICE,
            EVENT_RETURN_EXCHANGE_REWARD_RECORD_DATA_SERVICE,
            EVENT_RETURN_HELP_DATA_SERVICE
        }

        public DiamondWinnerNetMsgProxy()
        {
        }

        [Inject]
        public IDiamondWinnerMainModel m_mainModel
        {
            get;
            set;
        }

        [Inject]
        public IDianmondWinnerAllUserAwardModel m_userAwardModel
        {
            get;
            set;
        }

        [Inject]
        public IDianmondWinnerHelpModel m_helpModel
        {
            get;
            set;
        }

        [Inject]
        public IDianmondWinnerExchangeRewardRecordModel m_rewardRecordModel
        {
            get;
            set;
        }

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher
        {
            get;
            set;
        }

        [Inject(strange.extensions.context.api.ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher
        {
            get;
            set;
        }

        [Inject]
        public ISceneStatus m_sceneStaus
        {
            get;
            set;
        }

        /// <summary>
        /// Responses reach this proxy only after Init has run. The handlers use injected models, so
        /// Init belongs after injection.
        /// </summary>
        public void Init()
        {
            _updateListener(true);
        }

        private void _updateListener(bool toAdd)
        {
            // The service is a shared singleton, so these listeners receive responses for requests
            // made from anywhere. That includes the exchange request sent by
            // Click_Reward_Item_Command.
            DiamondWinnerHttpService tmpService = Pattern.Singleton<DiamondWinnerHttpService>.Instance;
            tmpService.dispatcher.UpdateListener(toAdd, DiamondWinnerServiceEvent.EVENT_RETURN_MAIN_DATA_SERVICE, _onCompleteMainData);
            tmpService.dispatcher.UpdateListener(toAdd, DiamondWinnerServiceEvent.EVENT_RETURN_All_USER_AWARD_DATA_SERVICE, _onCompleteAllUserAwardData);
            tmpService.dispatcher.UpdateListener(toAdd, DiamondWinnerServiceEvent.EVENT_RETURN_EXCHANGE_REWARD_DATA_SERVICE, _onCompleteExchangeRewardData);
            tmpService.dispatcher.UpdateListener(toAdd, DiamondWinnerServiceEvent.EVENT_RETURN_EXCHANGE_REWARD_RECORD_DATA_SERVICE, _onCompleteExchangeRewardRecordData);
            tmpService.dispatcher.UpdateListener(toAdd, DiamondWinnerServiceEvent.EVENT_RETURN_HELP_DATA_SERVICE, _onCompleteHelpData);
        }

        private void _onCompleteMainData(IEvent evt)
        {
            // Loading is hidden before any check, so it clears even when the response is rejected
            // below.
            m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_SHOW_DATA_LOADING, false);

            // The payload is [response, refresh flag]. This hard cast throws on a payload that is
            // not an array, and the length check handles a short one.
            object[] param = (object[])evt.data;

            if (null == param || param.Length < 2)
            {
                return;
            }

            HttpResponseData data = param[0] as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(data))
            {
                return;
            }

            if (data == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }

            if (data.flag == HttpRespCode.SUCCESS)
            {
                DiamondWinnerMainData param1 = new DiamondWinnerMainData();
                // If decoding fails, the model keeps its previous data, but the refresh events
                // below still fire.
                if (param1.Decode(data.responseBody))
                {
                    m_mainModel.SetMainDatas(param1);
                }
              
                // param[1] must be a boxed bool, because this unboxing cast throws otherwise. Only
                // true makes the main view reload.
                if ((bool)param[1])
                {
                    m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_REFRESH_MAIN_VIEW);
                }

                //刷新牌桌
                if (m_sceneStaus.CurrentScene == SceneType.SCENE_TABLE)
                {
                    m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_REFRESH_TABLE_DIAMOND_NUM);
                }
            }
            else
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
            }            
        }

        private void _onCompleteAllUserAwardData(IEvent evt)
        {
            m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_SHOW_DATA_LOADING, false);

            // The payload here is the response itself. Any other type becomes null and is handled
            // by the null check below.
            HttpResponseData data = evt.data as HttpResponseData;

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(data))
            {
                return;
            }

            if (data == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }

            if (data.flag == HttpRespCode.SUCCESS)
            {
                JsonData responseObj = LitJson.JsonMapper.ToObject(data.responseBody);
                // Each "list" entry is stored as its ToString text. If "list" is missing, neither
                // the model nor the view is updated.
                List<JsonData> listData = JsonHelper.GetListFromObj(responseObj, "list");
                if (null != listData)
                {
                    DianmondWinnerAllUserAwardData userData = new DianmondWinnerAllUserAwardData();
                    for (int i=0; i<listData.Count; i++)
                    {                        
                        userData.content.Add(listData[i].ToString());
                    }                  

                    m_userAwardModel.SetAllUserAwardDatas(userData);
                    m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_REFRESH_ALL_USER_AWARD_VIEW);
                }

            }
            else
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
            }
           
        }

        private void _onCompleteExchangeRewardData(IEvent evt)
        {
            // No loading hide here. The payload is [response, ExchangeData, DiamondMainItemType],
            // and a payload that is not an array makes datas null, so datas[0] throws.
            object[] datas = evt.data as object[];

            HttpResponseData data = datas[0] as HttpResponseData;

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(data))
            {
                return;
            }

            if (data == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }

            if (data.flag == HttpRespCode.SUCCESS)
            {
                DianmondWinnerRewardData rewardData = new DianmondWinnerRewardData();
                if (rewardData.Decode(data.responseBody))
                {
                    // An empty errorMsg means the exchange succeeded. A non-empty one goes to the
                    // tip in the else branch, and the local balance is left unchanged.
                    if (string.IsNullOrEmpty(rewardData.m_errorMsg))
                    {
                        ExchangeData itemData = datas[1] as ExchangeData;

                        // 获取兑换icon
                        rewardData.m_imgUrl = itemData.m_img_url;

                        // Reward types of 3 or below open the success view. Higher types skip the
                        // view but still take part in the balance update below.
                        if (rewardData.type <= 3)
                        {
                            m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_OPEN_REARD_SUCCESS_VIEW, rewardData);
                        }
                        DiamondMainItemType itemType = (DiamondMainItemType)datas[2];
                        ulong diamondNum = m_mainModel.GetDiamondNumByItemType(itemType);

                        // For example, a balance of 10 with m_need 3 becomes 7. Convert.ToUInt64
                        // throws on a negative m_need, and since the subtraction is unsigned, a
                        // cost above the balance would wrap unless the code runs in a checked
                        // context.
                        diamondNum -= System.Convert.ToUInt64(itemData.m_need);

                        m_mainModel.SetDiamondNumByItemType(diamondNum, itemType);
                        // A refresh value of 1 fetches the main data again (with the refresh flag
                        // set to true) and the all-user award list. Any other value only redraws
                        // the main view from the balance just set locally.
                        bool isRefresh = rewardData.m_refresh == 1;
                        if (isRefresh)
                        {
                            Pattern.Singleton<DiamondWinnerHttpService>.Instance.RequestDiamondWinnerMainDatas(true);
                            Pattern.Singleton<DiamondWinnerHttpService>.Instance.ReqestAllUserAwardDatas();
                        }
                        else
                        {
                            m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_REFRESH_MAIN_VIEW);
                        }

                        //刷新牌桌
                        if (m_sceneStaus.CurrentScene == SceneType.SCENE_TABLE)
                        {
                            m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_REFRESH_TABLE_DIAMOND_NUM);
                        }
                    }
                    else
                    {
                        // The server's error text is shown exactly as received.
                        TipsHelper.Instance.ShowTips(rewardData.m_errorMsg, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
                    }
                }
            }
            else
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
            }
           
        }

        private void _onCompleteExchangeRewardRecordData(IEvent evt)
        {
            m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_SHOW_DATA_LOADING, false);

            HttpResponseData data = evt.data as HttpResponseData;

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(data))
            {
                return;
            }

            if (data == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }

            if (data.flag == HttpRespCode.SUCCESS)
            {
                // The record list comes from "list" inside the body. If that key is missing, the
                // record model is not replaced and no refresh event is sent.
                JsonData responseObj = LitJson.JsonMapper.ToObject(data.responseBody);

                List<JsonData> listData = JsonHelper.GetListFromObj(responseObj, "list");

                if (null != listData)
                {        
                    List<DianmondWinnerExchangeRewardRecordData> rewardData = new List<DianmondWinnerExchangeRewardRecordData>();
                    for (int i=0; i<listData.Count; i++)
                    {
                        DianmondWinnerExchangeRewardRecordData tmpData = new DianmondWinnerExchangeRewardRecordData();

                        // Each entry is turned back into JSON text before decoding, because this
                        // Decode call takes a string. Entries that fail to decode are skipped.
                        if (tmpData.Decode(LitJson.JsonMapper.ToJson(listData[i])))
                        {
                            // Every record gets the token icon from whatever main data the model
                            // holds at this moment.
                            tmpData.m_iconUrl = m_mainModel.GetMainDatas().m_cicon;
                            rewardData.Add(tmpData);
                        }
                    }

                    m_rewardRecordModel.SetAllRewardRecord(rewardData);
                    m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_REFRESH_REWARD_RECORD_VIEW);
                }
            }
            else
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
            }
           
        }

        private void _onCompleteHelpData(IEvent evt)
        {
            m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_SHOW_DATA_LOADING, false);

            HttpResponseData data = evt.data as HttpResponseData;

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(data))
            {
                return;
            }

            if (data == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }

            // Unlike the other handlers, a flag other than SUCCESS here shows no tip and changes
            // nothing.
            if (data.flag == HttpRespCode.SUCCESS)
            {
                JsonData responseObj = LitJson.JsonMapper.ToObject(data.responseBody);
                // The help body is parsed as a top-level array, whereas the other lists are read
                // from a "list" key.
                List<object> listData = JsonHelper.GetList(responseObj);

                if (null != listData)
                {
                    List<DianmondWinnerHelpData> helpData = new List<DianmondWinnerHelpData>();
                    for (int i=0; i<listData.Count; i++)
                    {
                        DianmondWinnerHelpData tmpData = new DianmondWinnerHelpData();

                        // This cast throws if an element is not a JsonData. Elements that fail to
                        // decode are left out of helpData.
                        if (tmpData.Decode((JsonData)listData[i]))
                        {
                            helpData.Add(tmpData);
                        }
                    }

                    m_helpModel.SetHelpDatas(helpData);
                    m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.EVENT_REFRESH_HELP_VIEW);
                }
            }

        }

        /// <summary>
        /// Checks that the payload holds at least three entries, then forwards the same array
        /// unchanged as CMD_DIAMOND_PLAYING_CARDS_COUNT on the context dispatcher.
        /// </summary>
        private void _diamondWinnerPlayingCardsCount(IEvent evt)
        {
            object[] data = (object[])evt.data;

            if (null == data || data.Length < 3)
            {
                return;
            }
            
            m_globalDispatcher.Dispatch(ObdaVel.Main.DiamondWinnerEvent.CMD_DIAMOND_PLAYING_CARDS_COUNT, data);
        }
    }
}
