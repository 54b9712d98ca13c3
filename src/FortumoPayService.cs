using System;
using System.Collections.Generic;
using Gaple;
using LitJson;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Pattern;
using ObdaVel.Payment;
using UnityEngine;

/// <summary>
/// Fortumo carrier (SMS) billing through the Android activity's pay helper. A purchase first places
/// a pre-order with the payment server; the device then sends the paid SMS for the goods' service
/// with the order id attached. The chips are credited by the server's store-buy notice, not here.
/// </summary>
public class FortumoPayService
{
    /// <summary>
    /// The device's answer when the purchase was paid; any other answer means not paid.
    /// </summary>
    private const int PURCHASE_PAID = 0;

    private static FortumoPayService s_instance;

    public static FortumoPayService GetInstance()
    {
        if (null == s_instance)
        {
            s_instance = new FortumoPayService();
        }
        return s_instance;
    }

    /// <summary>
    /// goodCfg holds the order fields StoreSmsPayCommand fills in; "serviceId" and "inAppSecret"
    /// name the Fortumo service, "name" and "money" the goods shown on the SMS.
    /// </summary>
    public void Pay(Dictionary<string, string> goodCfg)
    {
        Singleton<PaymentService>.Instance.RequestPreOrderInfo(goodCfg, (HttpResponseData responseData) =>
        {
            if (null == responseData || responseData.flag != HttpRespCode.SUCCESS)
            {
                TFDebugLog.Error("FortumoPayService Pay: pre-order failed.");
                return;
            }
            string orderId = string.Empty;
            try
            {
                orderId = JsonHelper.GetStringFromObj(JsonMapper.ToObject(responseData.responseBody), "order_id", string.Empty);
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject payHelper = activity.Call<AndroidJavaObject>("GetFortumoPayHelper", new object[0]);
                int ret = payHelper.Call<int>("Purchase", new object[] {
                    _GetVal(goodCfg, "serviceId"), _GetVal(goodCfg, "inAppSecret"),
                    _GetVal(goodCfg, "name"), _GetVal(goodCfg, "money"), orderId });
                if (PURCHASE_PAID != ret)
                {
                    TFDebugLog.Info("FortumoPayService Pay: order ", orderId, " not paid, code ", ret);
                }
            }
            catch (Exception ex)
            {
                TFDebugLog.Error("FortumoPayService Purchase Exception. order: ", orderId);
                TFDebugLog.Exception(ex);
            }
        });
    }

    private static string _GetVal(Dictionary<string, string> order, string key)
    {
        return order.ContainsKey(key) ? order[key] : string.Empty;
    }
}
