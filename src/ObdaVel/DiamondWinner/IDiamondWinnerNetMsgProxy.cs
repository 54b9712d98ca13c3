namespace ObdaVel.DiamondWinner
{
    /// <summary>
    /// Hooks the diamond winner's replies to its models (implemented by DiamondWinnerNetMsgProxy).
    /// </summary>
    public interface IDiamondWinnerNetMsgProxy
    {
        void Init();
    }
}
