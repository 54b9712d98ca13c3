/*
 * Session contract: open a session to a given host and port or without arguments, close it, and
 * send protobuf messages tagged by an enum command, each send returning a uint.
 */
using UnityEngine;
using System;
using ProtoBuf;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Public
{
    public interface ISessionService
    {
        int OpenSession(string ip, ushort port);
        int OpenSession();
        void CloseSession();
        uint SendRequest(Enum cmdType, IExtensible msg);
        uint SendRequestImmediately(Enum cmdType, IExtensible msg);

        IEventDispatcher dispatcher { set; get; }
    }
}
