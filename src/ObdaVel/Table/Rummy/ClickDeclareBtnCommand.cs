/*
 * Routes a declare-button click by round state. While waiting for a discard or while declaring, it
 * asks to declare; while waiting for a draw, it turns on auto draw and asks to draw from the pool.
 * In any other state it does nothing.
 */
using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;

namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// deal with some event occur in rummy table.
    /// </summary>
    public class ClickDeclareBtnCommand : EventCommand
    {
        [Inject]
        public ITableState m_state { get; set; }

        public override void Execute()
        {
            if (m_state.RoundState == RoundStateType.WAITING_PLAYER_POST_CARD
                || m_state.RoundState == RoundStateType.DECLARING)
            {
                dispatcher.Dispatch(ButtonCtrlEvent.CMD_APPLY_DECLARE);
            }
            else if (m_state.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD)
            {
                m_state.IsAutoDrawPoker = true;
                dispatcher.Dispatch(PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD, DrawCardType.PokerPool);
            }
        }
    }
}
