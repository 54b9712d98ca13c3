/*
 * Stores bankruptcy data from the event on the global user info, first stamping it with the blind
 * of the last table played. The bankruptcy tip is shown only when the current scene is the lobby.
 */
using UnityEngine.SceneManagement;
using ObdaVel.Public;
using strange.extensions.command.impl;

namespace ObdaVel.Main
{
    public class WriteBankruptDataToModelCommand : EventCommand
    {
        [Inject]
        public ObdaVel.Public.ISceneStatus scenceState { get; set; }

        public override void Execute()
        {
            BankruptData data = evt.data as BankruptData;
            data.m_bankruptBlind = GlobalUserBaseInfo.GetInstance().GetLastTableBlind();
            GlobalUserBaseInfo.GetInstance().SetBankruptData(data);
            if (scenceState.CurrentScene == SceneType.SCENE_LOBBY)
            {
                dispatcher.Dispatch(LobbyEvent.CMD_SHOW_BANKRUPT_TIP);
            }
        }
    }
}
