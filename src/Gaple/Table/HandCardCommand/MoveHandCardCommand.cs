/*
 * Applies a manual card drag to the hand: it checks the payload and both positions against the
 * model's hand list, then updates the model's hand combination. Bad payloads are logged and
 * dropped. Out-of-range positions re-dispatch the model's current combination as a reset, so the
 * view can return to the last valid layout. After MoveCard, the groups at the destination and
 * source positions are rebuilt. Then the whole combination is regrouped, and each of those two
 * groups is checked for automatic grouping.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.command.api;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;


namespace Gaple.Table.HandCardCommand
{
    /// <summary>
    /// 移动手牌命令， 适用于手动整理,
    /// evt.data 应该为 object[2], object[0] 为移动牌的原始index
    /// object[1] 为移动牌的目的index
    /// </summary>
    public class MoveHandCardCommand : EventCommand
    {
        [Inject]
        public ITableCardModel _cardModel { get; set; }

        public override void Execute()
        {
            if (evt == null)
            {
                TFDebugLog.Error("Move-HandCardCommand invalid evt");
                return;
            }
            if (evt.data == null)
            {
                TFDebugLog.Error("Move-HandCardCommand null evt.data");
                return;
            }
            object[] mapData = evt.data as object[];
            if (mapData == null || mapData.Length < 2)
            {
                TFDebugLog.Error("Move-HandCardCommand invalid evt.data, type cast failed");
                return;
            }

            // These are unboxing casts, so a payload holding anything other than boxed ints throws
            // InvalidCastException here instead of being logged.
            int srcIndex = (int)mapData[0];
            int destIndex = (int)mapData[1];
            List<Poker> handcards = _cardModel.GetHandcards();
            // Both indices must lie in 0..Count-1 of the current hand list. A null hand list takes
            // this path as well.
            if (handcards == null
                || srcIndex < 0 || srcIndex >= handcards.Count 
                || destIndex < 0 || destIndex >= handcards.Count
                )
            {
                TFDebugLog.Error("Move-HandCardCommand invalid param index");
                PokerModelCombination defcomb = _cardModel.GetHandcardComb();
                dispatcher.Dispatch(HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, defcomb);
                return;
            }
            if (srcIndex == destIndex)
            {
                return;
            }

            // Example: hand [A,B,C,D] with src 1 and dest 3. Removing B gives [A,C,D], and
            // inserting at 3 gives [A,C,D,B]. The destination index applies to the list after
            // removal.
            List<Poker> newSortedCards = new List<Poker>(); //重排后当前手牌
            newSortedCards.AddRange(handcards);
            Poker movecard = newSortedCards[srcIndex];
            newSortedCards.RemoveAt(srcIndex);
            newSortedCards.Insert(destIndex, movecard);

            PokerModelCombination operatedComb = _cardModel.GetHandcardComb();
            Poker wildpoker = _cardModel.GetWildcardPoker();
            // Without a valid wildcard the point passed to the group helpers is 0.
            int wildcardPoint = (wildpoker != null && wildpoker.isValid()) ? wildpoker.m_point : 0;
            operatedComb.MoveCard(srcIndex, destIndex, movecard);
            // Both group lookups run after MoveCard, so the indices refer to the layout after the
            // move. The destination group is resolved before the source group.
            PokerModelGroup destGroup = PokerGroupHelper.UpdateInvalidGroup(operatedComb, destIndex, wildcardPoint);
            PokerModelGroup srcGroup = PokerGroupHelper.UpdateInvalidGroup(operatedComb, srcIndex, wildcardPoint);
            
            // The full regroup runs before the two auto-group checks, so those checks see the
            // regrouped combination.
            PokerGroupHelper.UpdateGroup(operatedComb, wildcardPoint);
            PokerGroupHelper.CheckAutoGroup(operatedComb, destGroup);
            PokerGroupHelper.CheckAutoGroup(operatedComb, srcGroup);
        }
    }
}
