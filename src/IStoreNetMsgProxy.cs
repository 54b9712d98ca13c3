/// <summary>
/// Hooks the store's replies to the store model (implemented by StoreNetMsgProxy).
/// </summary>
public interface IStoreNetMsgProxy
{
    void Init();
}
