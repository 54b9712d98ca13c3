namespace ObdaVel.HttpService
{
    /// <summary>
    /// Statistics reports that GameDataHttpService sends when these events are dispatched.
    /// </summary>
    public enum DataHttpEvent
    {
        EVENT_UPDATE__SUCCESS_RECORD,
        EVENT_UPDATE_FAILED_RECORD,
        EVENT_GET_UPDATED_VERSION_RECORD,
        EVENT_JUMP_UPDATE_LOGIN_RECORD,
        EVENT_UPDATE_STATE_SERVICE,
        EVENT_ENTER_TABLE_RECORD,
        EVENT_REALTIME_LOST_SERVICE,
        EVENT_ENTER_TABLE_COUNT_SERVICE,
        EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE,
    }

    /// <summary>
    /// Churn-report stage sent as "type" with EVENT_REALTIME_LOST_SERVICE: 1 at start-up, 2 once a
    /// login button is pressed.
    /// </summary>
    public enum NetPingEnum
    {
        enmEWIFI = 2,
    }
}
