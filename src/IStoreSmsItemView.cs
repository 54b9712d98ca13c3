/// <summary>
/// Binding key of the store's SMS goods row (implemented by StoreSmsItemView).
/// </summary>
public interface IStoreSmsItemView
{
}
