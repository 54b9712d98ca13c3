/*
 * Empties the user gifts model when its event fires.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace ObdaVel.Lobby
{
    public class ClearUserGiftsCommand : EventCommand
    {
        [Inject]
        public IUserGiftsModel userGiftsModel { get; set; }

        public override void Execute()
        {
            userGiftsModel.Clear();
        }
    }
}
