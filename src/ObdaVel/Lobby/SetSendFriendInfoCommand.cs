/*
 * Stores the friend chosen as a gift recipient in the gift store model. The buy commands later
 * read it back with GetSendFriendInfo.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.FriendsSystem;
using Gaple;

namespace ObdaVel.Lobby
{
    public class SetSendFriendInfoCommand : EventCommand
    {
        [Inject]
        public IGiftStoreModel giftStoreModel { get; set; }

        public override void Execute()
        {
            if (evt == null || evt.data == null)
            {
                TFDebugLog.Error("SetSendFriendInfoCommand|Param is nil");
                return;
            }

            // "as" yields null for a payload that is not a FriendsBaseInfo, and that null is still
            // stored.
            FriendsBaseInfo friendInfo = evt.data as FriendsBaseInfo;

            giftStoreModel.SetSendFriendsInfo(friendInfo);
        }
    }
}
