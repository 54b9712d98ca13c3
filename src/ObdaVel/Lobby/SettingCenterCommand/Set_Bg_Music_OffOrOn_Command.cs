/*
 * Stores the background-music setting from a settings toggle. The event payload must be a boxed
 * bool, or the cast throws.
 */
using ObdaVel;
using ObdaVel.Main;

using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Lobby.SettingCenterCommand
{
    public class Set_Bg_Music_OffOrOn_Command: EventCommand
    {
        public override void Execute()
        {
            PlayerPrefsHelper.GetInstance().SetBgMusicOpen((bool)evt.data);

        }
    }
}
