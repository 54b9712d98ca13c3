/*
 * Builds a user-defined group from selected hand positions and removes those cards from the hand
 * combination. The new group is inserted ahead of the first invalid or user group, or at the end
 * when there is none. The combination is then regrouped with the wildcard point and dispatched as
 * a reset, and the group button is hidden. The payload must be an stUserGroupCommandData whose
 * indices refer to the model's hand list.
 */
using System;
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
    public class UserGroupCommand : EventCommand
    {
        [Inject]
        public ITableCardModel _cardModel { get; set; }

        public override void Execute()
        {
            stUserGroupCommandData data = evt.data as stUserGroupCommandData;
            List<Poker> orgpokers = _cardModel.GetHandcards();
            PokerModelCombination comb = _cardModel.GetHandcardComb();

            //构建user组
            PokerModelGroup usergroup = new PokerModelGroup();
            usergroup.Type = PokerModelType.UserGroup;
            // Cards are read from the hand list before anything is removed. An index outside the
            // list throws, and a duplicate index adds that card to the group twice.
            foreach(int i in data.groupIndexList)
            {
                usergroup.Cards.Add(orgpokers[i]);
            }

            //将用户组从combination中移除
            comb.RemoveCardByIndexList(data.groupIndexList);

            //找到下一个有效组前插入
            int Index = 0;
            // Example: with groups [valid, valid, Invalid], the loop stops at 2 and the user group
            // goes in front of the Invalid one. Any UserGroup also counts as a stop, so newer user
            // groups land before older ones.
            for(; Index < comb.ModelGroups.Count; ++Index)
            {
                PokerModelGroup group = comb.ModelGroups[Index];
                if(group.Type == PokerModelType.Invalid || group.Type == PokerModelType.InvalideThree || group.Type == PokerModelType.InvalidStraight || group.Type == PokerModelType.UserGroup)
                {
                    comb.InsertGroup(Index, usergroup);
                    break;
                }
            }
            // After a break, Index is below Count, so only the case with no qualifying group
            // appends here.
            if(Index == comb.ModelGroups.Count)
            {
                comb.InsertGroup(Index, usergroup);
            }

            //刷新组
            Poker wildpoker = _cardModel.GetWildcardPoker();
            int wildcardPoint = (wildpoker != null && wildpoker.isValid()) ? wildpoker.m_point : 0;
            PokerGroupHelper.UpdateGroup(comb, wildcardPoint);

            dispatcher.Dispatch(HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, comb);
            dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, false);
        }

        /// <summary>
        /// Command payload: groupIndexList holds positions in the list returned by GetHandcards.
        /// </summary>
        public class stUserGroupCommandData
        {
            public List<int> groupIndexList;
        }
    }
}
