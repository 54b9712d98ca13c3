namespace ObdaVel.DCenter
{
    /// <summary>
    /// Kind of a common notice from the hall (GG_UserCommNotifyRequest.notifyMsgType). The server's
    /// numbers are not known; these are numbered in order from 1, so an unset type (0) names none.
    /// </summary>
    public enum UserCommonMsgNotifyType
    {
        USER_ACTIVITY_UPDATE = 1,
        USER_NEW_ACTIVITY_AWARD = 2,
        USER_HAS_NEW_ACTIVITY = 3,
        USER_SYSTEM_MESSAGE = 4,
        USER_FRIEND_MESSAGE = 5,
        USER_FEED_BACK_HAS_DEAL_WITH = 6,
        USER_SYSTEM_BROADCAST = 7,
        USER_RCV_NEW_PHPOTO = 8,
        USER_WORLD_LOUD_SPEAKER = 9,
        USER_DC_NOTIFY_AWARD_TIPS_DLG = 10,
        USER_STORE_BUY_RETURN_NOTIFY = 11,
        USER_BUY_GIFT_TO_ONE = 12,
    }
}
