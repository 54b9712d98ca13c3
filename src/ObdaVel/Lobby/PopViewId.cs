namespace ObdaVel.Lobby
{
    /// <summary>
    /// The lobby pop-ups in the order they show. The ids run from 0 without gaps up to
    /// PopView_Count; PopView_Bott is below them all.
    /// </summary>
    public enum PopViewId
    {
        PopView_Bott = -1,
        PopView_RegisterPacks = 0,
        PopView_Register,
        PopView_Sign,
        PopView_ActivityCenter,
        PopView_Count,
    }
}
