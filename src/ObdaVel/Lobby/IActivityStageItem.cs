namespace ObdaVel.Lobby
{
    /// <summary>
    /// Binding key of the activity stage row (implemented by ActivityStageItem).
    /// </summary>
    public interface IActivityStageItem
    {
    }
}
