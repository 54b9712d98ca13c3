/// <summary>
/// An activity task button's action, as the server's "btnCode" gives it. Received marks a task
/// whose award is already claimed.
/// </summary>
public enum BtnCode
{
    None = 0,
    GetAward = 1,
    PlayNow = 2,
    OpenStore = 3,
    OpenRank = 4,
    Share = 5,
    EnterRoomList = 6,
    OpenSystemMsg = 7,
    OpenFansPage = 8,
    FeedBack = 9,
    GoToGoogleStore = 10,
    OpenFriendPage = 11,
    GoToUrl = 12,
    Received = 13,
}
