/*
 * Asks the server to seat the local player. evt.data holds a position id, which the table model
 * converts to a seat id before the request is sent.
 */
using UnityEngine;
using GG_GameMsg;
using ObdaVel.Table.Rummy;
using GG_GameCmd;

namespace Gaple.Table
{
	/// <summary> 请求坐下 </summary>
	public class ApplySeatCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject]
		public ITableService service { get; set; }
		
		[Inject]
		public ITableFacade facade { get; set; }
		
		[Inject]
		public ITableModel m_model { get; set; }
		
		public override void Execute()
		{
			int posId = (int)evt.data;

			// 转换位置Id成座位Id
			int seatId = m_model.GetSeatIdByPosId(posId);
			facade.send_GG_CMD_APPLY_SEAT(seatId, true);
		}
	}
}
