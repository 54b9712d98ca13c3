namespace ObdaVel.Lobby
{
    /// <summary>
    /// A message center list item; the contexts bind it to MessageCenterItem.
    /// </summary>
    public interface IMessageItem
    {
    }
}
