/*
 * Holds one payment channel entry decoded from a server JSON object, with each field named by a
 * type prefix: n for int, c for text, e for enum. Decode reads every key unconditionally, with 0
 * or empty text as the fallback. It returns false on null or non-object input and on any
 * exception, which it logs.
 */
using System;
using ObdaVel.Json;
using LitJson;
using Gaple;


public class PayChannelData:JsonInterface
{
    public int nPayId = 0;
    public PayType ePayType = PayType.PaySms;   // 支付渠道类型
    public string cPayName = string.Empty;
    public int nImgid = 0;
    public int nGoodsType = 0;
    public int nModelType = 0;
    public int nAcCode = 0;
    public int nAc2Code = 0;
    public string cAcUrl = string.Empty;
    public int nDiscount = 0;
    public string cVersion = string.Empty;
    public int nLabelType = 0;
    public PayChannelData()
    {
        this.Clear();
    }
    
    public void Clear()
    {
        nPayId = 0;
        ePayType = PayType.PaySms;
        cPayName = string.Empty;
        nImgid = 0;
        nGoodsType = 0;
        nModelType = 0;
        nAcCode = 0;
        nAc2Code = 0;
        cAcUrl = string.Empty;
        nDiscount = 0;
        cVersion = string.Empty;
        nLabelType = 0;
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
            
            key = "pay_id";
            nPayId = JsonHelper.GetIntFromObj(jobj, key, 0);
            
            key = "pay_type";
            // The integer is cast to PayType with no range check, so an unknown code keeps its
            // number instead of failing.
            ePayType = (PayType)JsonHelper.GetIntFromObj(jobj, key, 0);
            
            key = "pay_name";
            cPayName = JsonHelper.GetStringFromObj(jobj, key, string.Empty);
            
            key = "image_id";
            nImgid = JsonHelper.GetIntFromObj(jobj, key, 0);
            
            key = "goods_type";
            nGoodsType = JsonHelper.GetIntFromObj(jobj, key, 0);
            
            key = "model_type";
            nModelType = JsonHelper.GetIntFromObj(jobj, key, 0);
            
            key = "ac_code";
            nAcCode = JsonHelper.GetIntFromObj(jobj, key, 0);
            
            key = "ac_code2";
            nAc2Code = JsonHelper.GetIntFromObj(jobj, key, 0);
            
            key = "ac_url";
            cAcUrl = JsonHelper.GetStringFromObj(jobj, key, string.Empty);
            
            key = "has_discount";
            // The has_discount key is read into nDiscount as an integer; MerchantData keeps the
            // same key in m_has_discount.
            nDiscount = JsonHelper.GetIntFromObj(jobj, key, 0);
            
            key = "version";
            cVersion = JsonHelper.GetStringFromObj(jobj, key, string.Empty);
            
            key = "label_type";
            nLabelType = JsonHelper.GetIntFromObj(jobj, key, 0);
          
            return true;
        }
        catch (Exception ex)
        {
            // Fields read before the exception keep their new values, and the method returns
            // false.
            string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";
            
            TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", msg);
        }
        
        return false;
    }
}
