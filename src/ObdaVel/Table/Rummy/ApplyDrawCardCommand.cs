/*
 * Sends a draw request for the pile type given in the event data, then dispatches an event that
 * turns drawing from the pile off.
 */
using System;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;

namespace ObdaVel.Table.Rummy
{
    public class ApplyDrawCardCommand : EventCommand
    {
        public ApplyDrawCardCommand()
        {
        }

        [Inject]
        public Gaple.Table.ITableFacade m_facade { get; set; }

        public override void Execute()
        {
            try
            {
                // A payload that is not a DrawCardType throws here and is logged, so nothing is
                // sent and the disable event is not dispatched.
                DrawCardType pileType = (DrawCardType)evt.data;
                m_facade.SendApplyDrawCard(pileType);

                dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, new object[] { false });
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }
    }
}
