/*
 * Forwards a change-table button click as CMD_APPLY_TRY_CHANGE_ROOM, with no data attached.
 */
using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;


namespace ObdaVel.Table.Rummy
{
    public class Send_Click_Change_Table_Btn_Command : EventCommand
    {
        public override void Execute()
        {
            dispatcher.Dispatch(TableCtrlEvent.CMD_APPLY_TRY_CHANGE_ROOM);
        }
    }
}
