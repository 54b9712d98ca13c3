/*
 * Command for the stand-up request. It receives the table service, facade, model, state, user info
 * and context by injection. Its Execute method contains no statements, so dispatching it sends
 * nothing and changes no state.
 */
using UnityEngine;
using GG_GameMsg;
using GG_GameCmd;
using strange.extensions.context.api;
using ObdaVel.UI;
using ObdaVel.Table.Rummy;

namespace Gaple.Table{
	/// <summary> 申请站起协议 </summary>
	public class ApplyStandupCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject]
		public ITableService service { get; set; }
		
		[Inject]
		public ITableFacade facade { get; set; }
		
		[Inject]
		public ITableModel m_model { get; set; }
		
		[Inject]
		public ITableState m_state { get; set; }
		
		[Inject]
		public IUserBaseInfoModel m_userInfo { get; set; }
		
		[Inject(ContextKeys.CONTEXT)]
		public IContext m_context { get; set; }
		
		public override void Execute()
		{
		}
	}
}
