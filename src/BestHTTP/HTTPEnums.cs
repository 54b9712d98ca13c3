/*
 * Declares the states a connection and a request move through, the HTTP verbs a request may use,
 * and whether a connection carries HTTP or WebSocket traffic.
 */
namespace BestHTTP
{
    internal enum HTTPConnectionStates
    {
        Initial = 0,
        Processing = 1,
        Redirected = 2,
        Upgraded = 3,
        WaitForProtocolShutdown = 4,
        WaitForRecycle = 5,
        Free = 6,
        AbortRequested = 7,
        TimedOut = 8,
        Closed = 9
    }

    public enum HTTPMethods
    {
        Get = 0,
        Head = 1,
        Post = 2,
        Put = 3,
        Delete = 4,
        Patch = 5
    }

    public enum HTTPRequestStates
    {
        Initial = 0,
        Queued = 1,
        Processing = 2,
        Finished = 3,
        Error = 4,
        Aborted = 5,
        ConnectionTimedOut = 6,
        TimedOut = 7
    }

    internal enum SupportedProtocols
    {
        HTTP = 0,
        WebSocket = 1
    }
}
