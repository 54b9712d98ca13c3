using System.Collections.Generic;
using ObdaVel.GameCfg;

namespace ObdaVel.Lobby.Room
{
	/// <summary>
	/// Room data used to choose and check the blind level before entering a table.
	/// </summary>
	public interface IRoomModel
	{
		/// <summary>
		/// 房间ID，RoomID， 当前玩家人数，用于判断是否有人
		/// </summary>
		Dictionary<long, int> RoomPlayerCount{get;set;}
		
		/// <summary>
		/// 根据RoomLevel排序房间 ID列表
		/// Dictionary<RoomLevel, List<RoomID>>
		/// </summary>
		/// <param name="data">Data.</param>
		Dictionary<RoomLevel, List<int>> GetPlayerCountSortedByLevel();

        /// <summary>
        /// Chip amounts are unsigned, so a subtraction that goes below zero wraps around instead of
        /// turning negative.
        /// </summary>
        ulong GetUserTotalchips();
        ulong GetMinCarry(RoomLevel roomLevel);
		/// <summary>
		/// Takes a blind value, while GetMinCarry takes a RoomLevel. Do not pass one in place of
		/// the other.
		/// </summary>
		ulong GetMinCarryBlind(long blind);
		ulong GetMaxCarryBlind(long Blind);
        int GetUserLevel();
		string GetUserName();

		string GetCoins();

		/// <summary>
		/// 当前默认可带入大盲档次
		/// </summary>
		/// <returns>The cur default room level.</returns>
		int GetCurDefaultRoomLevel();

		/// <summary>
		/// 是否是处于活动中心需要
		/// </summary>
		/// <value><c>true</c> if this instance is open by activity center; otherwise, <c>false</c>.</value>
		bool IsOpenByActivityCenter{get;set;}

		/// <summary>
		/// 活动可以选/快速自动匹配/大盲入场/入场后检查RoomID对应的GetBlind是否在这个数组中
		/// </summary>
		/// <value>The activity blind.</value>
		List<ulong> ActivityBlind{get;set;}
    }
}
