/*
 * Leaves the current area. It sends the quit request at once, then uses a coroutine on the context
 * view's MonoBehaviour to dispatch the return-to-lobby event 0.2 seconds later.
 */
using UnityEngine;
using System.Collections.Generic;
using GG_GameMsg;
using GG_GameCmd;
using System.Collections;
using strange.extensions.context.api;
using ObdaVel.UI;
using ObdaVel.Table;

namespace Gaple.Table
{
	/// <summary> 申请换区协议 </summary>
	public class ApplyQuitAreaCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		
		[Inject]
		public ITableFacade facade { get; set; }
		
		public override void Execute()
		{
            // 发送换房协议
            facade.send_GG_CMD_QUIT_AREA();
			
            // 延迟返回大厅
			MonoBehaviour mono = contextView.gameObject.GetComponent<MonoBehaviour>();
			// Without a MonoBehaviour on the context view, the quit request is still sent but no
			// lobby event follows.
			if(null != mono)
				mono.StartCoroutine(_quitRoom());
		}
		
		/// <summary> 返回大厅 </summary>
		private IEnumerator _quitRoom()
		{
			yield return Yielders.GetWaitForSeconds(0.2f);
			
			dispatcher.Dispatch(TableCtrlEvent.CMD_GO_BACK_TO_LOBBY);
		}
	}
}
