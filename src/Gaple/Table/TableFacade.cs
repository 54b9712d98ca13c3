/*
 * Builds the table's outgoing game requests. Each public method fills a protobuf request with the
 * caller's arguments and the current user id and room id, read from the injected user and table
 * models at call time, then hands it to the injected ITableService. Login, enter-room and
 * flush-room go through SendRequestImmediately; they catch any exception, log it and return 0. The
 * other requests use SendRequest and let exceptions reach the caller. Requests obtained from
 * GGGameMsgFactory by command number are skipped without error when the result is not the expected
 * type. Friend and gift-change notices travel as JSON strings inside the generic transmit message.
 */
namespace Gaple.Table
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	using UnityEngine;

	using ProtoBuf;
	using strange.extensions.context.api;
	using strange.extensions.dispatcher.eventdispatcher.api;
	using ObdaVel.Main;
	using ObdaVel.Network;
	using ObdaVel.BagSystem;
	using GG_GameCmd;
	using GG_GameMsg;
	using ObdaVel.Table.Rummy;
	
	public class TableFacade : ITableFacade
	{
		/// <summary>
		/// The IoC framework fills these properties after construction, so none can be used from a
		/// constructor. These two are looked up by context key; the rest are bound by type alone.
		/// </summary>
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }

		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher dispatcher { get; set; }

		[Inject]
		public IUserBaseInfoModel g_UserBaseInfo { set; get; }

		[Inject]
		public ITableModel g_TableModel { set; get; }

		/// <summary>
		/// Every request leaves through this service. It returns 0 when it has no session, and the
		/// send methods here pass that value back unchanged.
		/// </summary>
		[Inject]
		public ITableService netService { get; set; }

		/// <summary>
		/// 牌纸牌操作管理
		/// </summary>
		[Inject]
		public ITableCardModel m_cardModel { get; set; }

		#region 网络请求封装调用
		/// <summary>
		/// Reads the login token from the service and encodes it with Encoding.Default, so its
		/// bytes depend on the runtime's default encoding. Returns the service's result, or 0 if
		/// building or sending throws.
		/// </summary>
		public UInt32 send_GG_CMD_USER_TOKEN_LOGIN_GAMESVR()
		{
			try
			{
				string userToken = netService.UserToken;
				GG_UserTokenLoginRequest request = new GG_UserTokenLoginRequest();
				request.userToken = System.Text.Encoding.Default.GetBytes(userToken);

				return _sendRequestImmediatly(GG_EnumGameCmd.GG_CMD_USER_TOKEN_LOGIN_GAMESVR, request);
			}
			catch (Exception ex)
			{
				TFDebugLog.Exception(ex);
			}

			return 0;
		}

		/// <summary>
		/// Asks to enter the room held by the table model, sending the user's id and name. Any
		/// exception is logged and the method returns 0, which is also what the service returns
		/// when no session is open.
		/// </summary>
		public UInt32 send_GG_CMD_ENTER_AREA(bool autoSitdown, bool autoBuyIn)
		{
			try
			{
				int nRoomId = g_TableModel.GetRoomInfo().Id;
				int userid = g_UserBaseInfo.GetUserId();
				string username = g_UserBaseInfo.GetUserName();

				GG_ApplyEnterRoomRequest request = new GG_ApplyEnterRoomRequest();
				request.userId = userid;
				request.roomId = nRoomId;
				request.playerName = System.Text.Encoding.Default.GetBytes(username);

				return _sendRequestImmediatly(GG_EnumGameCmd.GG_CMD_APPLY_ENTER_ROOM, request);
			}
			catch (Exception ex)
			{
				TFDebugLog.Exception(ex);
			}

			return 0;
		}

		/// <summary>
		/// 发送刷新金币场房间申请
		/// </summary>
		/// <returns></returns>
		public UInt32 send_GG_CMD_APPLY_FLUSHROOM()
		{
			try
			{
				GG_ApplyFlushRoomRequest request = new GG_ApplyFlushRoomRequest();
				request.userId = g_UserBaseInfo.GetUserId();
				request.roomId = g_TableModel.GetRoomInfo().Id;
				request.playerName = System.Text.Encoding.Default.GetBytes(g_UserBaseInfo.GetUserName());

				return _sendRequestImmediatly(GG_EnumGameCmd.GG_CMD_APPLY_FLUSHROOM, request);
			}
			catch (Exception ex)
			{
				TFDebugLog.Exception(ex);
			}

			return 0;
		}

		/// <summary>
		/// 发送抽牌消息
		/// </summary>
		/// <param name="type">Type.</param>
		public void SendApplyDrawCard(DrawCardType type)
		{
			var cmd = GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD;
			// The factory builds the request from the numeric command id. The as-cast turns a
			// missing or mismatched request into null, and in that case nothing is sent and no
			// error is raised.
			var request = GGGameMsgFactory.makeRequest(Convert.ToInt32(cmd)) as GG_ApplyDigCardRequest;
			if (request != null) {
				request.userId = g_UserBaseInfo.GetUserId ();
				request.roomId = g_TableModel.GetRoomInfo().Id;
				// The enum is sent as its integer value.
				request.digType = (int)type;
				_sendRequest (cmd, request);
			}
		}

		/// <summary>
		/// 发生请求打出为打出的牌消息
		/// </summary>
		public void SendApplyDrop()
		{
			var cmd = GG_EnumGameCmd.GG_CMD_APPLY_DROP;
			var request = GGGameMsgFactory.makeRequest(Convert.ToInt32(cmd)) as GG_ApplyDropRequest;
			if (request != null) {
				request.userId = g_UserBaseInfo.GetUserId ();
				request.roomId = g_TableModel.GetRoomInfo().Id;
				_sendRequest (cmd, request);
			}
		}

		/// <summary>
		/// 发送申请糊牌声明的消息
		/// </summary>
		/// <param name="cardGroup">Card group.</param>
		public void SendApplyWinDeclare (List<PB_CardGroup> cardGroup, GG_PokerCard declareCard)
		{
			// Both inputs are required. If either is null, the method returns without sending.
			if (cardGroup == null || declareCard == null) 
			{
				return;
			}

			var cmd = GG_EnumGameCmd.GG_CMD_APPLY_DECLARE;
			var request = GGGameMsgFactory.makeRequest(Convert.ToInt32(cmd)) as GG_ApplyDeclareRequest;
			if (request != null) 
			{
				request.userId = g_UserBaseInfo.GetUserId ();
				request.roomId = g_TableModel.GetRoomInfo().Id;
				// The list is cleared first so the outgoing request holds exactly the caller's
				// groups, whatever the factory put there.
				request.cardGroup.Clear ();
				request.cardGroup.AddRange (cardGroup);
				request.declareCard = declareCard;
				_sendRequest (cmd, request);
			}
		}

		/// <summary>
		/// 发送缺牌声明
		/// </summary>
		/// <param name="groups">Groups.</param>
		public void SendApplyLoseDeclare(List<PB_CardGroup> groups)
		{
			// A null list sends nothing. An empty list is still sent, as a declaration with no
			// groups.
			if (groups == null) 
			{
				return;
			}

			var cmd = GG_EnumGameCmd.GG_CMD_APPLY_LOSE_DECLARE;
			var request = GGGameMsgFactory.makeRequest(Convert.ToInt32(cmd)) as GG_ApplyLoseDeclareRequest;
			if (request != null) 
			{
				request.userId = g_UserBaseInfo.GetUserId ();
				request.roomId = g_TableModel.GetRoomInfo().Id;
				request.cardGroup.Clear ();
				request.cardGroup.AddRange (groups);
				_sendRequest (cmd, request);
			}
		}

		/// <summary>
		/// 请求房间状态严
		/// </summary>
		public void SendApplyRoomStatus()
		{
			var cmd = GG_EnumGameCmd.GG_CMD_APPLY_ROOM_STATUS;
			var request = GGGameMsgFactory.makeRequest(Convert.ToInt32(cmd)) as GG_ApplyRoomStatusRequest;
			if (request != null) 
			{
				request.userId = g_UserBaseInfo.GetUserId ();
				request.roomId = g_TableModel.GetRoomInfo().Id;
				_sendRequest (cmd, request);
			}
		}

		/// <summary>
		/// Builds the request directly rather than through the factory and has no exception
		/// handling, so a failure in either model propagates to the caller.
		/// </summary>
		public void send_GG_CMD_APPLY_PLAYER_POST(GG_PokerCard card, int score)
		{
			GG_ApplyPostCardRequest request = new GG_ApplyPostCardRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;
			request.card = card;
			request.appScore = score;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_POST_CARD, request);
		}

		// 托管
		public void send_GG_CMD_APPLY_TRUSTEE_OFF()
		{
			GG_ApplyTrusteeOffRequest request = new GG_ApplyTrusteeOffRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_TRUSTEE_OFF, request);
		}

		// 上位
		public void send_GG_CMD_APPLY_SEAT(int seat_number, bool auto_buy_in)
        {
			GG_ApplySeatRequest request = new GG_ApplySeatRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;
			request.seatNumber = seat_number;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_SEAT, request);
		}

		// 下位
		public void send_GG_CMD_APPLY_STANDUP()
		{
			GG_ApplyStandupRequest request = new GG_ApplyStandupRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_STANDUP, request);
		}

		// 退出桌子
		public void send_GG_CMD_QUIT_AREA()
		{
			GG_ApplyQuitRoomRequest request = new GG_ApplyQuitRoomRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_QUIT_ROOM, request);
		}

		public void send_GG_CMD_APPLY_AUTO_STANDUP ()
		{

		}

		/// <summary>
		/// 发送关闭自动弹出的战绩总结报告消息
		/// </summary>
		public void send_GG_CMD_APPLY_CLOSE_FINAL_REPORT ()
		{
			// Sends the close-account-box command with only the user and room ids.
			var cmd = GG_EnumGameCmd.GG_CMD_APPLY_CLOSE_ACCOUNT_BOX;
			GG_ApplyCloseAccountBoxRequest request = (GGGameMsgFactory.makeRequest((int)cmd)) as GG_ApplyCloseAccountBoxRequest;
			request.userId = g_UserBaseInfo.GetUserId ();
			request.roomId = g_TableModel.GetRoomInfo().Id;

			_sendRequest (cmd, request);
		}

		// 表情
		public void send_GG_CMD_APPLY_FACESHOW(byte face_id)
		{
			GG_ApplyFaceShowRequest request = new GG_ApplyFaceShowRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;
			// The face id is one byte, so only values 0 to 255 can be sent.
			request.faceId = face_id;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_FACESHOW, request);
		}

		// 聊天
		public void send_GG_CMD_APPLY_CHAT(string chat_content, byte isShotcut)
		{
			GG_ApplyChatRequest request = new GG_ApplyChatRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;
			// The chat text is encoded with Encoding.Default, the same as the names and token
			// above.
			request.chatContent = System.Text.Encoding.Default.GetBytes(chat_content);
			request.IsShortcut = isShotcut;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_CHAT, request);
		}

		// 道具赠送
		public void send_GG_CMD_APPLY_USE_PROPS(int nUserId, string cPropId)
		{
			GG_ApplyUsePropsRequest request = new GG_ApplyUsePropsRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;
			request.acceptUserId = nUserId;
			// The prop id string goes out as bytes under propsName, addressed to acceptUserId.
			request.propsName = System.Text.Encoding.Default.GetBytes(cPropId);

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_USE_PROPS, request);
		}

		// 发送添加好友信息
		public void send_GG_CMD_APPLY_ADD_FRIEND(int nFriendId)
		{	
			// For user 1001 adding 2002, this produces {"user_id":1001,"friend_id":2002}, which is
			// sent with transmit id 0.
			LitJson.JsonData data = new LitJson.JsonData ();
			data ["user_id"] = g_UserBaseInfo.GetUserId ();
			data ["friend_id"] = nFriendId;

			send_GG_CMD_APPLY_TRANSMIT_MESSAGE(TransmitMsgType.TransmitMsgType_Add_Friends,data.ToJson(),0);
		}

		// 赠送道具
		#region TransmitMsgType_Present_Gift

		public void send_GG_CMD_apply_present_gift (List<int> accpet_player_id, GiftBaseInfo giftdata)
		{
			// Every id in the list is appended to acceptorId in order, so duplicates are sent as
			// given. An empty list sends a gift with no acceptors.
			GG_ApplyPresentGiftRequest request = new GG_ApplyPresentGiftRequest ();

			int player_user_id = g_UserBaseInfo.GetUserId();	
			request.userId = player_user_id;
			request.roomId = g_TableModel.GetRoomInfo().Id;
			//接收赠送的玩家的id
			for (int i = 0; i < accpet_player_id.Count; i++) {
				int accpet_player = accpet_player_id [i];
				(request as GG_ApplyPresentGiftRequest).acceptorId.Add (accpet_player);
			}

			//赠送礼物的id
			request.giftId = giftdata.m_gift_id;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_PRESENT_GIFT, request);
		}

		public void send_GG_CMD_apply_my_gift_change(GiftBaseInfo giftdata)
		{
			LitJson.JsonData data = new LitJson.JsonData ();
			data ["user_id"] = g_UserBaseInfo.GetUserId ();
			data ["gift_id"] = giftdata.m_gift_id;
			// The bool becomes 1 or 0. For example, gift 7 in use yields "gift_id":7,"is_using":1
			// along with its image URL.
			data ["is_using"] = giftdata.m_is_using == true ? 1 : 0;
			data ["gift_url"] = giftdata.m_imgUrl;

			send_GG_CMD_APPLY_TRANSMIT_MESSAGE(TransmitMsgType.TransmitMsgType_My_Gift_Change,data.ToJson(),0);
		}

		#endregion


		/// <summary>
		/// 发送通用透传协议的消息
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="jData">J data.</param>
		/// <param name="uTransmitMsgId">U transmit message identifier.</param>
		public void send_GG_CMD_APPLY_TRANSMIT_MESSAGE (TransmitMsgType type, string jData, short uTransmitMsgId = 0)
		{
			// The type goes out as its integer value and the JSON text as Encoding.Default bytes.
			// The message id defaults to 0, and both JSON callers above pass 0 explicitly.
			GG_ApplyTransmitMessageRequest request = new GG_ApplyTransmitMessageRequest();
			request.userId = g_UserBaseInfo.GetUserId();
			request.roomId = g_TableModel.GetRoomInfo().Id;
			request.transmitMsgType = (int)type;
			request.transmitJsonData = System.Text.Encoding.Default.GetBytes(jData);
			request.transmitMsgId = uTransmitMsgId;

			_sendRequest(GG_EnumGameCmd.GG_CMD_APPLY_TRANSMIT_MESSAGE, request);
		}

		/// <summary>
		/// This is the normal send path. It returns whatever the service returns.
		/// </summary>
		private UInt32 _sendRequest(Enum cmdType, IExtensible request)
		{
			return netService.SendRequest(cmdType, request);
		}

		/// <summary>
		/// This path is used only by the login, enter-room and flush-room requests above.
		/// </summary>
		private UInt32 _sendRequestImmediatly(Enum cmdType, IExtensible request)
		{
			return netService.SendRequestImmediately(cmdType, request);
		}
		#endregion
    }
}
