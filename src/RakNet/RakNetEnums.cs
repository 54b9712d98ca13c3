/*
 * Declares RakNet codes: connection attempt results, where 0 means started and 1 to 5 a failure
 * reason, and connection states 0 to 6.
 */
namespace RakNet
{
    public enum ConnectionAttemptResult
    {
        CONNECTION_ATTEMPT_STARTED = 0,
        INVALID_PARAMETER = 1,
        CANNOT_RESOLVE_DOMAIN_NAME = 2,
        ALREADY_CONNECTED_TO_ENDPOINT = 3,
        CONNECTION_ATTEMPT_ALREADY_IN_PROGRESS = 4,
        SECURITY_INITIALIZATION_FAILED = 5,
    }

    public enum ConnectionState
    {
        IS_PENDING = 0,
        IS_CONNECTING = 1,
        IS_CONNECTED = 2,
        IS_DISCONNECTING = 3,
        IS_SILENTLY_DISCONNECTING = 4,
        IS_DISCONNECTED = 5,
        IS_NOT_CONNECTED = 6,
    }
}
