/*
 * Starts a room change. The switch-room event is dispatched first, and then the request is dropped
 * if a change is already pending. A seated player gets a loading screen, the pending flag set, a
 * quit-area request, and the change-room event 0.5 seconds later from a coroutine. An unseated
 * player gets the loading screen and the change-room event at once.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.context.api;
using ObdaVel.UI;
using ObdaVel.Table;

namespace Gaple.Table
{
	/// <summary> 尝试换房（发起换房流程） </summary>
	public class ApplyTryChangeRoomCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		
		[Inject]
		public ITableFacade tableFacade { get; set; }
		
		[Inject]
		public ITableState tableState { get; set; }
		
		[Inject]
		public ITableModel tableModel { get; set; }
		
		public override void Execute()
		{
			// 更改牌局状态前事件 
			dispatcher.Dispatch(TableCtrlEvent.EVENT_SWITCH_ROOM);

			// 还在等待退出时,不让重复点击
			if(tableState.IsWaitChangeRoom)
			{
				return;
			}

			if(tableModel.IsMyselfSitdown())
			{
				// 展示加载界面
                LoadingHelper.Instance.ShowNormalLoadingWithBg(string.Empty, true);
				// Set before anything is sent, so a repeated click returns at the check above.
				// This command never clears the flag.
				tableState.IsWaitChangeRoom = true;
				
                // 申请退出
				tableFacade.send_GG_CMD_QUIT_AREA();
			
				// 延迟换房
				MonoBehaviour mono = contextView.gameObject.GetComponent<MonoBehaviour>();
				if(null != mono)
				{
                    mono.StartCoroutine(_changeRoom());
                }
			}
			else
			{
                LoadingHelper.Instance.ShowNormalLoadingWithBg(string.Empty, true);
				
				dispatcher.Dispatch(ServiceEvent.Send_Apply_ChangeRoom_Event);
			}
		}
		
		/// <summary> 换房间 </summary>
		private IEnumerator _changeRoom()
		{
			yield return Yielders.GetWaitForSeconds(0.5f);
			
			dispatcher.Dispatch(ServiceEvent.Send_Apply_ChangeRoom_Event);
		}
	}
}
