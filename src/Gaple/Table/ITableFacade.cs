/*
 * Declares the table facade's request calls, one method per command: token login, entering,
 * refreshing and quitting the area, drawing, dropping, posting and declaring cards, seating and
 * standing, plus chat, props, friends and gifts. Only the first three return a value, a uint.
 */
using ProtoBuf;

using System.Collections.Generic;
using GG_GameMsg;
using ObdaVel.Public;
using strange.extensions.injector.api;
using ObdaVel.BagSystem;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Gaple.Table
{
	public interface ITableFacade
	{

		/// <summary>
		/// Get and set, so whoever builds the facade assigns the IEventDispatcher it exposes.
		/// </summary>
		IEventDispatcher dispatcher { get; set; }

		uint send_GG_CMD_USER_TOKEN_LOGIN_GAMESVR ();
		uint send_GG_CMD_ENTER_AREA (bool autoSitdown, bool autoBuyIn);
		uint send_GG_CMD_APPLY_FLUSHROOM ();
        void send_GG_CMD_QUIT_AREA();
		void SendApplyDrawCard (ObdaVel.Table.Rummy.DrawCardType type);
        void SendApplyDrop();
		void SendApplyWinDeclare (List<PB_CardGroup> cardGroup, GG_PokerCard declareCard);
		void SendApplyLoseDeclare (List<PB_CardGroup> groups);
		void SendApplyRoomStatus ();
		void send_GG_CMD_APPLY_PLAYER_POST (GG_PokerCard poker,int score);
        void send_GG_CMD_APPLY_TRUSTEE_OFF ();
        void send_GG_CMD_APPLY_SEAT (int seat_number, bool auto_buy_in);
        void send_GG_CMD_APPLY_STANDUP();
        void send_GG_CMD_APPLY_AUTO_STANDUP();
        void send_GG_CMD_APPLY_CLOSE_FINAL_REPORT();
        void send_GG_CMD_APPLY_FACESHOW(byte face_id);
        void send_GG_CMD_APPLY_CHAT(string chat_content, byte isShotcut);
        void send_GG_CMD_APPLY_USE_PROPS(int accpet_player_id, string props_name);
        void send_GG_CMD_APPLY_ADD_FRIEND(int friendUid);
        /// <summary>
        /// uTransmitMsgId is optional and is 0 when omitted; the payload travels as a JSON string
        /// next to its TransmitMsgType.
        /// </summary>
        void send_GG_CMD_APPLY_TRANSMIT_MESSAGE(TransmitMsgType type,string transmit_json_data, short uTransmitMsgId = 0);
        void send_GG_CMD_apply_my_gift_change(GiftBaseInfo giftdata);
        /// <summary>
        /// Takes a list of receiver ids, so one call can cover several players, unlike the single
        /// id of send_GG_CMD_APPLY_USE_PROPS.
        /// </summary>
        void send_GG_CMD_apply_present_gift(List<int> accpet_player_id, GiftBaseInfo giftdata);

	}
}
