/*
 * Stores a countdown value carried by an event into the model, which clamps negative values to
 * zero.
 */
using Gaple;
using Gaple.Lobby;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace ObdaVel.Lobby.LoginAwardCommand
{
    public class LoginAwardSaveTimeCommand : EventCommand
    {
        [Inject]
        public ILoginAwardDataModel loginAwardModel { get; set; }
        public override void Execute()
        {
            if (null == evt || null == evt.data)
            {
                TFDebugLog.Error("LoginAwardTimerSaveCommand|evt is nil");
                return;
            }
            // The payload must be a boxed int; a boxed long or any other type makes this unboxing
            // cast throw.
            int time = (int)evt.data;
            loginAwardModel.SetCurOutTime(time);
        }
    }
}
