namespace ObdaVel.UI
{
    /// <summary>
    /// Tab group component; callers use BaseTabControl itself, so nothing is reached through this.
    /// </summary>
    public interface IBaseTabControl
    {
    }
}
