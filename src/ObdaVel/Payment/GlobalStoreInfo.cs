/*
 * Holds the store's payment-merchant data. MerchantData is filled from a server JSON object by
 * Decode, can be copied with its copy constructor, and can be compared field by field with
 * Compare. MerchantDataCompare sorts lists of it by pay type. GetPayTypeByMerchant maps a merchant
 * kind to the pay-method group it falls under. StoreDiscountData and StoreGoodsProfile are small
 * holders whose constructors reset them through Clear to the chip goods type and the Google Play
 * merchant.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Gaple;

using ObdaVel.Json;


namespace ObdaVel.Payment
{
    public class StoreDiscountData
    {
        private StoreGoodsType m_goods_type;
        private StoreMerchantType m_payMerchant;  
        private int m_pay_max_discount;   
        private int m_last_time;
        private bool m_isFirstPay;

        public StoreDiscountData()
        {
            this.Clear();
        }

        public void Clear()
        {
            m_goods_type = StoreGoodsType.GOODS_TYPE_CHIP;
            m_payMerchant = StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY;
            m_pay_max_discount = 0;
            m_last_time = 0;
            m_isFirstPay = false;
        }
    }

    /// <summary>
    /// Orders merchants by ascending m_pay_type using the enum's CompareTo, for example with
    /// List.Sort. Merchants with equal pay types compare as 0, so this comparer does not fix their
    /// relative order.
    /// </summary>
    public class MerchantDataCompare : IComparer<MerchantData>
    {
        public int Compare(MerchantData a1, MerchantData a2)
        {
            return a1.m_pay_type.CompareTo(a2.m_pay_type);
        }
    }

    public class MerchantData:JsonInterface
    {
        public StoreMerchantType m_payMerchant = StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY;                // 商家类型
        public StorePayType m_pay_type = StorePayType.PAY_TYPE_GOOGLE_PLAY;                       // 支付方式
        public StoreGoodsType m_goods_type = StoreGoodsType.GOODS_TYPE_CHIP;           // 道具类型

        public string m_pay_name = string.Empty;   // 支付方式
        public int m_image_id = 0;                  // 商家头像ID

        public int m_has_discount = 0;              // 是否存在折扣
        public int m_model_type = 1;                // 魔改类型, 0==>网页形式; 1==>传统方式
        public string m_ImgUrl = string.Empty;
        public string m_imgUrl2 = string.Empty;
        public int m_pageCode = 0;
        public int m_pageParam2 = 0;

        public MerchantData(){Clear();}

        /// <summary>
        /// Copies every field of other one by one. When a field is added, keep this list in step
        /// with Clear, Decode and Compare.
        /// </summary>
        public MerchantData(MerchantData other)
        {
            m_payMerchant = other.m_payMerchant;
            m_pay_type = other.m_pay_type;
            m_goods_type = other.m_goods_type;
            m_pay_name = other.m_pay_name;
            m_image_id = other.m_image_id;
            m_has_discount = other.m_has_discount;
            m_model_type = other.m_model_type;
            m_ImgUrl = other.m_ImgUrl;
            m_imgUrl2 = other.m_imgUrl2;
            m_pageCode = other.m_pageCode;
            m_pageParam2 = other.m_pageParam2;
		}

        public override void Clear()
        {
            m_payMerchant = StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY;
            m_pay_type = StorePayType.PAY_TYPE_GOOGLE_PLAY;
            m_goods_type = StoreGoodsType.GOODS_TYPE_CHIP;

            m_pay_name = string.Empty;
            m_image_id = 0;

            m_has_discount = 0;
            m_model_type = 1;
            m_ImgUrl = string.Empty;
            m_imgUrl2 = string.Empty;
            m_pageCode = 0;
            m_pageParam2 = 0;
        }

        // 请求的商家项来源于服务器
        public override bool Decode(JsonData data)
        {
            try
            {
                // Returns false without touching any field when data is null or is not a JSON
                // object, so the previous values survive.
                if (null == data || !data.IsObject)
                {
                    return false;
                }

                // Unlike GoodsBaseData.Decode, this assigns every field whether or not its key is
                // present, passing 0 or empty text as the fallback. A missing model_type therefore
                // leaves m_model_type at 0, not the 1 that Clear sets. The integer codes are cast
                // straight to the enums with no range check.
                m_payMerchant = (StoreMerchantType)JsonHelper.GetIntFromObj(data, "pay_id", 0);
                m_pay_type = (StorePayType)JsonHelper.GetIntFromObj(data, "pay_type", 0);
                m_goods_type = (StoreGoodsType)JsonHelper.GetIntFromObj(data, "goods_type", 0);
                m_pay_name = JsonHelper.GetStringFromObj(data, "pay_name", string.Empty);
                m_image_id = JsonHelper.GetIntFromObj(data, "image_id", 0);
                m_has_discount = JsonHelper.GetIntFromObj(data, "has_discount", 0);
                m_model_type = JsonHelper.GetIntFromObj(data, "model_type", 0);
                m_pageCode = JsonHelper.GetIntFromObj(data, "ac_code", 0);
                m_pageParam2 = JsonHelper.GetIntFromObj(data, "ac_code2", 0);
                m_ImgUrl = JsonHelper.GetStringFromObj(data, "ac_url", string.Empty);
                m_imgUrl2 = JsonHelper.GetStringFromObj(data, "text_url", string.Empty);

                return true;
            }
            catch (Exception ex)
            {
                // On any exception, the fields already read keep their new values and the rest
                // keep their old ones; the method logs the message and returns false.
                string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";
                
                TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", msg);
            }

            return false;
        }

        /// <summary>
        /// Groups merchants into pay methods. BCA and BERSAMA give PAY_TYPE_BANK, GOOGLEPLAY gives
        /// PAY_TYPE_GOOGLE_PLAY, and SEVELIN, SMARTFREN and XLHRN give PAY_TYPE_CARD. Any other
        /// value, including a cast code outside the enum, falls through to PAY_TYPE_SMS.
        /// </summary>
        public static StorePayType GetPayTypeByMerchant( StoreMerchantType merchentType)
        {
            if(merchentType == StoreMerchantType.STORE_MERCHANT_TYPE_BCA || merchentType == StoreMerchantType.STORE_MERCHANT_TYPE_BERSAMA)
            {
                return StorePayType.PAY_TYPE_BANK;
            }
            else if(merchentType == StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY)
            {
                return StorePayType.PAY_TYPE_GOOGLE_PLAY;
            }
            else if(merchentType == StoreMerchantType.STORE_MERCHANT_TYPE_SEVELIN || merchentType == StoreMerchantType.STORE_MERCHANT_TYPE_SMARTFREN || merchentType == StoreMerchantType.STORE_MERCHANT_TYPE_XLHRN)
            {
                return StorePayType.PAY_TYPE_CARD;
            }

            return StorePayType.PAY_TYPE_SMS;
        }

        /// <summary>
        /// Derives the pay method from this merchant's m_payMerchant rather than from the decoded
        /// m_pay_type, so the two can differ when the server sends codes that don't match.
        /// </summary>
        public StorePayType GetPayTypeByMerchant()
        {
            return GetPayTypeByMerchant(this.m_payMerchant);
        }

        /// <summary>
        /// Value equality over all eleven fields, with strings compared by content. Two merchants
        /// decoded from the same JSON compare true even though they are separate objects.
        /// </summary>
        public bool Compare(MerchantData other)
        {
            return (this.m_payMerchant == other.m_payMerchant &&
                    this.m_pay_type == other.m_pay_type &&
                    this.m_goods_type == other.m_goods_type &&
                    this.m_pay_name == other.m_pay_name &&
                    this.m_image_id == other.m_image_id &&
                    this.m_has_discount == other.m_has_discount && 
					this.m_model_type == other.m_model_type && 
					this.m_pageCode == other.m_pageCode && 
					this.m_pageParam2 == other.m_pageParam2 && 
					this.m_ImgUrl == other.m_ImgUrl && 
					this.m_imgUrl2 == other.m_imgUrl2);
        }
        
    }
    
    /// <summary>
    /// Pairs one goods kind with a pay method and a merchant. The constructor calls Clear, which
    /// sets chip, Google Play pay and the Google Play merchant.
    /// </summary>
    public class StoreGoodsProfile
    {
        public StoreGoodsType m_goodsType;
        public StorePayType m_payType;
        public StoreMerchantType m_merchantType;
        
        public StoreGoodsProfile()
        {
            Clear();
        }
        
        public void Clear()
        {
            m_goodsType = StoreGoodsType.GOODS_TYPE_CHIP;
            m_payType = StorePayType.PAY_TYPE_GOOGLE_PLAY;
            m_merchantType = StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY;
        }
    }
}
