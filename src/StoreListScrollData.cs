/*
 * Keeps three store settings, the merchant type, pay type and channel type, behind plain getter
 * and setter pairs that do no validation.
 */
using ObdaVel.Public;
using ObdaVel.Payment;

public class StoreListScrollData : IStoreListScrollData {
    /// <summary>
    /// A new instance starts with the NONE merchant type, the SMS pay type and a fixed default
    /// channel until the setters change them.
    /// </summary>
    public StoreListScrollData() {
        _merchantType = StoreMerchantType.STORE_MERCHANT_TYPE_NONE;
        _payType = StorePayType.PAY_TYPE_SMS;
        _channelType = StoreChannelType.STORE_CHANNEL_MIMOPAY;
    }

    private StoreMerchantType _merchantType { get; set; }
    private StorePayType _payType { get; set; }
    private StoreChannelType _channelType { get; set; }

    public void SetMerchantType(StoreMerchantType type) {
        _merchantType = type;
    }

    public StoreMerchantType GetMerchantType() {
        return _merchantType;
    }

    public void SetPayType(StorePayType type) {
        _payType = type;
    }

    public StorePayType GetPayType() {
        return _payType;
    }

    public void SetChannelType(StoreChannelType type) {
        _channelType = type;
    }

    public StoreChannelType GetChannelType() {
        return _channelType;
    }
}
