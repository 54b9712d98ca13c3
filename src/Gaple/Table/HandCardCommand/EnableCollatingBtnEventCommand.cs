/*
 * Relays the incoming payload unchanged as the collating-button enable event, so listeners get
 * exactly what the sender put in evt.data; when the event itself is missing it logs an error and
 * dispatches nothing.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.command.api;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;

namespace Gaple.Table.HandCardCommand
{
    /// <summary>
    /// 是否可以点击手牌整理按鈕命令
    /// </summary>
    public class EnableCollatingBtnEventCommand : EventCommand
    {
        public override void Execute()
        {
            if (evt == null)
            {
                TFDebugLog.Error("ShowTableLightTipCommand invalid evt");
                return;
            }

            dispatcher.Dispatch(ButtonCtrlEvent.EVENT_ENABLE_COLLATING_BTN_EVENT, evt.data);
        }
    }
}
