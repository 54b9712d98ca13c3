namespace ObdaVel.Login
{
    /// <summary>
    /// What the disaster-recovery popup button does (ILoginDiasterRecoveryModel.BtnCode).
    /// </summary>
    public enum LoginDiasterRecoveryBtnType
    {
        GotoGoogle = 1,
        GotoFans = 2,
        OpenUrl = 3,
        OnlyClose = 4,
    }
}
