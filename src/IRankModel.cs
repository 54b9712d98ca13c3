using ObdaVel.Rank;

/// <summary>
/// The four rank lists (implemented by RankModel).
/// </summary>
public interface IRankModel
{
    void SetWorldTodayInfo(RankInfo info);
    RankInfo GetWorldTodayInfo();
    void SetWorldTotalInfo(RankInfo info);
    RankInfo GetWorldTotalInfo();
    void SetFriendsTodayInfo(RankInfo info);
    RankInfo GetFriendsTodayInfo();
    void SetFriendsTotalInfo(RankInfo info);
    RankInfo GetFriendsTotalInfo();
}
