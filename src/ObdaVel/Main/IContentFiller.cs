namespace ObdaVel.Main
{
    /// <summary>
    /// Binding key for list content fillers (bound to ContentFillerOne in MainContext); nothing is
    /// injected through it, the fillers are components on their list items.
    /// </summary>
    public interface IContentFiller
    {
    }
}
