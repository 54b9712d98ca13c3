/*
 * Extends GoodsBaseData with chip-shop details: first-pay and last-item flags, a special-offer
 * type, image and original price, a bankruptcy time, a service id and an in-app secret. Decode
 * first runs the base decode on the same object, then reads its own keys only when they are
 * present, so missing keys keep their current values. PayHistoryData, in the same file, holds one
 * past order and reads all its keys unconditionally.
 */
using System;
using LitJson;
using Gaple;

using ObdaVel.Payment;
using ObdaVel.Json;

public class PayChipData : GoodsBaseData
{
    public bool m_isFirstPayDisItem = false;
    public int m_leftTimeOfBankruptcy = 0;
    public bool m_isLast = false;
    public int m_specOfferType = 0;
    public string m_specOfferImg = string.Empty;
    public string m_specOfferOrigPrice = string.Empty;
    public string m_serviceId = string.Empty;
    public string m_inAppSecret = string.Empty;

    public PayChipData()
    {
        // The base constructor has already reset the base fields; this call resets them again
        // along with the chip fields.
        this.Clear();
    }

    public void Clear()
    {
        // Runs the base reset first, so the inherited goods fields return to their defaults too.
        base.Clear();
        m_isFirstPayDisItem = false;
        m_leftTimeOfBankruptcy = 0;
        m_isLast = false;
        m_specOfferType = 0;
        m_specOfferImg = string.Empty;
        m_specOfferOrigPrice = string.Empty;
        m_serviceId = string.Empty;
        m_inAppSecret = string.Empty;
    }

    // 请求到的道具可以从JsonData进行聚合.
    public override bool Decode(JsonData data)
    {
        try
        {
            if (null == data || !data.IsObject)
            {
                return false;
            }

            // Decoding continues whatever base.Decode returns. If the base logs a failure, this
            // method still reads the chip keys and can return true. The null and object check
            // above keeps bad input from reaching this point.
            base.Decode(data);

            string key = "is_firstpay";
            if (data.Keys.Contains(key))
            {
                // Any nonzero integer sets true and 0 sets false; when the key is absent the flag
                // keeps its current value. is_last below works the same way.
                m_isFirstPayDisItem = (0 == JsonHelper.GetIntFromObj(data, key, 0)) ? false : true;
            }

            key = "is_last";
            if (data.Keys.Contains(key))
            {
                m_isLast = (0 == JsonHelper.GetIntFromObj(data, key, 0)) ? false : true;
            }

            key = "special";
            if (data.Keys.Contains(key))
            {
                m_specOfferType = JsonHelper.GetIntFromObj(data, key, 0);
            }

            key = "specialImg";
            if (data.Keys.Contains(key))
            {
                m_specOfferImg = JsonHelper.GetStringFromObj(data, key, string.Empty);
            }

            key = "original";
            if (data.Keys.Contains(key))
            {
                m_specOfferOrigPrice = JsonHelper.GetStringFromObj(data, key, string.Empty);
            }

            key = "bankruptTime";
            if (data.Keys.Contains(key))
            {
                m_leftTimeOfBankruptcy = JsonHelper.GetIntFromObj(data, key, 0);
            }

            key = "serviceId";
            if (data.Keys.Contains(key))
            {
                m_serviceId = JsonHelper.GetStringFromObj(data, key, string.Empty);
            }

            key = "secret";
            if (data.Keys.Contains(key))
            {
                m_inAppSecret = JsonHelper.GetStringFromObj(data, key, string.Empty);
            }

            return true;
        }
        catch (Exception ex)
        {
            string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";

            TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", msg);
        }

        return false;
    }

}

/// <summary>
/// Decodes one past order. Unlike PayChipData, every key is read whether it is present or not, so
/// each field is assigned its 0 or empty-text fallback when its key is missing.
/// </summary>
public class PayHistoryData : JsonInterface
{
    public int m_goods_id = 0;
    public string m_goods_price = string.Empty;
    public string m_goods_num = string.Empty;
    public int m_buy_discount = 0;
    /// <summary>
    /// The purchase time is stored as the text the server sends, with no parsing.
    /// </summary>
    public string m_buy_time = string.Empty;
    public int m_by_channel = 0;
    public int m_goods_type = 0;

    public PayHistoryData()
    {
        this.Clear();
    }

    public void Clear()
    {
        m_goods_id = 0;
        m_goods_price = string.Empty;
        m_goods_num = string.Empty;
        m_buy_discount = 0;
        m_buy_time = string.Empty;
        m_by_channel = 0;
        m_goods_type = 0;
    }

    public override bool Decode(JsonData jobj)
    {
        try
        {
            if (null == jobj || !jobj.IsObject)
            {
                return false;
            }

            string key;

            key = "goods_id";
            m_goods_id = JsonHelper.GetIntFromObj(jobj, key, 0);

            key = "goods_price";
            m_goods_price = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

            key = "buy_name";
            m_goods_num = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

            key = "buy_discount";
            m_buy_discount = JsonHelper.GetIntFromObj(jobj, key, 0);

            key = "buy_time";
            m_buy_time = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

            key = "image_id";
            m_by_channel = JsonHelper.GetIntFromObj(jobj, key, 0);

            key = "goods_type";
            m_goods_type = JsonHelper.GetIntFromObj(jobj, key, 0);

            return true;
        }
        catch (Exception ex)
        {
            // Fields read before the exception keep their new values and the rest keep their
            // previous ones; the method returns false.
            string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";

            TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", msg);
        }

        return false;
    }

}
