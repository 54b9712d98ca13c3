/*
 * Moves the player from the lobby to a table and keeps the lobby's room data. Two commands run the
 * move: one does an automatic match, and the other matches at a chosen level and room index, but
 * only if the user's chips fall within that room's carry limits. Both commands check that the
 * current scene is the lobby. Both set IsFirstEnterTableCompleted on the shared scene status
 * before they dispatch the match event and then call LobbySceneGotoTableScene. RoomModel holds the
 * blind-to-player-count map that the room list response fills. It reads the user's chips and the
 * carry limits from the global user info and the room config.
 */
using System.Collections.Generic;
using System;

using DGp = ObdaVel.DCenter;
using GA = GG_HallMsg;
using GG = GG_HallCmd.GG_EnumHallCmd;
using Strange = strange.extensions.command.impl.EventCommand;
using strange.extensions.command.impl;

using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Network;
using ObdaVel.DCenter;
using ObdaVel.Payment;
using ObdaVel.Personal;
using ObdaVel.GameCfg;

using Gaple;
using ObdaVel.Lobby;
using ObdaVel.Lobby.Room;

namespace ObdaVel.Lobby.Room
{
	public class ApplyAutoMatchRoomCommand : EventCommand
	{
		[Inject]
		public ISceneStatus _gSceneStatus { get; set; }

		public override void Execute()
		{
			// Any scene other than the lobby means a table is already loaded or loading, so the
			// request is logged and dropped instead of starting a second transition.
			if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
			{
				TFDebugLog.Error("LobbyGotoTable Failed: already in Table or loading to Table. ");
				return;
			}

			if (!_gSceneStatus.IsFirstEnterTableCompleted)
			{
				_gSceneStatus.IsFirstEnterTableCompleted = true;
			}

			// The match request goes out before the scene change is started through the helper.
			dispatcher.Dispatch(MainEvent.CMD_DC_AUTO_MATCH_ROOM);
			LobbyControlHelper.LobbySceneGotoTableScene(dispatcher, _gSceneStatus);
		}
	}

	public class ApplyBlindMatchRoomCommand : EventCommand
	{
		[Inject]
		public ISceneStatus _gSceneStatus { get; set; }

		[Inject]
		public IRoomModel m_model { get; set; }

		public override void Execute()
		{
			if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
			{
				TFDebugLog.Error("ApplyBlindMatchRoomCommand Failed: already in Table or loading to Table. ");
				return;
			}

			// The payload must be an object[] with a RoomLevel at index 0 and an int room index at
			// index 1. A null payload or different types throw here, because nothing guards these
			// casts.
			object[] args = evt.data as object[];
			RoomLevel roomLevel = (RoomLevel)args[0];
			int roomIndex = (int)args[1];

			Dictionary<RoomLevel, List<RoomCfgData>> roomCfg = GameCfgMgr.GetInstance().GetRoomCfgInfo();
			List<RoomCfgData> levelCfg = null;
			long blind = 0;
			bool found = roomCfg.TryGetValue(roomLevel, out levelCfg);
			// Blind stays 0 when the level is missing, its list is null or the index is out of
			// range, so all these cases end at the blind check below.
			if (found && levelCfg != null && roomIndex >= 0 && roomIndex < levelCfg.Count)
			{
				blind = (long)levelCfg[roomIndex].Blind;
			}

			if (blind <= 0)
			{
				TFDebugLog.Error("ApplyBlindMatchRoomCommand Failed: find no valid room blind in cfg. ");
				return;
			}

			ulong chips = m_model.GetUserTotalchips();
			ulong minCarry = m_model.GetMinCarryBlind(blind);
			ulong maxCarry = m_model.GetMaxCarryBlind(blind);
			// The blind is recorded as the last attempted match even when the carry check below
			// rejects the user.
			DCenterModel.LastTryMatchRoomBlind = blind;

			// A maxCarry of 0 means there is no upper limit. Example: with minCarry 1000 and
			// maxCarry 0, 5000 chips pass. With maxCarry 20000, 25000 chips fail and show the
			// "more chips" tip.
			if ((chips <= maxCarry || maxCarry == 0) && chips >= minCarry)
			{
				if (!_gSceneStatus.IsFirstEnterTableCompleted)
				{
					_gSceneStatus.IsFirstEnterTableCompleted = true;
				}

				dispatcher.Dispatch(MainEvent.CMD_DC_BLIND_MATCH_ROOM);
				LobbyControlHelper.LobbySceneGotoTableScene(dispatcher, _gSceneStatus);
				return;
			}

			// The else branch is reached only when maxCarry is non-zero and the chips exceed it.
			if (chips < minCarry)
			{
				TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.RoomListLessChips"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2f);
			}
			else
			{
				TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.RoomListMoreChips"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2f);
			}
		}
	}

	public class RoomModel : IRoomModel
	{
		/// <summary>
		/// The map is created on first read, so GetPlayerCountSortedByLevel never enumerates null.
		/// If null is assigned, the next read replaces it with an empty map.
		/// </summary>
		Dictionary<long,int> _roomPlayerCount;
		public Dictionary<long,int> RoomPlayerCount
		{
			get
			{
				if (null == _roomPlayerCount)
				{
					_roomPlayerCount = new Dictionary<long,int>();
				}
				return _roomPlayerCount;
			}
			set
			{
				_roomPlayerCount = value;
			}
		}

		bool isOpen;
		public bool IsOpenByActivityCenter {
			get;
			set;
		}
		public List<ulong> ActivityBlind {
			get;
			set;
		}
		/// <summary>
		/// Builds, for each configured level, a list that runs parallel to that level's room
		/// config, where the same index means the same room. Each count is looked up by the room's
		/// blind, with 0 when the server sent no entry. Example: blinds [100, 500] with
		/// RoomPlayerCount {100:7} give [7, 0].
		/// </summary>
		public Dictionary<RoomLevel, List<int>> GetPlayerCountSortedByLevel ()
		{
			//read Room Cfg
			Dictionary<RoomLevel,List<RoomCfgData>> roomCfg = GameCfgMgr.GetInstance().GetRoomCfgInfo();		
			//County default
			Dictionary<RoomLevel,List<int>> counts = new Dictionary<RoomLevel, List<int>>();
			//init default level --- counts
			foreach (KeyValuePair<RoomLevel,List<RoomCfgData>> kv in roomCfg) 
			{
				List<int> list = new List<int>();
				counts.Add(kv.Key,list);
			}

			foreach (KeyValuePair<RoomLevel,List<RoomCfgData>> cfgKV in roomCfg) 
			{
				RoomLevel curLevel = cfgKV.Key;
				for (int blindIndex = 0; blindIndex < cfgKV.Value.Count; blindIndex++) 
				{
					bool isCfged = false;
					foreach (KeyValuePair<long,int> kv in RoomPlayerCount) 
					{
						if (kv.Key == (long)cfgKV.Value [blindIndex].Blind) 
						{
							counts[curLevel].Add(kv.Value);
							isCfged = true;
						}
					}
					if(false == isCfged)
					{
						counts[curLevel].Add(0);
					}
				}
			}
			return counts;
		}

		public ulong GetUserTotalchips ()
		{
			return GlobalUserBaseInfo.GetInstance ().GetUserInfo ().userTotalChips;
		}

		public ulong GetMinCarry (RoomLevel roomLevel)
		{
			Dictionary<RoomLevel, List<RoomCfgData>> roomCfg = GameCfgMgr.GetInstance ().GetRoomCfgInfo ();
			if (roomCfg != null)
			{
				// Uses the first room of the level. A level missing from the config throws
				// KeyNotFoundException, and an empty list throws ArgumentOutOfRangeException.
				ulong minCarry = roomCfg[roomLevel] [0].MinCarryBlind;

				return minCarry;
			}
			return 0;
		}

		public ulong GetMinCarryBlind (long Blind)
		{
			// Convert.ToUInt64 throws OverflowException for a negative blind.
			return GameCfgMgr.GetInstance().GetRoomCfgByBlind(System.Convert.ToUInt64(Blind)).MinCarryBlind;
		}
		
		public ulong GetMaxCarryBlind (long Blind)
		{
			return GameCfgMgr.GetInstance().GetRoomCfgByBlind(System.Convert.ToUInt64(Blind)).MaxCarryBlind;
		}

		public int GetUserLevel ()
		{
			return GlobalUserBaseInfo.GetInstance ().GetUserInfo ().userLevel;
		}

		public string GetUserName ()
		{
			return GlobalUserBaseInfo.GetInstance ().GetUserInfo ().userName;
		}

		public string GetCoins()
		{
			return FormatUtility.GetFormatOmitChipsNum(GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips, true, 2);
		}

		/// <summary>
		/// Returns 0, 1 or 2, based on Level_2's minimum carry scaled by 2.5 and on Level_3's
		/// minimum carry. Example: with minimums of 10000 and 200000, 20000 chips give 0 (under
		/// 25000), 30000 give 1 and 250000 give 2.
		/// </summary>
		public int GetCurDefaultRoomLevel()
		{
			ulong chips = GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips;
			
			ulong level1MinCarry = GetMinCarry(RoomLevel.Level_2);
			ulong level2MaxCarry = GetMinCarry(RoomLevel.Level_3);
			
			if (chips < level1MinCarry * 2.5f)
			{
				return 0;
			}
			else if (chips > level2MaxCarry)
			{
				return 2;
			}
			else
			{
				return 1;
			}
		}
	}
}
