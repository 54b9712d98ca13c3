// Stand-in for RakNet (native networking library not available here): a client peer over one TCP socket, each message a [4-byte little-endian length][payload] frame.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace RakNet
{
    public enum StartupResult
    {
        RAKNET_STARTED = 0,
    }

    public enum PacketPriority
    {
        IMMEDIATE_PRIORITY = 0,
        HIGH_PRIORITY = 1,
    }

    public enum PacketReliability
    {
        RELIABLE_ORDERED = 3,
    }

    /// <summary>First byte of a packet. The numbers are RakNet's own; user payloads start with ID_USER_PACKET_ENUM.</summary>
    public enum DefaultMessageIDTypes
    {
        ID_CONNECTED_PING = 0,
        ID_UNCONNECTED_PING = 1,
        ID_CONNECTION_REQUEST_ACCEPTED = 16,
        ID_CONNECTION_ATTEMPT_FAILED = 17,
        ID_ALREADY_CONNECTED = 18,
        ID_NO_FREE_INCOMING_CONNECTIONS = 20,
        ID_DISCONNECTION_NOTIFICATION = 21,
        ID_CONNECTION_LOST = 22,
        ID_CONNECTION_BANNED = 23,
        ID_INVALID_PASSWORD = 24,
        ID_INCOMPATIBLE_PROTOCOL_VERSION = 25,
        ID_USER_PACKET_ENUM = 134,
    }

    public class SocketDescriptor
    {
    }

    public class SystemAddress
    {
        public readonly string host;
        public readonly ushort port;

        public SystemAddress(string host, ushort port)
        {
            this.host = host;
            this.port = port;
        }

        public override string ToString()
        {
            return host + "|" + port;
        }
    }

    public class AddressOrGUID
    {
        public SystemAddress systemAddress;

        public static explicit operator AddressOrGUID(SystemAddress address)
        {
            return new AddressOrGUID { systemAddress = address };
        }
    }

    public class Packet
    {
        public SystemAddress systemAddress;
        public byte[] data;
        public uint length;

        public Packet(SystemAddress from, byte[] payload)
        {
            systemAddress = from;
            data = payload;
            length = (uint)payload.Length;
        }
    }

    public class BitStream
    {
        private readonly MemoryStream buffer = new MemoryStream();

        public void Reset()
        {
            buffer.SetLength(0);
        }

        public void Write(byte value)
        {
            buffer.WriteByte(value);
        }

        public void Write(byte[] input, uint numberOfBytes)
        {
            buffer.Write(input, 0, (int)numberOfBytes);
        }

        public byte[] GetData()
        {
            return buffer.ToArray();
        }
    }

    public class RakNetStatistics
    {
        public ulong messagesSent;
        public ulong messagesReceived;
        public ulong bytesSent;
        public ulong bytesReceived;
        /// <summary>TCP resends lost segments itself, so nothing sent is ever reported lost.</summary>
        public float packetlossTotal;
    }

    public static class RakNet
    {
        /// <summary>
        /// verbosityLevel is ignored in this stub, so the output is always this one fixed summary,
        /// while RakNet's output grows with the level.
        /// </summary>
        public static void StatisticsToString(RakNetStatistics s, out string buffer, int verbosityLevel)
        {
            buffer = string.Format("Messages sent: {0}\nMessages received: {1}\nBytes sent: {2}\nBytes received: {3}\nPacket loss total: {4:0.00}%\n",
                s.messagesSent, s.messagesReceived, s.bytesSent, s.bytesReceived, s.packetlossTotal * 100f);
        }
    }

    /// <summary>
    /// Connect starts a background connect; the reader thread turns the connection's events and
    /// frames into packets on a queue that Receive drains without blocking.
    /// </summary>
    public class RakPeerInterface
    {
        private readonly ConcurrentQueue<Packet> received = new ConcurrentQueue<Packet>();
        private readonly object sendLock = new object();
        private readonly RakNetStatistics stats = new RakNetStatistics();
        private TcpClient client;
        private NetworkStream stream;
        private SystemAddress remote;
        private bool started;
        private volatile bool connecting;
        private volatile bool connected;
        private volatile bool destroyed;
        private int connectMillis = -1;
        private bool occasionalPing;
        private bool ipMigration;
        private int maxIncoming;
        private int unreliableTimeout;

        public static RakPeerInterface GetInstance()
        {
            return new RakPeerInterface();
        }

        public static void DestroyInstance(RakPeerInterface peer)
        {
            peer.destroyed = true;
            peer.connected = false;
            TcpClient c = peer.client;
            peer.client = null;
            if (c != null)
            {
                c.Close();
            }
        }

        public void AllowConnectionResponseIPMigration(bool allow)
        {
            ipMigration = allow;
        }

        public void SetMaximumIncomingConnections(int numberAllowed)
        {
            maxIncoming = numberAllowed;
        }

        public void SetUnreliableTimeout(int timeoutMS)
        {
            unreliableTimeout = timeoutMS;
        }

        /// <summary>
        /// Only stored in this stub and never read, so no periodic pings are sent, as RakNet does
        /// when this is on.
        /// </summary>
        public void SetOccasionalPing(bool doPing)
        {
            occasionalPing = doPing;
        }

        /// <summary>
        /// All three arguments are ignored and no socket is bound, so this always reports
        /// RAKNET_STARTED; RakNet's Startup binds the described sockets and can return a failure
        /// result.
        /// </summary>
        public StartupResult Startup(int maxConnections, SocketDescriptor socketDescriptors, int socketDescriptorCount)
        {
            started = true;
            return StartupResult.RAKNET_STARTED;
        }

        /// <summary>
        /// The password arguments are ignored in this stub, so ID_INVALID_PASSWORD never arrives,
        /// unlike RakNet, which sends the password with the connection request for the server to
        /// check.
        /// </summary>
        public ConnectionAttemptResult Connect(string host, ushort remotePort, string passwordData, int passwordDataLength)
        {
            if (!started || destroyed || string.IsNullOrEmpty(host) || remotePort == 0)
            {
                return ConnectionAttemptResult.INVALID_PARAMETER;
            }
            if (connected)
            {
                return ConnectionAttemptResult.ALREADY_CONNECTED_TO_ENDPOINT;
            }
            if (connecting)
            {
                return ConnectionAttemptResult.CONNECTION_ATTEMPT_ALREADY_IN_PROGRESS;
            }
            connecting = true;
            remote = new SystemAddress(host, remotePort);
            client = new TcpClient();
            TcpClient c = client;
            Thread reader = new Thread(() => ConnectAndRead(c, host, remotePort));
            reader.IsBackground = true;
            reader.Start();
            return ConnectionAttemptResult.CONNECTION_ATTEMPT_STARTED;
        }

        private void ConnectAndRead(TcpClient c, string host, ushort remotePort)
        {
            DateTime start = DateTime.UtcNow;
            try
            {
                c.NoDelay = true;
                c.Connect(host, remotePort);
                stream = c.GetStream();
            }
            catch (Exception)
            {
                connecting = false;
                if (!destroyed)
                {
                    Post((byte)DefaultMessageIDTypes.ID_CONNECTION_ATTEMPT_FAILED);
                }
                return;
            }
            connectMillis = (int)(DateTime.UtcNow - start).TotalMilliseconds;
            connecting = false;
            connected = true;
            Post((byte)DefaultMessageIDTypes.ID_CONNECTION_REQUEST_ACCEPTED);

            byte id = (byte)DefaultMessageIDTypes.ID_DISCONNECTION_NOTIFICATION;
            try
            {
                byte[] lengthBytes = new byte[4];
                while (true)
                {
                    if (!ReadFull(stream, lengthBytes, 4))
                    {
                        break; // the other side closed cleanly
                    }
                    int len = lengthBytes[0] | (lengthBytes[1] << 8) | (lengthBytes[2] << 16) | (lengthBytes[3] << 24);
                    byte[] payload = new byte[len];
                    if (len <= 0 || !ReadFull(stream, payload, len))
                    {
                        id = (byte)DefaultMessageIDTypes.ID_CONNECTION_LOST;
                        break;
                    }
                    stats.messagesReceived++;
                    stats.bytesReceived += (ulong)(len + 4);
                    received.Enqueue(new Packet(remote, payload));
                }
            }
            catch (Exception)
            {
                id = (byte)DefaultMessageIDTypes.ID_CONNECTION_LOST;
            }
            connected = false;
            if (!destroyed)
            {
                Post(id);
            }
        }

        private static bool ReadFull(NetworkStream s, byte[] into, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = s.Read(into, got, count - got);
                if (n <= 0)
                {
                    if (got == 0)
                    {
                        return false;
                    }
                    throw new IOException("connection closed inside a frame");
                }
                got += n;
            }
            return true;
        }

        private void Post(byte id)
        {
            received.Enqueue(new Packet(remote, new byte[] { id }));
        }

        public Packet Receive()
        {
            Packet p;
            return received.TryDequeue(out p) ? p : null;
        }

        /// <summary>
        /// Only clears the packet's data and length in this stub, while RakNet frees the packet; a
        /// packet should not be read after this call.
        /// </summary>
        public void DeallocatePacket(Packet packet)
        {
            packet.data = null;
            packet.length = 0;
        }

        /// <summary>Returns the number of bytes written (payload plus length prefix), or 0 when there is no connection.</summary>
        public uint Send(BitStream bitStream, PacketPriority priority, PacketReliability reliability, char orderingChannel, SystemAddress systemIdentifier, bool broadcast)
        {
            // Priority, reliability, ordering channel, target address and broadcast are all
            // ignored in this stub, and every payload goes in order over the one TCP stream,
            // whereas RakNet schedules and routes each message by these arguments.
            if (!connected || bitStream == null)
            {
                return 0;
            }
            byte[] payload = bitStream.GetData();
            if (payload.Length == 0)
            {
                return 0;
            }
            byte[] frame = new byte[payload.Length + 4];
            frame[0] = (byte)payload.Length;
            frame[1] = (byte)(payload.Length >> 8);
            frame[2] = (byte)(payload.Length >> 16);
            frame[3] = (byte)(payload.Length >> 24);
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            try
            {
                lock (sendLock)
                {
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                return 0;
            }
            stats.messagesSent++;
            stats.bytesSent += (ulong)frame.Length;
            return (uint)frame.Length;
        }

        public SystemAddress GetSystemAddressFromIndex(int index)
        {
            return (index == 0 && connected) ? remote : null;
        }

        public RakNetStatistics GetStatistics(SystemAddress systemAddress)
        {
            return (connected && systemAddress != null) ? stats : null;
        }

        /// <summary>No pings are exchanged over TCP; the time the connect took stands for the round trip.</summary>
        public int GetAveragePing(SystemAddress systemAddress)
        {
            return (connected && systemAddress != null) ? connectMillis : -1;
        }

        public int GetLowestPing(AddressOrGUID systemIdentifier)
        {
            return (connected && systemIdentifier != null && systemIdentifier.systemAddress != null) ? connectMillis : -1;
        }
    }
}
