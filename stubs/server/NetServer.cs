// Part of the game's server stand-in: the socket side of the hall and table servers (frames of the RakNet stand-in, the game's packet envelope, heartbeats).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GG_MsgHeader;
using GG_MsgType;
using GG_SystemCmd;
using GG_SystemMsg;
using ObdaVel.Network;
using ObdaVel.Network.Security;
using ProtoBuf;

namespace ObdaVel.Server
{
    /// <summary>One packet from the client: its decrypted header and its protobuf body, read by the handler as the type the command carries.</summary>
    public class NetPacket
    {
        public GG_Header Header;
        public byte[] Body;

        public T Read<T>()
        {
            return Serializer.Deserialize<T>(new MemoryStream(Body));
        }
    }

    /// <summary>
    /// One client connection. On the wire every message is [4-byte little-endian length][payload];
    /// a payload is ID_USER_PACKET_ENUM followed by what GameNetworkPacker makes: [4-byte big-endian
    /// header length][encrypted GG_Header][protobuf body].
    /// </summary>
    public class NetConn
    {
        public const byte ID_USER_PACKET_ENUM = 134;

        private readonly TcpClient m_client;
        private readonly NetworkStream m_stream;
        private readonly object m_writeLock = new object();
        private int m_nextSeq;

        /// <summary>The account that logged in with its token on this connection, or null before.</summary>
        public User User;
        /// <summary>What the server keeps for this connection (the table it sits at).</summary>
        public object Tag;

        public NetConn(TcpClient client)
        {
            m_client = client;
            m_client.NoDelay = true;
            m_stream = client.GetStream();
        }

        /// <summary>Answers a client request: same command and sequence, the response type of its request type.</summary>
        public void Reply(NetPacket request, int result, IExtensible msg)
        {
            int type = (request.Header.type ^ (int)GG_EnumMsgType.GG_REQUEST_MASK) | (int)GG_EnumMsgType.GG_RESPONSE_MASK;
            Send(request.Header.cmdtype, type, result, request.Header.sequenceid, msg);
        }

        /// <summary>A message the server starts; the client acknowledges it and handles it once per sequence.</summary>
        public void Notify(Enum cmd, IExtensible msg)
        {
            Send(Convert.ToInt32(cmd), (int)GG_EnumMsgType.GG_NOTIFY_REQUEST, 0, Interlocked.Increment(ref m_nextSeq), msg);
        }

        public void Send(int cmd, int type, int result, int sequence, IExtensible msg)
        {
            byte[] packet = GameNetworkPacker.encode(cmd, type, result, sequence, msg);
            byte[] frame = new byte[packet.Length + 5];
            int len = packet.Length + 1;
            frame[0] = (byte)len;
            frame[1] = (byte)(len >> 8);
            frame[2] = (byte)(len >> 16);
            frame[3] = (byte)(len >> 24);
            frame[4] = ID_USER_PACKET_ENUM;
            Buffer.BlockCopy(packet, 0, frame, 5, packet.Length);
            try
            {
                lock (m_writeLock)
                {
                    m_stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                Close();
            }
        }

        public void Close()
        {
            m_client.Close();
        }

        /// <summary>The next packet, or null when the connection has ended.</summary>
        public NetPacket ReadPacket()
        {
            byte[] lenBytes = ReadFull(4);
            if (lenBytes == null)
            {
                return null;
            }
            int len = lenBytes[0] | (lenBytes[1] << 8) | (lenBytes[2] << 16) | (lenBytes[3] << 24);
            byte[] payload = len > 0 ? ReadFull(len) : null;
            if (payload == null || payload[0] != ID_USER_PACKET_ENUM || len < 5)
            {
                return null;
            }
            int headerLen = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(payload, 1));
            if (headerLen <= 0 || 5 + headerLen > len)
            {
                return null;
            }
            byte[] headerBytes = NetworkSecurity.SimpleDecrypt(payload, 5, headerLen);
            GG_Header header = Serializer.Deserialize<GG_Header>(new MemoryStream(headerBytes));
            if (header.length < 0 || 5 + headerLen + header.length > len)
            {
                return null;
            }
            byte[] body = new byte[header.length];
            Buffer.BlockCopy(payload, 5 + headerLen, body, 0, header.length);
            return new NetPacket { Header = header, Body = body };
        }

        private byte[] ReadFull(int count)
        {
            byte[] into = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = m_stream.Read(into, got, count - got);
                if (n <= 0)
                {
                    return null;
                }
                got += n;
            }
            return into;
        }
    }

    /// <summary>
    /// Listens on the port of its "ip:port" host, runs one reader thread per connection and hands
    /// each request to the subclass under one lock (Gate) shared with the table's clock, so the
    /// handlers never run at the same time. Heartbeats are answered here.
    /// </summary>
    public abstract class NetServer
    {
        public static readonly object Gate = new object();
        public const int HEARTBEAT_SECONDS = 3;

        private readonly string m_name;
        private readonly TcpListener m_listener;
        private readonly List<NetConn> m_conns = new List<NetConn>();
        private volatile bool m_running;

        protected NetServer(string name, string host)
        {
            m_name = name;
            string[] parts = host.Split(':');
            m_listener = new TcpListener(IPAddress.Parse(parts[0]), int.Parse(parts[1]));
        }

        public void Start()
        {
            m_running = true;
            m_listener.Start();
            Thread accept = new Thread(_accept) { IsBackground = true, Name = m_name + "-accept" };
            accept.Start();
            Console.WriteLine("[" + m_name + "] listening on " + m_listener.LocalEndpoint);
        }

        public void Stop()
        {
            m_running = false;
            m_listener.Stop();
            lock (m_conns)
            {
                foreach (NetConn conn in m_conns)
                {
                    conn.Close();
                }
                m_conns.Clear();
            }
        }

        private void _accept()
        {
            while (m_running)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                NetConn conn = new NetConn(client);
                lock (m_conns)
                {
                    m_conns.Add(conn);
                }
                new Thread(() => _read(conn)) { IsBackground = true, Name = m_name + "-conn" }.Start();
            }
        }

        private void _read(NetConn conn)
        {
            try
            {
                NetPacket packet;
                while ((packet = conn.ReadPacket()) != null)
                {
                    // Acknowledgements of the server's own notices carry no request bit.
                    if (!GameNetworkPacker.isRequest(packet.Header.type))
                    {
                        continue;
                    }
                    if (packet.Header.cmdtype == (int)GG_EnumSystemCmd.GG_CMD_HEARTBEAT)
                    {
                        conn.Send(packet.Header.cmdtype, (int)GG_EnumMsgType.GG_HEARTBEAT_RESPONSE, 0, packet.Header.sequenceid,
                            new GG_HeartbeatResponse { interval = HEARTBEAT_SECONDS });
                        continue;
                    }
                    Console.WriteLine("[" + m_name + "] <- cmd " + packet.Header.cmdtype + " seq " + packet.Header.sequenceid);
                    lock (Gate)
                    {
                        try
                        {
                            OnPacket(conn, packet);
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine("[" + m_name + "] cmd " + packet.Header.cmdtype + ": " + ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_running)
                {
                    Console.Error.WriteLine("[" + m_name + "] " + ex.Message);
                }
            }
            conn.Close();
            lock (m_conns)
            {
                m_conns.Remove(conn);
            }
            lock (Gate)
            {
                OnClosed(conn);
            }
        }

        protected abstract void OnPacket(NetConn conn, NetPacket packet);

        protected abstract void OnClosed(NetConn conn);
    }

    /// <summary>
    /// The rooms: a room id is blind * 10 + n (n = 1..9, the blind's nine tables), so any blind
    /// the lobby offers has rooms. Blinds lists the ones the hall's room list and auto match use.
    /// The minimum carry covers a full 80-point loss.
    /// </summary>
    public static class NetRooms
    {
        // Four stakes for each of the room list's three levels (its twelve entries).
        public static long[] Blinds = { 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000 };
        public const int MaxScore = 80;

        public static long BlindOf(int roomId)
        {
            int n = roomId % 10;
            return (roomId > 10 && n >= 1 && n <= 9) ? roomId / 10 : 0;
        }

        public static long MinCarry(long blind)
        {
            return blind * MaxScore;
        }

        /// <summary>Table n (1..9) of that blind, or 0 for a blind that is not positive.</summary>
        public static int RoomOf(long blind, int n)
        {
            return (blind > 0 && blind <= int.MaxValue / 10) ? (int)(blind * 10 + n) : 0;
        }
    }
}
