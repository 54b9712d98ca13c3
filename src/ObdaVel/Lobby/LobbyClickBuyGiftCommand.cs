/*
 * Starts a gift purchase from the lobby through the HTTP gift store service. Only a purchase for
 * yourself or for the friend stored in the gift store model puts a recipient in the list. Any
 * other buy type sends the request with an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.FriendsSystem;
using System;

namespace ObdaVel.Lobby
{
    public class LobbyClickBuyGiftCommand : EventCommand
    {
        [Inject]
        public IGiftStoreModel m_storeModel { get; set; }

        public override void Execute()
        {
            // Expected payload: object[] { GiftBaseInfo, gift instance id, GiftBuyType }.
            object[] arrData = (object[])evt.data;
            if (arrData == null || arrData.Length < 3)
            {
                Gaple.TFDebugLog.Error("ClickTableBuyGiftCommond | Param send error !");
                return;
            }

            BagSystem.GiftBaseInfo giftInfo = arrData[0] as BagSystem.GiftBaseInfo;
            int giftInstanceId = (int)arrData[1];
            GiftBuyType type = (GiftBuyType)arrData[2];

            List<uint> userIdList = new List<uint>();
            switch (type)
            {
                case GiftBuyType.Type_Buy_To_Self:
                    userIdList.Add(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID);
                    break;
                case GiftBuyType.Type_Buy_To_Friend:
                    FriendsBaseInfo friendInfo = m_storeModel.GetSendFriendInfo();
                    // The friend comes from SetSendFriendInfoCommand, and its id is converted to
                    // uint to match the list type.
                    userIdList.Add(Convert.ToUInt32(friendInfo.user_id));
                    break;
                // The table buy types reach here. Unlike TableClickBuyGiftCommand, they get no
                // recipients.
                default:
                    break;
            }

            Singleton<GiftStoreHttpService>.Instance.RequestBuyGift(userIdList, giftInfo, giftInstanceId, type);
        }
    }
}
