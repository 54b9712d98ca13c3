using System;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.DCenter
{
    /// <summary>
    /// The hall (DCenter) connection: requests wait in the session's queue until the token login
    /// has been accepted, and replies and notices come out of dispatcher keyed by command.
    /// </summary>
    public interface IDCenterService
    {
        int OpenSession();
        void CloseSession();
        IEventDispatcher dispatcher { get; set; }
        bool IsTokenAccepted { get; set; }
        bool IsSessionConnected { get; }
        bool IsReadyToUse { get; }
        uint SendRequest(Enum cmdType, ProtoBuf.IExtensible msg);
        uint SendRequestImmediately(Enum cmdType, ProtoBuf.IExtensible msg);
    }
}
