/*
 * Profile service event ids; only the first is pinned to 0, and the rest count up from it.
 */
namespace ObdaVel.Personal
{
    public enum PersonalServiceEvent
    {
        EVENT_USER_BASE_INFO_UPDATE = 0,
        EVENT_SAVE_USER_INFO_RESPONSE,

        EVENT_GET_USER_COINSRECORD_REQUEST,
        EVENT_GET_USER_COINSRECORD_RESPON
    }
}
