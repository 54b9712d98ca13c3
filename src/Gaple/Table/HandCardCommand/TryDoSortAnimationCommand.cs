/*
 * Takes a sorted card combination from the event data, checks it against the current hand, works
 * out where each hand card moves, saves the new order in the card model and then dispatches the
 * sort event. Each failed check logs and returns before the model is touched. The move map is
 * computed from the hand as it was before the model is updated. Listeners get the map together
 * with the combination read back from the model.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.command.api;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;
using ObdaVel.Utils;
using UnityEngine;

namespace Gaple.Table.HandCardCommand
{
    /// <summary>
    /// 尝试运行手牌重排后的动画
    /// </summary>
    public class TryDoSortAnimationCommand : EventCommand
    {
        /// <summary>
        /// Supplies the current hand and receives the sorted result.
        /// </summary>
        [Inject]
        public ITableCardModel _cardModel { get; set; }

        public override void Execute()
        {
            // Every failure re-enables the collating button so the player can try again.
            PokerModelCombination comb = evt != null ? evt.data as PokerModelCombination : null;
            if (comb == null)
            {
                TFDebugLog.Error("[TryDoSortAnimationCommand]Command failed. invalid new model comb");
                _enableCollatingBtnEvent(true);
                return;
            }

            List<Poker> orgpokers = _cardModel.GetHandcards();
            if (orgpokers == null)
            {
                TFDebugLog.Error("[TryDoSortAnimationCommand]Command failed. invalid handcards");
                _enableCollatingBtnEvent(true);
                return;
            }

            List<Poker> sortedpokers = new List<Poker>();
            // The combination fills sortedpokers with its cards in their new order.
            comb.GetRefOfPokers(sortedpokers);
            // A sorted list of a different size cannot map back one-to-one, so it is refused.
            if (sortedpokers == null || sortedpokers.Count != orgpokers.Count)
            {
                string log = "[TryDoSortAnimationCommand]Command failed. invalid new sortedcards of model comb";
                // GetPathString appends each piece to log, so the message ends with every hand
                // card written as [point,color].
                log = StringBuilderHelper.GetPathString(log, "handcard: ");
                for (int i = 0; i < orgpokers.Count; i++)
                {
                    log = StringBuilderHelper.GetPathString(log, "[", orgpokers[i].m_point.ToString(), ",", orgpokers[i].m_color.ToString(), "]");
                }
                TFDebugLog.Error(log);
                _enableCollatingBtnEvent(true);
                return;
            }


            // Starts null so the check below also catches a mapper that reports success without
            // giving a map.
            int[] dest = null;
            // dest maps each old hand position to its new one; it drives the move animation.
            bool succ = PokerCalculate.GetSortedDestIndex(orgpokers, sortedpokers, out dest);
            if (!succ || dest == null)
            {
                string log = "[TryDoSortAnimationCommand]Command failed. invalid mapped index in sorted pokers. ";
                log = StringBuilderHelper.GetPathString(log, "handcard: ");
                for (int i = 0; i < orgpokers.Count; i++)
                {
                    log = StringBuilderHelper.GetPathString(log, "[", orgpokers[i].m_point.ToString(), ",", orgpokers[i].m_color.ToString(), "]");
                }
                log = StringBuilderHelper.GetPathString(log, " sortpokers: ");
                for (int i = 0; i < sortedpokers.Count; i++)
                {
                    log = StringBuilderHelper.GetPathString(log, "[", sortedpokers[i].m_point.ToString(), ",", sortedpokers[i].m_color.ToString(), "]");
                }
                TFDebugLog.Error(log);
                _enableCollatingBtnEvent(true);
                return;
            }
            
            //手牌更新
            if (comb.ModelGroups.Count == 1 && comb.ModelGroups[0].Type == PokerModelType.Invalid)
            {
                // A combination made of one Invalid group carries no real grouping, so only the
                // plain card order is saved; any other shape saves the whole combination.
                _cardModel.SetHandcardPokers(sortedpokers);
            }
            else
            {
                _cardModel.SetHandcardComb(comb);
            }
            // The combination is read back from the model so listeners get what was saved.
            PokerModelCombination handcardComb = _cardModel.GetHandcardComb();

            object[] data = new object[2];
            data[0] = dest;
            data[1] = handcardComb;
            // Listeners read the payload by position: index 0 holds the move map and index 1 the
            // saved combination.
            dispatcher.Dispatch(HandCardCtrlEvent.EVENT_SORT_HANDCARDS, data);

        }

        /// <summary>
        /// Execute only calls this with true, and only on a failed check.
        /// </summary>
        private void _enableCollatingBtnEvent(bool isEnable)
        {
            dispatcher.Dispatch(ButtonCtrlEvent.EVENT_ENABLE_COLLATING_BTN_EVENT, isEnable);
        }
    }

}
