namespace ObdaVel.Payment
{
    /// <summary>
    /// Store UI events; CMD_ names are requests to act, Event_ names report or trigger view
    /// updates.
    /// </summary>
    public enum StoreEvent
    {
        /// <summary>
        /// 打开商店界面
        /// </summary>
        CMD_Open_Store_View_Event,
        /// <summary>
        /// 关闭商店界面
        /// </summary>
        CMD_Close_Store_View_Event,
        /// <summary>
        /// 在Unity层关闭商店界面
        /// </summary>
        CMD_Exit_Store_View,
        /// <summary>
        /// 刷新商品
        /// </summary>
        CMD_Rrfresh_Goods_View_Event,
        /// <summary>
        /// 商店界面打开成功
        /// </summary>
        CMD_Entered_View,
        /// <summary>
        /// sms支付按钮点击事件
        /// </summary>
        CMD_Sms_Pay_Btn_Event,
        /// <summary>
        /// 点击渠道item
        /// </summary>
        CMD_CLICK_MERCHANT_ITEM,

        /// <summary>
        /// 刷新渠道
        /// </summary>
        Event_Refresh_Channel_View,
        /// <summary>
        /// 打开订单支付界面
        /// </summary>
        Event_Open_Pay_Dlg_Event,
        /// <summary>
        /// 拉取商店界面数据
        /// </summary>
        Event_Request_Store_Data,
        /// <summary>
        /// 刷新支付记录
        /// </summary>
        Event_Refresh_History_View_Event,
        /// <summary>
        /// 更新折扣
        /// </summary>
        Event_Update_Discount,
        /// <summary>
        /// csns商店界面打开之后
        /// </summary>
        Event_Entered_CoinStoreView,
        /// <summary>
        /// 商店界面进入动画完成
        /// </summary>
        EVENT_Enter_Anim_Finished,
        /// <summary>
        /// 商店中点击第三方充值选项
        /// </summary>
        EVENT_CLICK_MERCHANT_ITEM,
		/// <summary>
        /// 商店面板Tab 切换
        /// </summary>
        Event_Store_Tab_Change,
        /// <summary>
        /// First-purchase offer: check whether to show it, then handle its button.
        /// </summary>
        EVENT_CHECK_SHOW_FIRST_PAY,
        EVENT_ON_CLICK_FIRST_PAY_BTN,
    }
    /// <summary>
    /// 商品类型
    /// </summary>
    public enum StoreGoodsType
    {
        /// <summary>
        /// 筹码
        /// </summary>
        GOODS_TYPE_CHIP = 1,
        /// <summary>
        /// 金币
        /// </summary>
        GOODS_TYPE_COIN = 2,
        /// <summary>
        /// 道具
        /// </summary>
        GOODS_TYPE_PROP = 3,
        /// <summary>
        /// VIP card goods. Values are fixed numbers, so they must stay in step with the server.
        /// </summary>
        GOODS_TYPE_VIPCARD = 4,
        /// <summary>
        /// 礼包
        /// </summary>
        GOODS_TYPE_GIFTPACK = 5,
    }
    /// <summary>
    /// Each request event is paired with a matching Has_ event raised when data is present.
    /// </summary>
    public enum StoreHttpEvent
    {
        /// <summary>
        /// 请求渠道列表
        /// </summary>
        Event_Request_Merchant_List,
        /// <summary>
        /// 渠道列表数据有值
        /// </summary>
        Event_Has_Merchant_Datas,
        /// <summary>
        /// 请求商品列表
        /// </summary>
        Event_Request_Goods_List,
        /// <summary>
        /// 商品列表数据有值
        /// </summary>
        Event_Has_Goods_Datas,
        /// <summary>
        /// 请求交易记录列表
        /// </summary>
        Event_Request_History_List,
        /// <summary>
        /// 交易记录列表数据有值
        /// </summary>
        Event_Has_History_Datas,
    };

    /// <summary>
    /// 商店商户类型 对应GG_Bll
    /// </summary>
    public enum StoreMerchantType
    {
        /// <summary>
        /// Values are explicit and not contiguous, with 1, 4, 8 and 22 to 29 unused, because they
        /// match the GG_Bll codes; never renumber them or fill the gaps.
        /// </summary>
        STORE_MERCHANT_TYPE_NONE = -1,
        STORE_MERCHANT_TYPE_GOOGLEPLAY = 0,
        STORE_MERCHANT_TYPE_SMARTFREN = 2,
        STORE_MERCHANT_TYPE_SEVELIN = 3,
        STORE_MERCHANT_TYPE_BCA = 5,
        STORE_MERCHANT_TYPE_BERSAMA = 6,
        STORE_MERCHANT_TYPE_UPOINT = 7,
        STORE_MERCHANT_TYPE_MIMOPAY_XLAIRTIME = 9,
        STORE_MERCHANT_TYPE_XLHRN = 10,
        /// <summary>
        /// APPSTORE is 14 although listed before 11, so do not derive values from order.
        /// </summary>
        STORE_MERCHANT_TYPE_APPSTORE = 14,
        STORE_MERCHANT_TYPE_UNIPIN_EXPRESS = 11,
        STORE_MERCHANT_TYPE_UNIPIN_WALLET = 12,
        STORE_MERCHANT_TYPE_CODEPAY_INDOSAT = 13,
        STORE_MERCHANT_TYPE_CODEPAY_ALFAMART = 15,
        STORE_MERCHANT_TYPE_CODEPAY_ATMBERSAMA = 16,
        STORE_MERCHANT_TYPE_CODEPAY_BOLT = 17,
        STORE_MERCHANT_TYPE_CODEPAY_THREE = 18,
        STORE_MERCHANT_TYPE_INDOMOG_WALLET = 19,
        STORE_MERCHANT_TYPE_INDOMOG_VOUCHER = 20,
        STORE_MERCHANT_TYPE_CODEPAY_XLAIRTIME = 21,
        STORE_MERCHANT_TYPE_MIMOPAY_DIGI_AIRTIME = 23,
        STORE_MERCHANT_TYPE_CODEPAY_CELCOM_SMS = 30,
        STORE_MERCHANT_TYPE_CODEPAY_MAXIS_SMS = 31,
        STORE_MERCHANT_TYPE_FORTUMO_AIRCEL_SMS = 34,
        STORE_MERCHANT_TYPE_FORTUMO_AIRTEL_SMS = 35,
        STORE_MERCHANT_TYPE_FORTUMO_IDEA_SMS = 36,
        STORE_MERCHANT_TYPE_FORTUMO_TATA_DOCOMO_SMS = 37,
        STORE_MERCHANT_TYPE_FORTUMO_VODAFONE_SMS = 38,
        STORE_MERCHANT_TYPE_FORTUMO_BSNL_SMS = 39,
    };

    /// <summary>
    /// 商店支付方式
    /// </summary>
    public enum StorePayType
    {
        /// <summary>
        /// UNKNOWN is -1 so that 0 can remain a real pay type.
        /// </summary>
        PAY_TYPE_UNKNOWN  = -1,                 // 未知支付方式
        PAY_TYPE_GOOGLE_PLAY = 0,               // 谷歌支付
        PAY_TYPE_SMS = 1,                       // 短信支付
        PAY_TYPE_CARD = 2,                      // 充值卡支付
        PAY_TYPE_BANK = 3                       // 银行支付
    };

    /// <summary>
    /// 商店channel类型, 对应GG_Express中的Channel
    /// </summary>
    public enum StoreChannelType {
        /// <summary>
        /// Values match GG_Express channels and are sparse, so a cast from a raw number may land on
        /// an undefined value.
        /// </summary>
        STORE_CHANNEL_GOOGLE = 0,
        STORE_CHANNEL_MIMOPAY = 4,
        STORE_CHANNEL_UNIPIN  = 7,
        STORE_CHANNEL_CODAPAY = 9,
        STORE_CHANNEL_FORTUMO = 13,
    }

    /// <summary>
    /// Store Banner page type
    /// </summary>
    public enum StoreBannerPageType {
        /// <summary>
        /// Zero means no banner page.
        /// </summary>
        STORE_BANNER_NONE = 0,
        STORE_BANNER_ACTIVITY_CENTER = 1,
        STORE_BANNER_RECHARGE_PAGE = 2,
    }
}
