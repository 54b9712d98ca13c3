/*
 * Reads the hand combination from the injected card model and dispatches it as the update event
 * payload, so listeners refresh from the model's current grouping. The incoming event's data is
 * ignored.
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
    /// 更新手牌model命令
    /// </summary>
    public class UpdateHandCardModelCombCommand : EventCommand
    {
        [Inject]
        public ITableCardModel _cardModel { get; set; }

        [Inject]
        public ITableState tableState { get; set; }

        public override void Execute()
        {
            PokerModelCombination comb = _cardModel.GetHandcardComb();
            dispatcher.Dispatch(HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_MODEL_COMB, comb);
        }

    }

}
