using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GG_HallCmd;
using GG_HallMsg;
using GG_MsgHeader;
using GG_MsgType;
using GG_SystemCmd;
using ObdaVel.Network;
using ProtoBuf;
using UnityEngine;
using Xunit;

namespace ObdaVel.Tests
{
    /// <summary>
    /// The hall/table wire protocol: GameNetworkPacker's frames (scrambled GG_Header + protobuf body) and
    /// GameNetworkSession talking to a TCP server through the RakNet replacement, driven as DCenterService drives it.
    /// </summary>
    public class NetworkRulesTests
    {
        const int Request = (int)GG_EnumMsgType.GG_ASYN_REQUEST;
        const int Response = (int)GG_EnumMsgType.GG_ASYN_RESPONSE;
        const int SearchRoom = (int)GG_EnumHallCmd.GG_CMD_SEARCH_ROOM;
        const int RoomList = (int)GG_EnumHallCmd.GG_CMD_GET_ROOM_LIST;
        const int TokenLogin = (int)GG_EnumHallCmd.GG_CMD_USER_TOKEN_LOGIN_DCENTER;

        // Requests go out typed as requests, answers come back typed as responses; the type decides the body's class.
        [Fact]
        public void PackedFrameReadsBackWithItsCommandSequenceAndBody()
        {
            byte[] frame = GameNetworkPacker.encode(SearchRoom, Request, 0, 7, new GG_SearchRoomRequest { userId = 1001, roomId = 42 });
            int headerLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(frame, 0));
            MemoryStream plain = new MemoryStream();
            Serializer.Serialize(plain, new GG_Header { cmdtype = SearchRoom, type = Request, sequenceid = 7, length = frame.Length - 4 - headerLength,
                checkResult = SearchRoom | Request | 7 | (frame.Length - 4 - headerLength) });
            Assert.Equal(plain.Length, headerLength);
            Assert.NotEqual(plain.ToArray(), frame.Skip(4).Take(headerLength).ToArray()); // the header goes out scrambled

            GameMessage request = Decode(new byte[] { 134 }.Concat(frame).ToArray(), 1); // as the session reads a packet
            Assert.Equal(SearchRoom, request.CmdType);
            Assert.Equal(Request, request.Type);
            Assert.Equal(7, request.Header.sequenceid);
            GG_SearchRoomRequest search = Assert.IsType<GG_SearchRoomRequest>(request.Msg);
            Assert.Equal(1001, search.userId);
            Assert.Equal(42, search.roomId);

            GameMessage response = Decode(GameNetworkPacker.encode(SearchRoom, Response, 3, 7,
                new GG_SearchRoomResponse { roomId = 42, gameHost = Encoding.UTF8.GetBytes("127.0.0.1:9000"), smallBlind = 500 }), 0);
            Assert.Equal(3, response.ResponseResult);
            Assert.Equal(7, response.Header.sequenceid);
            GG_SearchRoomResponse found = Assert.IsType<GG_SearchRoomResponse>(response.Msg);
            Assert.Equal(42, found.roomId);
            Assert.Equal("127.0.0.1:9000", Encoding.UTF8.GetString(found.gameHost));
            Assert.Equal(500L, found.smallBlind);
        }

        // DCenterRequestWrapper: the token login goes out at once, hall requests through the queue, one in flight: the
        // next is sent only when the server answers the head (same command and sequence), and the answer is dispatched.
        [Fact]
        public void SessionSendsRequestsOverTcpOneAtATimeAsTheServerAnswers()
        {
            WithSession((session, got, server) =>
            {
                session.SendRequestImmediately(TokenLogin, new GG_UserTokenLoginDcenterRequest { userToken = Encoding.Default.GetBytes("token-1") });
                session.SendRequest(SearchRoom, new GG_SearchRoomRequest { userId = 1001, roomId = 42 });
                session.SendRequest(RoomList, new GG_GetRoomListRequest { userId = 1001 });

                GameMessage login = Read(server);
                Assert.Equal(TokenLogin, login.CmdType);
                Assert.Equal(Request, login.Type);
                Assert.Equal("token-1", Encoding.Default.GetString(((GG_UserTokenLoginDcenterRequest)login.Msg).userToken));
                GameMessage search = Read(server);
                Assert.Equal(SearchRoom, search.CmdType);
                Assert.Equal(login.Header.sequenceid + 1, search.Header.sequenceid);
                Assert.Equal(42, ((GG_SearchRoomRequest)search.Msg).roomId);
                Assert.False(Pump(session, () => server.Available > 0, 0.3), "the room list went out before the search was answered");

                Write(server, SearchRoom, Response, search.Header.sequenceid, new GG_SearchRoomResponse { roomId = 42, smallBlind = 500 });
                Assert.True(Pump(session, () => got.Any(m => m.CmdType == SearchRoom)));
                Assert.Equal(500L, ((GG_SearchRoomResponse)got.Single(m => m.CmdType == SearchRoom).Msg).smallBlind);
                GameMessage list = Read(server);
                Assert.Equal(RoomList, list.CmdType);
                Assert.Equal(search.Header.sequenceid + 1, list.Header.sequenceid);
                Assert.Equal(1001, ((GG_GetRoomListRequest)list.Msg).userId);
            });
        }

        // A dropped link: the session reports the close, reconnects one second later (DOTween timer over frames) and
        // reports a reopen; the new token login's reply is dispatched although the old request still heads the queue, and
        // once it is accepted (DCenterService then calls EnableSendRequest) that request goes out again on the new link.
        [Fact]
        public void SessionReconnectsAfterTheLinkDropsAndResendsTheUnansweredRequest()
        {
            WithSession((session, got, server) =>
            {
                session.SendRequest(SearchRoom, new GG_SearchRoomRequest { userId = 1001, roomId = 42 });
                Assert.Equal(SearchRoom, Read(server).CmdType);
                server.Close();
                Assert.True(Pump(session, () => got.Any(m => m.CmdType == (int)GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE)));
                int closedAt = Time.frameCount;
                Assert.True(Pump(session, () => got.Any(m => m.CmdType == (int)GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN)));
                Assert.InRange(Time.frameCount - closedAt, 30, 75); // the 1 s retry, then the connect

                using (TcpClient again = m_listener.AcceptTcpClient())
                {
                    again.GetStream().ReadTimeout = 5000;
                    session.SendRequestImmediately(TokenLogin, new GG_UserTokenLoginDcenterRequest { userToken = Encoding.Default.GetBytes("token-1") });
                    GameMessage login = Read(again);
                    Assert.Equal(TokenLogin, login.CmdType);
                    Write(again, TokenLogin, Response, login.Header.sequenceid, new GG_UserTokenLoginDcenterResponse());
                    Assert.True(Pump(session, () => got.Any(m => m.CmdType == TokenLogin)));
                    session.EnableSendRequest();
                    GameMessage resent = Read(again);
                    Assert.Equal(SearchRoom, resent.CmdType);
                    Assert.Equal(login.Header.sequenceid + 1, resent.Header.sequenceid);
                    Assert.Equal(42, ((GG_SearchRoomRequest)resent.Msg).roomId);
                }
            });
        }

        private TcpListener m_listener;

        // As DCenterService.OpenSession: a session whose Dispatcher receives everything, connected to a server on
        // 127.0.0.1 and pumped by Update each frame (MainRoot's Update) until the session-open event.
        void WithSession(Action<GameNetworkSession, List<GameMessage>, TcpClient> body)
        {
            m_listener = new TcpListener(IPAddress.Loopback, Frames.FreePort());
            m_listener.Start();
            List<GameMessage> got = new List<GameMessage>();
            GameNetworkSession session = GameNetworkSession.createInstance();
            session._sessionName = "TestNetwork";
            session.Dispatcher = msg => { got.Add(msg); return 0; };
            try
            {
                Assert.Equal(0, session.Connect("127.0.0.1", (ushort)((IPEndPoint)m_listener.LocalEndpoint).Port));
                Assert.True(Pump(session, () => got.Any(m => m.CmdType == (int)GG_EnumSystemCmd.GG_CMD_SESSION_OPEN)));
                Assert.True(session.IsConnected);
                using (TcpClient server = m_listener.AcceptTcpClient())
                {
                    server.GetStream().ReadTimeout = 5000;
                    body(session, got, server);
                }
            }
            finally
            {
                session.Close();
                m_listener.Stop();
                Frames.Run(1);
            }
        }

        static bool Pump(GameNetworkSession session, Func<bool> condition, double seconds = 10)
        {
            return Frames.Until(() => { session.Update(Time.deltaTime); return condition(); }, seconds);
        }

        static GameMessage Decode(byte[] buffer, int offset)
        {
            GameMessage msg;
            Assert.Equal(0, GameNetworkPacker.decode(buffer, offset, buffer.Length - offset, out msg));
            return msg;
        }

        // One RakNet-replacement frame from the server's side: [4-byte little-endian length][134][packer frame].
        // Heartbeats (sent after 3 s without traffic) are skipped.
        static GameMessage Read(TcpClient client)
        {
            while (true)
            {
                byte[] length = ReadBytes(client.GetStream(), 4);
                byte[] payload = ReadBytes(client.GetStream(), length[0] | length[1] << 8 | length[2] << 16 | length[3] << 24);
                Assert.Equal(134, payload[0]);
                GameMessage msg = Decode(payload, 1);
                if (msg.Type != (int)GG_EnumMsgType.GG_HEARTBEAT_REQUEST)
                {
                    return msg;
                }
            }
        }

        static byte[] ReadBytes(NetworkStream stream, int count)
        {
            byte[] bytes = new byte[count];
            for (int got = 0; got < count;)
            {
                int n = stream.Read(bytes, got, count - got);
                Assert.True(n > 0, "the connection closed");
                got += n;
            }
            return bytes;
        }

        static void Write(TcpClient client, int cmd, int type, int sequence, IExtensible msg)
        {
            byte[] payload = new byte[] { 134 }.Concat(GameNetworkPacker.encode(cmd, type, 0, sequence, msg)).ToArray();
            client.GetStream().Write(BitConverter.GetBytes(payload.Length), 0, 4);
            client.GetStream().Write(payload, 0, payload.Length);
        }
    }
}
