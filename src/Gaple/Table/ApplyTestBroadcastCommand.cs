/*
 * Builds a transmit-message request with a fixed text for the current user and room. It sends the
 * request straight through the service's immediate-send path instead of the table facade.
 */
using UnityEngine;
using GG_GameMsg;
using GG_GameCmd;
using ObdaVel.Table.Rummy;
using System.Text;

namespace Gaple.Table
{
	/// <summary> 请求广播测试 </summary>
	public class ApplyTestBroadcastCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject]
		public ITableService service { get; set; }
		
		[Inject]
		public ITableFacade facade { get; set; }
		
		[Inject]
		public ITableModel model { get; set; }
		
		[Inject]
		public IUserBaseInfoModel userInfo { get; set; }
		
		public override void Execute()
		{
			GG_ApplyTransmitMessageRequest request = new GG_ApplyTransmitMessageRequest();
			request.userId = userInfo.GetUserId();
			request.roomId = model.GetRoomInfo().Id;
			request.transmitMsgType = 111;
			request.transmitMsgId = 123;
			string str = "this is a test broadcast message";
			// The text is converted to bytes with Encoding.Default and stored as the JSON payload
			// field.
			request.transmitJsonData = Encoding.Default.GetBytes(str);

			service.SendRequestImmediately(GG_EnumGameCmd.GG_CMD_APPLY_TRANSMIT_MESSAGE, request);
		}
	}
}
