using ObdaVel.Payment;

/// <summary>
/// The merchant and pay type the store list shows (implemented by StoreListScrollData).
/// </summary>
public interface IStoreListScrollData
{
    void SetMerchantType(StoreMerchantType type);
    StoreMerchantType GetMerchantType();
    void SetPayType(StorePayType type);
    StorePayType GetPayType();
}
