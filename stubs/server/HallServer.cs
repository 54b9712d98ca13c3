// Part of the game's server stand-in: the hall (DCenter) server: token login, room list, matching and chip notices.
using System.Collections.Generic;
using System.Text;
using GG_HallCmd;
using GG_HallMsg;
using GG_SystemMsg;

namespace ObdaVel.Server
{
    /// <summary>
    /// Listens on ServerState.HallHost. The client opens the session itself (no server notice),
    /// logs in with its token, then asks for rooms; every match reply names a room and the table
    /// host (ServerState.TableHost, "ip:port").
    /// </summary>
    public partial class HallServer : NetServer
    {
        private readonly ServerState m_state;
        private readonly TableServer m_table;
        private readonly Dictionary<uint, NetConn> m_online = new Dictionary<uint, NetConn>();

        public HallServer(ServerState state, TableServer table) : base("hall", state.HallHost)
        {
            m_state = state;
            m_table = table;
            state.ChipsChanged += NotifyChips;
            HookStore(state);
            HookSocial(state);
        }

        protected override void OnPacket(NetConn conn, NetPacket p)
        {
            GG_EnumHallCmd cmd = (GG_EnumHallCmd)p.Header.cmdtype;
            if (cmd == GG_EnumHallCmd.GG_CMD_USER_TOKEN_LOGIN_DCENTER)
            {
                GG_UserTokenLoginDcenterRequest login = p.Read<GG_UserTokenLoginDcenterRequest>();
                conn.User = login.userToken == null ? null : m_state.FindByToken(Encoding.UTF8.GetString(login.userToken));
                m_state.Heard(conn.User, p.Header.cmdtype);
                if (conn.User != null)
                {
                    _signedInElsewhere(conn);
                    m_online[conn.User.Id] = conn;
                }
                conn.Reply(p, conn.User != null ? 0 : 1, new GG_UserTokenLoginDcenterResponse());
                return;
            }
            if (conn.User == null)
            {
                conn.Reply(p, 1, new GG_NormalResponse());
                return;
            }
            m_state.Heard(conn.User, p.Header.cmdtype);
            switch (cmd)
            {
                case GG_EnumHallCmd.GG_CMD_GET_ROOM_LIST:
                    {
                        GG_TypeRoomList rooms = new GG_TypeRoomList { roomType = 1 };
                        foreach (long blind in NetRooms.Blinds)
                        {
                            rooms.blindRooms.Add(new GG_RoomInfo { smallBlind = blind, minCarry = NetRooms.MinCarry(blind), playingCount = m_table.PlayingCount(blind) });
                        }
                        GG_GetRoomListResponse reply = new GG_GetRoomListResponse();
                        reply.roomList.Add(rooms);
                        conn.Reply(p, 0, reply);
                        break;
                    }
                case GG_EnumHallCmd.GG_CMD_GET_AUTO_MATCH_ROOM:
                    {
                        // The highest blind whose minimum carry the player can bring, else the lowest.
                        long blind = NetRooms.Blinds[0];
                        foreach (long b in NetRooms.Blinds)
                        {
                            if (NetRooms.MinCarry(b) <= conn.User.Chips)
                            {
                                blind = b;
                            }
                        }
                        conn.Reply(p, 0, new GG_GetAutoMatchRoomResponse { roomId = NetRooms.RoomOf(blind, 1), gameHost = _host() });
                        break;
                    }
                case GG_EnumHallCmd.GG_CMD_GET_BLIND_MATCH_ROOM:
                    {
                        GG_GetBlindMatchRoomRequest req = p.Read<GG_GetBlindMatchRoomRequest>();
                        int roomId = NetRooms.RoomOf(req.smallBlind, 1);
                        conn.Reply(p, roomId > 0 ? 0 : 1, new GG_GetBlindMatchRoomResponse { roomId = roomId, gameHost = _host() });
                        break;
                    }
                case GG_EnumHallCmd.GG_CMD_GET_CHANGE_MATCH_ROOM:
                    {
                        // Another room of the same blind: the next of the level's nine.
                        GG_GetChangeMatchRoomRequest req = p.Read<GG_GetChangeMatchRoomRequest>();
                        int n = req.currentRoomId % 10 % 9 + 1;
                        int roomId = NetRooms.RoomOf(req.smallBlind, n);
                        conn.Reply(p, roomId > 0 ? 0 : 1, new GG_GetChangeMatchRoomResponse { roomId = roomId, gameHost = _host() });
                        break;
                    }
                case GG_EnumHallCmd.GG_CMD_SEARCH_ROOM:
                    {
                        GG_SearchRoomRequest req = p.Read<GG_SearchRoomRequest>();
                        long blind = NetRooms.BlindOf(req.roomId);
                        conn.Reply(p, blind > 0 ? 0 : 1, new GG_SearchRoomResponse { roomId = req.roomId, gameHost = _host(), smallBlind = blind, playingCount = m_table.PlayingCount(blind) });
                        break;
                    }
                default:
                    conn.Reply(p, 1, new GG_NormalResponse());
                    break;
            }
        }

        protected override void OnClosed(NetConn conn)
        {
            NetConn known;
            if (conn.User != null && m_online.TryGetValue(conn.User.Id, out known) && known == conn)
            {
                m_online.Remove(conn.User.Id);
            }
        }

        /// <summary>Tells the player's hall session its new chip count (on ServerState.ChipsChanged: a game's result, a purchase).</summary>
        public void NotifyChips(User user)
        {
            NetConn conn;
            if (m_online.TryGetValue(user.Id, out conn))
            {
                conn.Notify(GG_EnumHallCmd.GG_CMD_PLAYER_CHIPS_CHANGE, new GG_PlayerChipsChangeRequest { userId = (int)user.Id, currentChips = user.Chips, maxChips = user.Chips });
            }
        }

        private byte[] _host()
        {
            return Encoding.UTF8.GetBytes(m_state.TableHost);
        }
    }
}
