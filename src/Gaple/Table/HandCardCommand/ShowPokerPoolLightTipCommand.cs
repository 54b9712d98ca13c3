/*
 * Relays the incoming payload unchanged as the poker-pool light-tip event, so listeners get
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
    /// 显示牌池提示光效命令
    /// </summary>
    public class ShowPokerPoolLightTipCommand : EventCommand
    {
        public override void Execute()
        {
            if (evt == null)
            {
                TFDebugLog.Error("ShowTableLightTipCommand invalid evt");
                return;
            }

            dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_SHOW_POKER_POOL_LIGHT_TIP, evt.data);
        }
    }
}
