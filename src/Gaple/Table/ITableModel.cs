/*
 * Declares the table model: room info, time config, two player maps, per-position scoring flags,
 * lists of last scorers and of players standing after game over, seat, position and user id
 * lookups, chip carry limits and two drop ratios.
 */
using System.Collections.Generic;

namespace Gaple.Table
{
    public interface ITableModel
    {
        RoomInfo GetRoomInfo();

        void SetRoomInfo(RoomInfo info);

        TimeConfig GetTimeConfig();

        void SetTimeConfig(TimeConfig cfg);

        void ClearTableModel();

        int GetLastDealerPosId();

        void SetLastDealerPosId(int posId);

        /// <summary>
        /// All players and players who joined the game are kept as two separate maps;
        /// UpdateJoinGamePlayInfo takes a user id and a UserInfo for the joined map only.
        /// </summary>
        Dictionary<int, UserInfo> GetPlayers();

        void SetPlayers(Dictionary<int, UserInfo> players);

        Dictionary<int, UserInfo> GetJoinGamePlayers();

        void SetJoinGamePlayers(Dictionary<int, UserInfo> players);

        void UpdateJoinGamePlayInfo(int userId, UserInfo info);

        void ClearLastJoinGamePlayerInfo();

        bool IsPlayersScoring(int posId);

        void SetPlayersScoring(int posId, bool bValue);

        void ClearPlayersScoring();

        List<int> GetLastScoringPlayers();

        void SetLastScoringPlayers(List<int> userIds);

        void ClearLastScoringPlayers();

        List<int> GetStandupPlayersFollowGameOver();

        void SetStandupPlayersFollowGameOver(List<int> userIds);

        void ClearStandupPlayersFollowGameOver();

        bool IsShowSeatHilightTips();

        void SetShowSeatHilightTips(bool bIsShow);

        /// <summary>
        /// Seat ids, position ids and user ids are distinct numbers; these five lookups convert
        /// among them, so pass the kind each method name asks for.
        /// </summary>
        int GetPosIdBySeatId(int seatid);

        int GetPosIdByUserId(int userid);

        int GetSeatIdByUserId(int userId);

        int GetSeatIdByPosId(int posId);

        int GetUserIdBySeatId(int seatId);

        void SetFirstSeatId(int seatid);

        bool IsMyselfSitdown();

        bool IsCheckPostFailedPoker();

        void SetCheckPostFailedPoker(bool bIsCheck);

        /// <summary>
        /// Carry limits and total chips come back as ulong, so they are never negative.
        /// </summary>
        ulong GetMinCarryBlind();

        void SetMinCarray(long minCarry);

        ulong GetMaxCarryBlind();

        ulong GetUserTotalChips();

        ulong GetSmallestMinCarryBlind();

        /// <summary>
        /// Before-draw and after-draw drop ratios are stored as two separate int properties.
        /// </summary>
        int DropRatioBeforeDrawn { get; set; }

        int DropRatioAfterDrawn { get; set; }

    }
}
