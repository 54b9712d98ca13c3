/*
 * Builds and sends the declare request, but only while the round is declaring or waiting for a
 * card to be posted. With more cards than the reserved hand size, it searches the hand for a
 * winning arrangement, takes the card to drop out of its group and sends a win declare with the
 * remaining groups and the dropped card. Otherwise it sends a lose declare built from the hand's
 * current combination. A failed search is logged with the full hand and sends nothing.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;
using GG_GameMsg;

namespace ObdaVel.Table.Rummy
{
    public class ApplyDeclareCommand : EventCommand
    {
        public ApplyDeclareCommand()
        {
        }

        [Inject]
        public Gaple.Table.ITableFacade m_facade { get; set; }

        [Inject]
        public ITableCardModel m_cardModel { get; set; }

        [Inject]
        public Gaple.Table.ITableState m_state { get; set; }

        [Inject]
        public ObdaVel.Public.ISceneStatus _sceneStatus { get; set; }

        public override void Execute()
        {
            try
            {
                if (m_state.RoundState != Gaple.Table.RoundStateType.DECLARING && m_state.RoundState != Gaple.Table.RoundStateType.WAITING_PLAYER_POST_CARD)
                {
                    return;
                }

                List<Poker_Card.Rummy.Poker> handCards = m_cardModel.GetHandcards();
                if (handCards != null && handCards.Count > TableDefines.TABLE_MAX_RESERVED_HANDCARD_NUM)
                {
                    var oldCards = m_cardModel.GetHandcards();
                    List<Poker_Card.Rummy.Poker> cards = Gaple.Table.PokerCalculate.CopyPokerListValue(oldCards);
                    // Without a wild card, the point passed to the search is 0.
                    int wildCardPoint = m_cardModel.GetWildcardPoker() != null ? m_cardModel.GetWildcardPoker().m_point : 0;
                    Poker_Card.Rummy.Poker dropCard = null;
                    List<CardGroup> cardGroups = null;
                    int groupIndex = -1;
                    int groupRemoveCardIndex = -1;

                    GG_Combination comber = new GG_Combination();
                    bool isCanDeclare = comber.CheckCanDeclare(cards, wildCardPoint, out cardGroups, out dropCard, out groupIndex, out groupRemoveCardIndex);
                    // Every output is range-checked because the indices below are used directly on
                    // the converted groups.
                    if (!isCanDeclare || cardGroups == null || dropCard == null || groupIndex < 0 || groupIndex >= cardGroups.Count || groupRemoveCardIndex < 0 || groupRemoveCardIndex >= cardGroups[groupIndex].m_cards.Count)
                    {
                        string path = "[Apply-DeclareCommand]Command failed. has no valid groups ";
                        path = Utils.StringBuilderHelper.GetPathString(path, "handcard: ");
                        for (int i = 0; i < oldCards.Count; i++)
                        {
                            path = Utils.StringBuilderHelper.GetPathString(path, "[", oldCards[i].m_point.ToString(), ",", oldCards[i].m_color.ToString(), "]");
                        }
                        TFDebugLog.Error(path);
                        return;
                    }

                    List<CardGroup> postGD = cardGroups;
                    // The indices from CheckCanDeclare are applied to sendList, so sendList must
                    // keep the groups in the same order and sizes as cardGroups.
                    List<PB_CardGroup> sendList = Gaple.Table.PokerCalculate.CopyFromGroup(postGD);

                    // 判断功位是否有剩余牌，如果有，则移除
                    if (sendList[groupIndex].cards.Count == 1)
                    {
                        sendList.RemoveAt(groupIndex);
                    }
                    else
                    {
                        sendList[groupIndex].cards.RemoveAt(groupRemoveCardIndex);
                    }
                    GG_PokerCard winCard = new GG_PokerCard();
                    winCard.color = dropCard.m_color;
                    winCard.point = dropCard.m_point;
                    m_facade.SendApplyWinDeclare(sendList, winCard);

                    // In the rummy guidance scene, the same groups and win card are also
                    // dispatched to the guidance flow.
                    if (_sceneStatus.CurrentScene == ObdaVel.Public.SceneType.SCENE_RUMMY_GUIDANCE)
                    {
                        object[] data = new object[] { sendList, winCard };
                        dispatcher.Dispatch(ObdaVel.RummyGuidance.RummyGuidanceEvent.CMD_WINER_DECLARE, data);
                    }
                }
                else
                {
                    Poker_Card.Rummy.PokerModelCombination combination = m_cardModel.GetHandcardComb();
                    // The lose declare sends the hand's current model groups, with no drop card
                    // and no validity search.
                    List<CardGroup> table_group = Gaple.Table.PokerCalculate.ConvertPokerModelGroupToCardGroups(combination.ModelGroups);
                    List<PB_CardGroup> declare_groups = Gaple.Table.PokerCalculate.CopyFromGroup(table_group);

                    m_facade.SendApplyLoseDeclare(declare_groups);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, so no request is sent when one occurs
                // before the send call.
                TFDebugLog.Exception(e);
            }
        }
    }
}
