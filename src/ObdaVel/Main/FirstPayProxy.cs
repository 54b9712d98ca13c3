/*
 * Turns FirstPayService replies into model state and UI events. Init must run before any reply
 * arrives, because it subscribes two handlers on the service singleton's dispatcher: one for
 * award-data replies and one for claim confirmations. Both handlers stop when HttpTipsHelper
 * reports a network failure, and both catch and log any exception. A successful data reply is
 * decoded into FirstPayData, stored in the model and announced with EVENT_SWITCH_FIRST_PAY_BUTTON
 * on the cross-context dispatcher. A successful confirmation reply closes the first-pay button
 * with mode 2 and refreshes user info, the button and the store, whether the body is empty or
 * carries a server error text.
 */
using System;
using System.Collections.Generic;
using Gaple;
using Newtonsoft.Json;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Pattern;
using ObdaVel.Payment;
using ObdaVel.Utils;
using LitJson;
namespace ObdaVel.Main
{
    public class FirstPayProxy : IFristPayProxy
    {
        [Inject]
        public IFirstPayModel m_model { get; set; }
        [Inject(strange.extensions.context.api.ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossdispatcher { get; set; }
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_dispatcher { get; set; }


        public void Init()
        {
            //请求和确认领取触发这两种
            FirstPayService service = Singleton<FirstPayService>.Instance;
            // Calling Init more than once adds each handler again, so each reply would then be
            // handled that many times.
            service.dispatcher.AddListener(FirstPayEvent.CMD_DECODE_REQUEST_FIRSTPAY_REWARD_DATA, _eventRequestAwardData);
            service.dispatcher.AddListener(FirstPayEvent.CMD_DECODE_CONFIRM_GET_FIRST_PAY_AWARD, _eventConfirmGetAward);
        }

        /// <summary>
        /// 请求服务器返回数据结果
        /// </summary>
        /// <param name="evt"></param>
        void _eventRequestAwardData(IEvent evt)
        {
            try
            {
                object data = evt.data;
                // The as cast leaves null for any payload that is not an HttpResponseData.
                HttpResponseData httpAckData = data as HttpResponseData;
                if (HttpTipsHelper.ChekHttpRespNetworkFailed(httpAckData) == true)
                {
                    return;
                }

                if (httpAckData.flag == HttpRespCode.SUCCESS)
                {
                    // An empty JSON array body means there is no first-pay data; the reply is
                    // ignored and the model is left unchanged.
                    JsonData jData = JsonMapper.ToObject(httpAckData.responseBody);
                    if(jData.ToJson().Equals("[]"))
                    {
                        return;
                    }
                    FirstPayData firstPayData = new FirstPayData();
                    bool ret = firstPayData.Decode(jData);
                    // A failed decode leaves the model and the button untouched; only a successful
                    // decode replaces the award data.
                    if(ret == true)
                    {
                        m_model.SetAeward(firstPayData);
                        m_crossdispatcher.Dispatch(FirstPayEvent.EVENT_SWITCH_FIRST_PAY_BUTTON);
                    }
                }
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }


        void _eventConfirmGetAward(IEvent evt)
        {
            try
            {
                object data = evt.data;
                HttpResponseData httpAckData = data as HttpResponseData;
                if (HttpTipsHelper.ChekHttpRespNetworkFailed(httpAckData) == true)
                {
                    return;
                }

                if (httpAckData.flag == HttpRespCode.SUCCESS)
                {
                    // An empty body counts as a successful claim; any other text is treated as the
                    // server's error message.
                    if (httpAckData.responseBody.Equals(string.Empty))
                    {
                        // Mode 2 matches neither branch in ChooseCallbackByBtnType, so later
                        // button clicks dispatch nothing.
                        m_model.SetBtn(2);
                        m_crossdispatcher.Dispatch(PersonalCenterEvent.CMD_REQUEST_USER_INFO);
                        m_model.SetSwitchValue(FirstPaySwitch.CLOSED_BUTTON);
                        m_crossdispatcher.Dispatch(FirstPayEvent.EVENT_SWITCH_FIRST_PAY_BUTTON);
                        // The animation uses the model's reward list. A null list only logs an
                        // error, and the remaining refresh events still go out.
                        List<RewardInfo> reward = m_model.GetRewardImage();
                        if(reward != null)
                            RewardHelper.Instance.ShowRewardAnimation(reward);
                        else
                            TFDebugLog.Error("First pay proxy reward Image is null ! ");
                        m_crossdispatcher.Dispatch(FirstPayEvent.SHOW_CHANGE_WINDOW_BTN);
                        m_crossdispatcher.Dispatch(StoreEvent.CMD_Rrfresh_Goods_View_Event);
                    }
                    else
                    {
                        TFDebugLog.Error("Error: ", httpAckData.responseBody);
                        // The error path repeats the success steps except for the reward
                        // animation, so the button still closes when the server rejects the claim.
                        TipsHelper.Instance.ShowTips("Error: " + httpAckData.responseBody, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 4.0f);
                        m_model.SetBtn(2);
                        m_crossdispatcher.Dispatch(PersonalCenterEvent.CMD_REQUEST_USER_INFO);
                        m_model.SetSwitchValue(FirstPaySwitch.CLOSED_BUTTON);
                        m_crossdispatcher.Dispatch(FirstPayEvent.EVENT_SWITCH_FIRST_PAY_BUTTON);
                        m_crossdispatcher.Dispatch(FirstPayEvent.SHOW_CHANGE_WINDOW_BTN);
                        m_crossdispatcher.Dispatch(StoreEvent.CMD_Rrfresh_Goods_View_Event);
                    }
                }
                else
                {
                    // A non-success HTTP flag only shows the bad-network tip; the model and button
                    // stay as they were.
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);
                }
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }
    }

}
