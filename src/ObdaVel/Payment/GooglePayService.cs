using System;
using System.Collections.Generic;
using Gaple;
using LitJson;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Pattern;
using UnityEngine;

namespace ObdaVel.Payment
{
    /// <summary>
    /// Google Play in-app billing through the Android activity's pay helper. A purchase first
    /// places a pre-order with the payment server; the device then buys the market product with
    /// the order id attached. The chips are credited by the server's store-buy notice, not here.
    /// </summary>
    public class GooglePayService
    {
        /// <summary>
        /// The device's answer when the purchase was paid; any other answer means not paid.
        /// </summary>
        private const int PURCHASE_PAID = 0;

        private static GooglePayService s_instance;

        private AndroidJavaObject m_payHelper;

        public static GooglePayService GetInstance()
        {
            if (null == s_instance)
            {
                s_instance = new GooglePayService();
            }
            return s_instance;
        }

        /// <summary>
        /// Connects to the device's billing once per session.
        /// </summary>
        public void Init()
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                m_payHelper = activity.Call<AndroidJavaObject>("GetGooglePayHelper", new object[0]);
                m_payHelper.Call("Init", new object[0]);
            }
            catch (Exception ex)
            {
                m_payHelper = null;
                TFDebugLog.Error("GooglePayService Init Exception.");
                TFDebugLog.Exception(ex);
            }
        }

        /// <summary>
        /// goodCfg holds the order fields StoreSmsPayCommand fills in; "marketProductID" is the
        /// product the device buys.
        /// </summary>
        public void Pay(Dictionary<string, string> goodCfg)
        {
            if (null == m_payHelper)
            {
                Init();
                if (null == m_payHelper)
                {
                    return;
                }
            }
            Singleton<PaymentService>.Instance.RequestPreOrderInfo(goodCfg, (HttpResponseData responseData) =>
            {
                if (null == responseData || responseData.flag != HttpRespCode.SUCCESS)
                {
                    TFDebugLog.Error("GooglePayService Pay: pre-order failed.");
                    return;
                }
                string orderId = string.Empty;
                string productId = goodCfg.ContainsKey("marketProductID") ? goodCfg["marketProductID"] : string.Empty;
                try
                {
                    orderId = JsonHelper.GetStringFromObj(JsonMapper.ToObject(responseData.responseBody), "order_id", string.Empty);
                    int ret = m_payHelper.Call<int>("Purchase", new object[] { productId, orderId });
                    if (PURCHASE_PAID != ret)
                    {
                        TFDebugLog.Info("GooglePayService Pay: order ", orderId, " not paid, code ", ret);
                    }
                }
                catch (Exception ex)
                {
                    TFDebugLog.Error("GooglePayService Purchase Exception. order: ", orderId);
                    TFDebugLog.Exception(ex);
                }
            });
        }
    }
}
