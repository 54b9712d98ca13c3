/*
 * Enums for account type, online activity, sex and VIP state, each with explicit codes.
 */
namespace ObdaVel.Public
{
    public enum UserAccountType
    {
        /// <summary>
        /// Zero is the invalid account type, so a default-initialized value reads as invalid.
        /// </summary>
        USER_TYPE_INVALID = 0,
        USER_TYPE_VISITOR = 1,
        USER_TYPE_REGISTER = 2,
        USER_TYPE_FACEBOOK = 3,
        USER_TYPE_ANDROID_VISITOR = 4,
        USER_TYPE_IOS_VISTOR = 5,
    }

    public enum UserActivityStatus
    {
        UserOffline = 0,
        UserInTheHall = 1,
        UserPlaying = 2,
        UserWatching = 3,
    }

    public enum UserSex
    {
        Male = 0,
        Female = 1,
        Unknow = 2,
    }

    public enum UserVipState
    {
        /// <summary>
        /// None (0) and Invalid (1) are separate states, so a lapsed VIP can be told apart from a
        /// user who never had one.
        /// </summary>
        UserVip_None = 0,
        UserVip_Invalid = 1,
        UserVip_Valid = 2,
    }
}
