/*
 * Handles a face-show request at the table. When the local player is seated, it sends the face id
 * to the server and immediately dispatches a local event so the player's own seat shows it.
 * Otherwise it shows a centered tip, lasting two seconds, saying the player is not sitting down.
 */
using UnityEngine;
using GG_GameMsg;
using GG_GameCmd;
using ObdaVel.UI;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;

namespace Gaple.Table
{
	/// <summary> 请求赠送大头贴 </summary>
	public class ApplyFaceShowCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject]
		public ITableModel model { get; set; }
		
		[Inject]
		public ITableService service { get; set; }
		
		[Inject]
		public ITableFacade facade { get; set; }

		[Inject]
		public IUserBaseInfoModel m_userModel{ get; set; }
		
		public override void Execute()
		{
			if(model.IsMyselfSitdown())
			{
				// evt.data must be a boxed int, or the cast throws. The id is narrowed to byte for
				// the request, so values above 255 wrap.
				int faceId = (int)evt.data;
				facade.send_GG_CMD_APPLY_FACESHOW((byte)faceId);

				object[] param = new object[]
				{
					model.GetPosIdByUserId( m_userModel.GetUserId() ),
					faceId
				};

				this.dispatcher.Dispatch(SeatCtrlEvent.EVENT_SHOW_FACE, param);
			}
			else
			{
				TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.IsNotSitDown"),
				                             CommonTips.TipsType.MiddleTips,
				                             CommonTips.AppearType.FadeOutAndIn,
				                             2.0f);
			}
		}
		
		private void onComplete(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			
		}
	}
}
