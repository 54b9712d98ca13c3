/*
 * Sends the trustee-off request through the table facade, with no arguments and no local state
 * change.
 */
using UnityEngine;
using GG_GameMsg;

namespace Gaple.Table
{
	/// <summary> 请求取消托管 </summary>
	public class ApplyTrusteeOffCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject]
		public ITableModel model { get; set; }
		
		[Inject]
		public ITableService service { get; set; }
		
		[Inject]
		public ITableFacade facade { get; set; }
		
		public override void Execute()
		{
			facade.send_GG_CMD_APPLY_TRUSTEE_OFF();
		}
	}
}
