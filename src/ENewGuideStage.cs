/// <summary>
/// The new-player guide step whose mask is shown.
/// </summary>
public enum ENewGuideStage
{
    NONEW_GUIDE_STATE,
    PLAYNOW,
}
