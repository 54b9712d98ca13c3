/*
 * A frame writer reports its frame type and returns its bytes; frame types are byte-backed values
 * with 3 to 7 left unnamed.
 */
namespace BestHTTP.WebSocket.Frames
{
    public interface IWebSocketFrameWriter
    {
        WebSocketFrameTypes Type { get; }

        byte[] Get();
    }

    public enum WebSocketFrameTypes : byte
    {
        Continuation = 0,
        Text = 1,
        Binary = 2,
        ConnectionClose = 8,
        Ping = 9,
        Pong = 10
    }
}
