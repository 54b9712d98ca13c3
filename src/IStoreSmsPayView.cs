/// <summary>
/// Binding key of the SMS pay view (implemented by StoreSmsPayView).
/// </summary>
public interface IStoreSmsPayView
{
}
