/*
 * Computes a best grouping of the current hand and asks the hand-card view to animate into it. The
 * hand list from the model goes through CopyPokerListValue before the calculator runs. The
 * calculator's groups are copied, turned into a model combination with the wildcard, and their
 * invalid cards are arranged by color. Every failure path logs and dispatches the collating-button
 * enable event with true. The success path dispatches only the sort-animation request carrying the
 * new combination.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.command.api;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;
using GG_GameMsg;
using ObdaVel.Utils;
using UnityEngine;

namespace Gaple.Table.HandCardCommand
{
    /// <summary>
    /// 排序手牌命令
    /// </summary>
    public class SortHandcardCommand : EventCommand
    {
        [Inject]
        public ITableCardModel _cardModel { get; set; }
        [Inject]
        public ITableState m_state {get; set;}
        public override void Execute()
        {
            //无效牌排序类型
            InvalidCardSortType sortType = InvalidCardSortType.SortByColor;
            // A null payload selects the model's stored sort type, but the assignment just below
            // overrides it, so SortByColor is what reaches the calculator in every case.
            if (evt.data == null)
            {
                sortType = _cardModel.InvalidHandcardsSortType;
            }
            //纸牌暂时只使用颜色排序
            sortType = InvalidCardSortType.SortByColor;


            List<Poker> orgpokers = _cardModel.GetHandcards();
            if (orgpokers == null)
            {
                TFDebugLog.Error("[SortHandcard]Command failed. invalid handcards");
                _enableCollatingBtnEvent(true);
                return;
            }
            Poker wildcard = _cardModel.GetWildcardPoker();
            //保留原手牌， 不可影响Model和View的所有数据
            List<Poker> newSortedpokers = PokerCalculate.CopyPokerListValue(orgpokers);
            // Without a valid wildcard, point 0 is passed to the calculator.
            int wildcardPoint = (wildcard != null && wildcard.isValid()) ? wildcard.m_point : 0;
            //新手牌整理方式
            CombinationInfo newInfo = null;
            Poker invalidCard = null;
            GG_Combination calcCombinationTool = new GG_Combination();
            // Results come back through out parameters, and the round state is passed in as well.
            // A null info or a null group list counts as failure below.
            calcCombinationTool.BestCardGroups(newSortedpokers, wildcardPoint, sortType, out newInfo, out invalidCard, m_state.RoundState);
            if (newInfo == null || newInfo.m_card_group == null)
            {
                // The error log appends each original card as "[point,color]" in hand order, so
                // the failing input can be read back from the log.
                string log = "[SortHandcard]Command failed. invalid calc best groups. ";
                log = StringBuilderHelper.GetPathString(log,"handcard: ");
                for (int i = 0; i < orgpokers.Count; i++)
                {
                    log = StringBuilderHelper.GetPathString(log, "[", orgpokers[i].m_point.ToString(), ",", orgpokers[i].m_color.ToString(), "]");
                }
                TFDebugLog.Error(log);
                _enableCollatingBtnEvent(true);
                return;
            }

            //新的以服务器为数据
            List<PB_CardGroup> orgGroups = PokerCalculate.CopyFromGroup(newInfo.m_card_group);
            //将牌组转化为model的group
            PokerModelCombination newModelComb = PokerCalculate.MakeModelGroupFromPBCardGroup(orgGroups, wildcard);
            //将invaild group分类为颜色
            PokerGroupHelper.AutoGroupByColor(newModelComb);

            if (newModelComb == null)
            {
                TFDebugLog.Error("[SortHandcard]Command failed. invalid new model comb");
                _enableCollatingBtnEvent(true);
                return;
            }

            // The animation request carries the converted combination; this command does not write
            // it back to the model.
            dispatcher.Dispatch(HandCardCtrlEvent.CMD_TRY_DO_SORT_ANIMATION, newModelComb);
        }


        /// <summary>
        /// Sends the same event that EnableCollatingBtnEventCommand relays, here with a bool
        /// payload.
        /// </summary>
        private void _enableCollatingBtnEvent(bool isEnable)
        {
            dispatcher.Dispatch(ButtonCtrlEvent.EVENT_ENABLE_COLLATING_BTN_EVENT, isEnable);
        }
    }
}
