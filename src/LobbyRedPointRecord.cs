/// <summary>
/// Holds one global static flag; no instance is needed to use it.
/// </summary>
public class LobbyRedPointRecord
{
    public static bool isHaveFeedbackRedpoint = false; //是否更新了反馈的红点信息
}
