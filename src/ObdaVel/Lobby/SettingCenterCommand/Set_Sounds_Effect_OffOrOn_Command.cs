/*
 * Stores the sound-effect setting from a settings toggle. The event payload must be a boxed bool,
 * or the cast throws.
 */
using ObdaVel;
using ObdaVel.Main;

using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Lobby.SettingCenterCommand
{
    public class Set_Sounds_Effect_OffOrOn_Command: EventCommand
    {
        public override void Execute()
        {
            PlayerPrefsHelper.GetInstance().SetSoundsEffectOpen((bool)evt.data);

        }
    }
}
