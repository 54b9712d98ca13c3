namespace Gaple.Table
{
    /// <summary>
    /// The handler a queued CtrlCommand holds; TableState runs the CommandHandlerV ones.
    /// </summary>
    public interface ICommandHandler
    {
    }
}
