/*
 * These commands turn tutorial UI events into scripted request objects and dispatch them as
 * guidance events. Each command maps user index 0 to the logged-in user's id and any other index
 * to the fixed opponent 10000111. Activating the opponent also plays its whole turn: a deck draw,
 * a discard of a scripted card, and then activation returns to index 0.
 */
using GG_GameMsg;
using UnityEngine;
using strange.extensions.command.impl;

using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Poker_Card.Rummy;
using Gaple.Table;
using ObdaVel.Table.Rummy;

namespace ObdaVel.RummyGuidance
{
    public class RummyGuidanceApplyActivePlayerCommand : EventCommand
    {
        public override void Execute()
        {
            // evt.data must be a boxed int; the cast throws on any other type.
            int userIndex = (int)evt.data;
            bool bIsSelf = userIndex == 0;
            GG_ActivePlayerRequest activePlayReq = new GG_ActivePlayerRequest();
            activePlayReq.isPoolCardCanDig = true;
            activePlayReq.userId = bIsSelf ? System.Convert.ToInt32(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID) : 10000111;
            dispatcher.Dispatch(RummyGuidanceEvent.EVENT_ACTIVITE_PLAYER, activePlayReq);
            if (!bIsSelf)
            {
                // The opponent's turn draws with index 4, which the draw command treats as
                // non-self, then posts a scripted card and activates index 0 again.
                dispatcher.Dispatch(PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD, new object[] { ObdaVel.Table.Rummy.DrawCardType.Deck, 4 });
                dispatcher.Dispatch(RummyGuidanceEvent.CMD_OTHER_POST_POKER, new object[] { 4, PokerCalculate.GetGuidanceOneCard(1, 3) });
                dispatcher.Dispatch(RummyGuidanceEvent.CMD_ACTIVITE_PLAYER, 0);
            }
        }
    }

    public class RummyGuidanceApplyDrawCardCommand : EventCommand
    {
        public override void Execute()
        {
            object[] dataArr = evt.data as object[];
            // The data must be an object array of two boxed ints: the draw type, then the user
            // index.
            int drawType = (int)dataArr[0];
            int userIndex = (int)dataArr[1];
            bool bIsSelf = userIndex == 0;
            GG_PlayerDigCardRequest digCardReq = new GG_PlayerDigCardRequest();
            digCardReq.userId = bIsSelf ? System.Convert.ToInt32(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID) : 10000111;
            digCardReq.digType = drawType;
            // Every draw, by player or opponent and whatever the draw type, yields the same
            // scripted card.
            digCardReq.card = PokerCalculate.GetGuidanceOneCard(3, 8);
            dispatcher.Dispatch(RummyGuidanceEvent.EVENT_DRAW_POKER, digCardReq);
        }
    }

    public class RummyGuidanceApplyPostCardCommand : EventCommand
    {
        public override void Execute()
        {
            object[] dataArr = evt.data as object[];
            int userIndex = (int)dataArr[0];
            bool bIsSelf = userIndex == 0;
            GG_PlayerPostCardRequest postCardReq = new GG_PlayerPostCardRequest();
            postCardReq.userId = bIsSelf ? System.Convert.ToInt32(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID) : 10000111;
            // The posted card is the second array item and must be a GG_PokerCard; the first item
            // is the user index.
            postCardReq.card = (GG_PokerCard)dataArr[1];
            dispatcher.Dispatch(RummyGuidanceEvent.EVENT_POST_CARD, postCardReq);
        }
    }
}
