/*
 * Wraps the last table's id, blind, game host, room type and desk type as properties with no
 * storage of their own. Each getter and setter forwards to the GlobalUserBaseInfo singleton, so
 * every RoomInfo instance reads and writes the same values.
 */
using System;
using ObdaVel.Public;

namespace Gaple.Table
{
	public class RoomInfo
	{
		public RoomInfo ()
		{
		}

		public int Id {
			get {
				return GlobalUserBaseInfo.GetInstance ().GetLastTableId ();
			}
			set {
				GlobalUserBaseInfo.GetInstance ().SetLastTableId (value);
			}
		}

		public long Blind {
			get { 
				// The stored blind is unsigned, so both accessors cast between long and UInt64.
				return (long)GlobalUserBaseInfo.GetInstance ().GetLastTableBlind ();
			}
			set {
				GlobalUserBaseInfo.GetInstance ().SetLastTableBlind ((UInt64)value);
			}
		}

		public string GameHost {
			get {
				return GlobalUserBaseInfo.GetInstance().GetLastGameHost ();
			}
			set {
				GlobalUserBaseInfo.GetInstance().SetLastGameHost (value);
			}
		}

		public Room_Type RoomType {
			get { 
				return GlobalUserBaseInfo.GetInstance ().GetRoomType ();
			}
			set {
				GlobalUserBaseInfo.GetInstance ().SetRoomType (value);
			}
		}

		public Desk_Type DeskType {
			get {
				return GlobalUserBaseInfo.GetInstance ().GetDeskType ();
			}
			set {
				GlobalUserBaseInfo.GetInstance ().SetDeskType (value);
			}
		}
	}
}
