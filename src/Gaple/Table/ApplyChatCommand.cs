/*
 * Sends a chat line for a seated player and shows it at once at that player's own seat, or shows a
 * not-seated tip otherwise.
 */
using ObdaVel;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
namespace Gaple.Table
{
    public class ApplyChatCommand : EventCommand
    {
        [Inject]
        public ITableModel model { get; set; }
        [Inject]
        public ITableService service { get; set; }
        [Inject]
        public ITableFacade facade { get; set; }

        [Inject]
        public IUserBaseInfoModel m_userModel { get; set; }

        public override void Execute()
        {
            if (model.IsMyselfSitdown())
            {
                // The event data must be an object array holding the message text at index 0 and a
                // bool at index 1; a non-bool value at index 1 throws on the cast.
                object[] paramList = evt.data as object[];
                string msg = paramList[0] as string;
                bool isSmiley = (bool)paramList[1];

                facade.send_GG_CMD_APPLY_CHAT(msg, 0);
                // The local echo carries the sender's position id, looked up from the own user id,
                // followed by the text.
                object[] param = 
                {
                 model.GetPosIdByUserId(m_userModel.GetUserId()),
                 msg 
                 };
            dispatcher.Dispatch(ObdaVel.Table.Rummy.SeatCtrlEvent.EVENT_SHOW_CHAT, param);
            }
            else
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.IsNotSitDown"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
            }
        }
        private void onComplete(IEvent evt)
        {

        }
    }
}
