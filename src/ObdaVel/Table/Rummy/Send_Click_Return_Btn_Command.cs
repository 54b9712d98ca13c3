/*
 * Handles the return button. While the local player is playing, it shows the quit-room
 * confirmation with the popup sound; otherwise it plays the plain click sound and asks the facade
 * for the room status.
 */
using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;


namespace ObdaVel.Table.Rummy
{
    public class Send_Click_Return_Btn_Command : EventCommand
    {
        [Inject]
        public ITableState m_state { get; set; }

        [Inject]
        public ITableFacade m_facade { get; set; }

        public override void Execute()
        {
            // evt.data must be a ObdavelPlaySound or null; any other type makes this cast throw.
            ObdavelPlaySound sounds = (ObdavelPlaySound)evt.data;

            // The sound is chosen before it is played; a null sounds object only skips the sound,
            // and the action still runs.
            if (m_state.IsMyselfPlaying)
            {// 游戏时
                if (null != sounds)
                {
                    sounds.ButtonClickSound = AudioType.Common_OpenPopWindow;
                    sounds.Play();
                }

                dispatcher.Dispatch(TableCtrlEvent.CMD_SHOW_QUIT_ROOM_POP);
            }
            else
            {// 旁观时
                if (null != sounds)
                {
                    sounds.ButtonClickSound = AudioType.Common_Click;
                    sounds.Play();
                }

                m_facade.SendApplyRoomStatus();
            }
        }
    }
}
