/// <summary>
/// Limits how often a table prop can be used (implemented by UsePropTimerContorller).
/// </summary>
public interface IUsePropTimerContorller
{
    bool CanUseProp();
}
