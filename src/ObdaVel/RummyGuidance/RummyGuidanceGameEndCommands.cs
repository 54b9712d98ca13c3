/*
 * In the rummy tutorial, ApplyDeclareBtnCommand turns the declare button into either a declare
 * request or an automatic pool draw, depending on round state. RummyGuidanceApplyDeclareCommand
 * builds the game-over result locally. It announces the winner's declaration and makes the player
 * the winner. It adds a fixed opponent as loser, scored from the best grouping of the scripted
 * loser hand. It fills in both players' chip totals and dispatches the result as the game-over
 * event. The three classes at the end carry that result.
 */
using GG_GameMsg;
using UnityEngine;
using System.Collections.Generic;

using strange.extensions.command.impl;

using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Poker_Card.Rummy;
using Gaple.Table;
using ObdaVel.Table.Rummy;

namespace ObdaVel.RummyGuidance
{
    public class ApplyDeclareBtnCommand : EventCommand
    {
        [Inject]
        public ITableState m_state { get; set; }

        [Inject]
        public ISceneStatus m_scenceState { get; set; }

        public override void Execute()
        {
            // In post-card and declaring states the button declares; while waiting to draw it
            // auto-draws; any other state does nothing.
            if (m_state.RoundState == RoundStateType.WAITING_PLAYER_POST_CARD || m_state.RoundState == RoundStateType.DECLARING)
            {
                //报牌
                dispatcher.Dispatch(ButtonCtrlEvent.CMD_APPLY_DECLARE);
            }
            else if (m_state.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD)
            {
                //摸牌
                m_state.IsAutoDrawPoker = true;
                // The array carries the draw type and user index 0, which the guidance commands
                // treat as the player themself.
                dispatcher.Dispatch(PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD, new object[] { ObdaVel.Table.Rummy.DrawCardType.PokerPool, 0 });
            }
        } 
    }

    #region Request

    public class RummyGuidanceApplyDeclareCommand : EventCommand
    {

        [Inject]
        public ITableCardModel m_cardModel { get; set; }

        [Inject]
        public ITableModel m_model { get; set; }

        [Inject]
        public IRummyGuidanceModel m_guidanceModel { get; set; }
        
        public override void Execute()
        {
            // evt.data is forwarded unchanged and must be an object array whose first item is the
            // winner's card groups; otherwise winnerCardGroup ends up null through the as cast.
            dispatcher.Dispatch(RummyGuidanceEvent.EVENT_WINER_DECLARE, evt.data);
            
            //构造
            object[] dataArr = evt.data as object[];
            RummyGuidance_GameOverRequest gameOverReq = new RummyGuidance_GameOverRequest();
            gameOverReq.gameoverType = 0;
            gameOverReq.winnerId = System.Convert.ToInt32(m_guidanceModel.GetGuidanceSelfUserInfo().userID);    
            gameOverReq.winnerScore = 0;      
            gameOverReq.winnerCardScore = 0;  
            // The payout is fixed: the winner gains 8000 and the loser below loses 8000, so the
            // chip changes sum to zero.
            gameOverReq.winAccount = 8000;
            gameOverReq.winnerCardGroup = dataArr[0] as List<PB_CardGroup>;
            RummyGuidance_LoserInfo rummyGuidanceLoserInfo = new RummyGuidance_LoserInfo();
            // The loser's card score and displayed groups come from the best grouping of the
            // scripted loser hand under the current wildcard.
            PokerModelCombination modelCombination = PokerCalculate.GenBestModelGroup(PokerCalculate.ConverGGPokersToPokers(PokerCalculate.GetGuidanceLoserHandCards()), m_cardModel.GetWildcardPoker());
            // 10000111 is the same opponent id the start commands use for the non-self player.
            rummyGuidanceLoserInfo.userId = 10000111; 
            rummyGuidanceLoserInfo.score = 80;       
            rummyGuidanceLoserInfo.cardScore = modelCombination.Score;       
            rummyGuidanceLoserInfo.loseAccount = -8000;
            rummyGuidanceLoserInfo.isDrop = 0;   
            List<PB_CardGroup> modelCardGruop = PokerCalculate.CopyFromGroup(PokerCalculate.ConvertPokerModelGroupToCardGroups(modelCombination.ModelGroups));
            rummyGuidanceLoserInfo.cardGroup = modelCardGruop;
            gameOverReq.loserInfo.Add(rummyGuidanceLoserInfo);
            RummyGuidance_PlayerChips rummyGuidancePlayerChips = new RummyGuidance_PlayerChips();
            rummyGuidancePlayerChips.userId = gameOverReq.winnerId;
            // Example: an 8000 win on total chips of 12000 gives currentChips 20000.
            rummyGuidancePlayerChips.currentChips = gameOverReq.winAccount + System.Convert.ToInt64(m_guidanceModel.GetGuidanceSelfUserInfo().userTotalChips);
            gameOverReq.playerChips.Add(rummyGuidancePlayerChips);
            for (int i = 0;i < gameOverReq.loserInfo.Count;i++)
            {
                RummyGuidance_PlayerChips loserPlayerChips = new RummyGuidance_PlayerChips();
                RummyGuidance_LoserInfo loserInfo = gameOverReq.loserInfo[i];
                loserPlayerChips.userId = loserInfo.userId;
                // Example: a table amount of 10000 plus loseAccount -8000 gives 2000; the indexer
                // throws KeyNotFoundException if the loser id is not a table player.
                loserPlayerChips.currentChips = m_model.GetPlayers()[loserInfo.userId].amount + loserInfo.loseAccount;
                gameOverReq.playerChips.Add(loserPlayerChips);
            }
            dispatcher.Dispatch(RummyGuidanceEvent.EVENT_GAME_OVER, gameOverReq);
        }
    }

    /// <summary>
    /// playerChips, winnerCardGroup and loserInfo start as empty lists, so the command can Add
    /// entries directly.
    /// </summary>
    public class RummyGuidance_GameOverRequest
    {
        public int gameoverType;             //本局游戏结束类型, 0 普通结束 1 退化结束 2 掉线未返回结束
        public int winnerId;             //赢牌者USERID
        public int winnerScore;          //赢牌者合计本局分数
        public int winnerCardScore;         //赢牌者手牌分数（未组牌数）
        public long winAccount = 8000;         //赢牌者实际获得筹码（比赛场给筹码换算值）
        public List<RummyGuidance_PlayerChips> playerChips = new List<RummyGuidance_PlayerChips>();
        public List<PB_CardGroup> winnerCardGroup = new List<PB_CardGroup>();
        public List<RummyGuidance_LoserInfo> loserInfo = new List<RummyGuidance_LoserInfo>();
    } 

    /// <summary>
    /// Each entry describes one loser: its score, its card score, its negative chip change and its
    /// card groups.
    /// </summary>
    public class RummyGuidance_LoserInfo
    {
        public int userId;
        public int score;
        public int cardScore;
        public long loseAccount;
        public int isDrop;
        public List<PB_CardGroup> cardGroup = new List<PB_CardGroup>();
    } 

    /// <summary>
    /// Each entry pairs a user id with that player's chip total after the game.
    /// </summary>
    public class RummyGuidance_PlayerChips
    {
        public int userId;
        public long currentChips;
    }
    #endregion
}
