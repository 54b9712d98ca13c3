/*
 * Reads a phone value, the chosen goods and an optional source from the event's object array and
 * builds a string map of product, price, merchant and user fields. The map then goes to the SMS
 * carrier service or the Google Play pay service, picked by the goods' merchant type. Any
 * exception along the way is logged and no payment starts.
 */
using System;
using System.Collections.Generic;
using Gaple;
using ObdaVel;
using ObdaVel.Payment;
using ObdaVel.Public;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;

/// <summary>
/// Fills in a payment parameter map from the selected goods and passes it to the Fortumo SMS or
/// Google Pay service, chosen by merchant type.
/// </summary>
public class StoreSmsPayCommand : EventCommand {
    /// <summary>
    /// The service instance is fetched once when the command is built and checked for null before
    /// use.
    /// </summary>
    private FortumoPayService m_fortumoPay = FortumoPayService.GetInstance();

    public override void Execute() {
        try {
            // Layout: [0] is the string stored as "phone", [1] is the PayChipData and [2], if
            // present, is the source.
            object[] data = evt.data as object[];
            string strPaymentUrl = data[0] as string;
            PayChipData goodData = data[1] as PayChipData;
            // "0" is the default source when no third argument is given.
            string strBiSource = "0";
            if(data.Length > 2) {
                // If the third entry is not a string, the as-cast gives null and the source entry
                // becomes null.
                strBiSource = data[2] as string;
            }

            Dictionary<string, string> goodCfg = new Dictionary<string, string>();
            // Numeric fields become strings by concatenation with an empty string.
            goodCfg["product_id"] = goodData.m_goods_id + "";
            goodCfg["buy_discount"] = goodData.getTotalDiscoutPercent() + "";
            goodCfg["product_price"] = goodData.m_goods_prices;
            goodCfg["product_type"] = (1) + "";
            goodCfg["marketProductID"] = goodData.m_marketProductID;
            goodCfg["by_merchant"] = ((Int32)goodData.m_by_merchant) + "";
            goodCfg["IAPId"] = "android.test.purchased";
            goodCfg["userId"] = GlobalUserBaseInfo.GetInstance().GetUserInfo().userID + "";
            goodCfg["serviceId"] = goodData.m_serviceId;
            goodCfg["inAppSecret"] = goodData.m_inAppSecret;
            goodCfg["m_img_id"] = goodData.m_img_id + "";

            // A null phone value is stored as an empty string.
            goodCfg["phone"] = strPaymentUrl ?? string.Empty;
            goodCfg["money"] = goodData.m_goods_prices;
            Int64 goodNum = goodData.getTotalGoodsNum();
            // The name is "Chip" followed by the formatted total goods count. A negative count
            // makes Convert.ToUInt64 throw, which the catch below logs.
            goodCfg["name"] = "Chip" + FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(goodNum));
            goodCfg["source"] = strBiSource;
            goodCfg["country"] = "INR";
            // Any merchant type that is not one of these SMS carriers or Google Pay starts no
            // payment.
            if(goodData.m_by_merchant == StoreMerchantType.STORE_MERCHANT_TYPE_FORTUMO_AIRCEL_SMS ||
                goodData.m_by_merchant == StoreMerchantType.STORE_MERCHANT_TYPE_FORTUMO_AIRTEL_SMS ||
                goodData.m_by_merchant == StoreMerchantType.STORE_MERCHANT_TYPE_FORTUMO_IDEA_SMS ||
                goodData.m_by_merchant == StoreMerchantType.STORE_MERCHANT_TYPE_FORTUMO_TATA_DOCOMO_SMS ||
                goodData.m_by_merchant == StoreMerchantType.STORE_MERCHANT_TYPE_FORTUMO_VODAFONE_SMS ||
                goodData.m_by_merchant == StoreMerchantType.STORE_MERCHANT_TYPE_FORTUMO_BSNL_SMS) {//fortumo
                if(m_fortumoPay != null) {
                    m_fortumoPay.Pay(goodCfg);
                }
            } else if(goodData.m_by_merchant == StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY) {//google pay
                ObdaVel.Payment.GooglePayService.GetInstance().Pay(goodCfg);
            }
        } catch(Exception ex) {
            // A null data array, a missing entry or a null goods object ends up here, and no pay
            // call is made.
            TFDebugLog.Exception(ex);
        }
    }
}
