/*
 * Drives the pay-gift activity. SendGetActivityDataReq fills the model's gift list from a bundled
 * JSON resource and dispatches Event_PayGift_View. onComplete parses an HTTP response into the
 * model's package-id map and starts a countdown for each gift that has a rest time. Each countdown
 * tick lowers the gift's rest time, writes it into the model and calls compare, which shows a
 * lobby popup or a table tip when the tracked gift reaches 300 or 0. The tracked gift comes from
 * the last Event_Remind_Event, so Init must run before any reminder can appear.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.command.impl;
using LitJson;
using Gaple;
using ObdaVel.Json;
using ObdaVel.Public;
using ObdaVel.UI.CommonPopUp;
namespace ObdaVel.Lobby
{
    public class PayGiftActivityController : IPayGiftActivityController
    {
        /// <summary>
        /// Gift from the most recent remind event; compare does nothing while it is null and reacts
        /// only to countdowns with the same package id.
        /// </summary>
        HttpPayGiftData ControllerPayData;
        /// <summary>
        /// Reused for each response: onComplete clears and refills it, then hands it to the model
        /// and dispatches it.
        /// </summary>
        List<HttpPayGiftData> data = new List<HttpPayGiftData>();
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject]
        public IPayGiftModel m_model { get; set; }

        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        public void Init()
        {
            // Subscribes Remind on the cross-context dispatcher; without this ControllerPayData
            // stays null and no reminder is ever shown.
            _updateListener();
        }
        public void _updateListener()
        {
            dispatcher.UpdateListener(true, PayGiftActivityEvent.Event_Remind_Event, Remind);
        }
        void Remind(IEvent evt)
        {
            HttpPayGiftData pay = evt.data as HttpPayGiftData ;
            ControllerPayData = pay;
        }

        /// <summary>
        /// Called on every countdown tick with the new rest time as i. Example: a tracked gift
        /// counting down from 302 reaches i = 300 on its second tick, which shows the lobby popup
        /// or the table tip; at i = 0 the lobby gets the reward popup instead. Any other value, or
        /// a different package id, does nothing.
        /// </summary>
        void compare(HttpPayGiftData pay,int i )
        {
           
            if (ControllerPayData == null)
            {
                return;
            }
            
            if (ControllerPayData.m_package_id == pay.m_package_id)
            {
                if (i == 300)
                {
                    if (_gSceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
                    {

                        PopParam k = new PopParam();
                        string js = Language.Instance.getStringWithKey("limit_time_pay.limit_time_act_start_before_five_minute_native_push_title");
                        k.title = Language.Instance.getStringWithKey("limit_time_pay.limit_time_act_start_before_five_minute_native_push_title");
                        k.content = Language.Instance.getStringWithKey("limit_time_pay.limit_time_act_start_before_five_minute_native_push_content");
                        k.MiddleBtnText = "Lanjut";
                        CommonPopHelper.Instance.ShowCommonPopUp(k);
                    }
                    if (_gSceneStatus.CurrentScene == SceneType.SCENE_TABLE)
                    {
                        TipsHelper.Instance.ShowTips("Paket pembelian besar sudah siap. Ayo rebut yuk!", CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);

                    }

                }
                if (i == 0)
                {
                    if (_gSceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
                    {
                        // Loads the popup prefab and registers its view with the context before
                        // the event carrying the PopParam is dispatched.
                        GameObject imabkabce = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Common_PopUp_Imbalan_Name, PrefabName.Help_PopUp_Imbalan_Path, ResourceType.Dynamic, true) as GameObject;
                        CommonPopView views = imabkabce.GetComponent<CommonPopView>() as CommonPopView;
                        m_context.AddView(views);

                        PopParam k = new PopParam();
                        k.title = Language.Instance.getStringWithKey("limit_time_pay.limit_time_act_has_start_native_push_title");
                        k.content = Language.Instance.getStringWithKey("limit_time_pay.limit_time_act_has_start_native_push_content");
                        k.MiddleBtnText = "Lanjut";
                        k.leftDelegate = null;
                        dispatcher.Dispatch( PayGiftActivityEvent.Event_PayGift_Pop_Imbalan_Event,k);

                    }
                    if (_gSceneStatus.CurrentScene == SceneType.SCENE_TABLE)
                    {
                        TipsHelper.Instance.ShowTips("Paket pembelian besar sudah siap. Ayo rebut yuk!", CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);

                    }

                }
            }
        }

         public void RequestPay_GiftData()//请求礼包
        {
            SendGetActivityDataReq();
        }
       
        void onComplete(ObdaVel.Http.HttpResponseData response)
        {
            // Loading is hidden before the try block, so it disappears on every outcome, including
            // network failure and parse exceptions.
            dispatcher.Dispatch(PayGiftActivityEvent.Event_Hide_Loading);

            try
            {
                if (Utils.HttpTipsHelper.ChekHttpRespNetworkFailed(response))
                    return;
                if ((response.flag == ObdaVel.Http.HttpRespCode.SUCCESS))
                {
                    JsonData jd = JsonMapper.ToObject(response.responseBody);
                    if (jd != null)
                    {
                        string key = "option";
                        List<JsonData> proDatas = JsonHelper.GetListFromObj(jd, key, null);
                        // The model map and the local list are both cleared before refilling, so
                        // gifts missing from this response drop out.
                        m_model.Clear();
                        data.Clear();

                        for (int i = 0; i < proDatas.Count; i++) 
                        {
                            HttpPayGiftData httpData = new HttpPayGiftData();
                            // A gift whose Decode fails is still added and is only logged.
                            bool bRet = httpData.Decode(proDatas[i]);
                            data.Add(httpData);
                            if (!bRet)
                            {
                                TFDebugLog.Error("RequestPay_Gift::_saveDatas decode is error");
                            }

                           
                        }
                        
                        m_model.AddRankDataByRankType(data);
                        for (int i = 0; i < data.Count; i++)
                        {
                            // A rest time of -1 starts no countdown, and restTime also skips 0, so
                            // only other values get a timer.
                            if (data[i].m_restTime != -1)
                            {

                                restTime (data[i]);
                            }


                          
                        }

                        // The list is wrapped in an object array as the event payload;
                        // PayGiftMediator ignores the payload and reads m_HttpPayGiftData from the
                        // model.
                        object[] objs = new object[] { data };
                        dispatcher.Dispatch(PayGiftActivityEvent.Event_PayGift_View,objs);
                    }
                }
            }
            catch (System.Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }
        /// <summary>
        /// Registers a timer under the gift's box name. The first callback lowers the captured
        /// gift's rest time by one, writes the new value into the model and passes it to compare;
        /// the second callback requests the data again.
        /// </summary>
        void restTime(HttpPayGiftData payTypr)
        {      

            if (payTypr.m_restTime == 0)
            {
                return;
            }
                           TimerManager.Instance.Register(payTypr.m_giftBoxName, payTypr.m_restTime, 1, (time) =>
                           {
                               m_model.SetPayGiftRestTime(payTypr.m_package_id, --payTypr.m_restTime);

                               compare(payTypr, payTypr.m_restTime);

                           }, () =>
                               {
                                   SendGetActivityDataReq();

                           });
         
        }
        void PayTypeCountDown(int i)
        {


        }
        /// <summary>
        /// Replaces the model's gift list, but not its package-id map, with entries from the
        /// TestData/PayGiftData resource under success.option. It forces package 40003 to a rest
        /// time of 5, then dispatches Event_PayGift_View without a payload, and starts no timers.
        /// </summary>
        void CreateTestData()
        {
            TextAsset ta = Resources.Load<TextAsset>("TestData/PayGiftData");
            JsonData jd = JsonMapper.ToObject(ta.text);
            JsonData result = jd["success"]["option"];
            m_model.m_HttpPayGiftData = new List<HttpPayGiftData>();

            for (int i = 0; i < result.Count; i++)
            {
                HttpPayGiftData httpData = new HttpPayGiftData();
                httpData.Decode(result[i]);
                
                if (httpData.m_package_id == 40003)
                {
                    httpData.m_restTime = 5;
                }

                m_model.m_HttpPayGiftData.Add(httpData);
            }


            dispatcher.Dispatch(PayGiftActivityEvent.Event_PayGift_View);
        }
        public void SendGetActivityDataReq()
        {
            // Fills the gift list from the bundled resource rather than sending an HTTP request;
            // the countdown's second callback also ends up here.
            CreateTestData();
        }




    }
    /// <summary>
    /// Command that opens the pay-gift pool view when it is executed.
    /// </summary>
    public class PayGiftCommand : EventCommand
    {
        [Inject]
        public IDialogPoolManager dialogPoolManager { get; set; }

        public override void Execute()
        {
             dialogPoolManager.OpenView(PoolViewType.PayGift_View);
        }
    }
}
