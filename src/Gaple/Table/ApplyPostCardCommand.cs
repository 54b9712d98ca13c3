/*
 * Plays one card from the local hand. It first hides the dealer post-card tip, marks the round and
 * player as posting, disables hand refresh and hides the declare button. Then it checks the card
 * index taken from the event data. On a bad index it restores the hand and pool views from the
 * card model. Otherwise it updates the local hand combination and group tags, then sends the card
 * and the hand combination's score to the server, so the UI does not wait on the server reply.
 */
using UnityEngine;
using System.Collections.Generic;
using GG_GameMsg;
using ObdaVel.UI;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;

namespace Gaple.Table
{
	/// <summary> 请求打牌  
	/// arg1:牌池内卡牌索引
	/// </summary>
	public class ApplyPostCardCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject]
		public ITableFacade facade { get; set; }
		
		[Inject]
		public ITableState tableState { get; set; }
		
		[Inject]
		public ITableCardModel _cardModel { get; set; }
		
		public override void Execute()
		{
			object[] param = new object[] 
			{
				false,
				PlayerInfoTipsType.DealerPostCardTips
			};
			dispatcher.Dispatch("Update_PlayerInfo_Tips_Event", param);

			tableState.SetRoundState(RoundStateType.PLAYER_IS_POSTING_CARD);
			tableState.PlayerState = PlayerStateType.POSTING_CARD;

			// 禁用刷新手牌
			dispatcher.Dispatch(HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, false);

			// 关闭宣牌/打牌
			dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_DECLARE_BTN, new object[] { false });

			// 获取要打出的牌
			int cardIndex = -1;
			// A missing event or missing data leaves the index at -1, which the check below
			// rejects.
			if (null != evt && null != evt.data)
			{
				cardIndex = (int)evt.data;
			}

			// 获取手牌列表
			List<Poker> handcards = _cardModel.GetHandcards();
            // Rejects a null hand list, an index outside 0..Count-1, or a null slot. The round and
            // player states set above are left as they are; only the hand and pool views are
            // reset.
            if (null == handcards || cardIndex < 0 || cardIndex >= handcards.Count || handcards[cardIndex] == null)
			{
				TFDebugLog.Error("Apply-PostCardCommand failed, invalid index or poker. index: ", cardIndex);
                _restoreCards();
				return;
			}

			// 构建消息
			Poker poker = handcards[cardIndex];

			GG_PokerCard pokerMsg = new GG_PokerCard();
			pokerMsg.point = poker.m_point;
			pokerMsg.color = poker.m_color;

            // Runs before the send, so the combination's score is read only after this update.
            _updateHandcardByPostPoker(cardIndex);

            // 发送打牌协议
            PokerModelCombination handCardModelComb = _cardModel.GetHandcardComb();
            facade.send_GG_CMD_APPLY_PLAYER_POST(pokerMsg, handCardModelComb.Score);
		}

        /// <summary>
        /// 打牌协议发送成功后，立即更新本地手牌数据
        /// 不等到服务器返回的协议，防止用户感觉到操作卡顿
        /// </summary>
        /// <param name="index">Index.</param>
        private void _updateHandcardByPostPoker(int index)
        {
            // 获取手牌列表
            List<Poker> handcards = _cardModel.GetHandcards();
            if (null == handcards || index < 0 || index >= handcards.Count)
            {
                return;
            }

            _cardModel.SetHandCardPokersTrusteePostPoker(handcards);

            // 更新手牌组合
            PokerModelCombination cardComb = _cardModel.GetHandcardComb();
            cardComb.RemoveCardByIndex(index);

            // 更新组成员Tag
            Poker wildcardPoker = _cardModel.GetWildcardPoker();
            // A missing or invalid wildcard passes point 0 to the regrouping.
            int wildCardPoint = (null != wildcardPoker && wildcardPoker.isValid()) ? wildcardPoker.m_point : 0;

            // 利用 Poker.Tag记录牌组
            PokerGroupHelper.UpdateGroup(cardComb, wildCardPoint);
        }

        /// <summary>
        /// 协议发送失败，恢复上一轮的数据
        /// </summary>
        private void _restoreCards()
        {
            // 重置手牌数据
            PokerModelCombination handCardComb = _cardModel.GetHandcardComb();
            // Sends the model's current combination back to the hand view so it redraws without
            // any change from this attempt.
            dispatcher.Dispatch(HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, handCardComb);

			// 更新牌池数据
			Poker poker = _cardModel.PeekPoolPoker();
			int cardNum = _cardModel.GetPoolPokerNum();

			// 标记提牌的合法性
			_cardModel.MarkWildcardFlag(poker);

			object[] param = new object[]{ poker, cardNum };
			dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_UPDATE_POKER_POOL_VIEW, param);
        }
	}
}
