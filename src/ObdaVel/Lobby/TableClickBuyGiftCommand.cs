/*
 * Starts a gift purchase from the table through the HTTP gift store service. It fills the
 * recipient list for all four buy types: yourself, every other seated player, the player in the
 * stored seat, or the stored friend. Ids are converted to uint because the service takes a
 * List<uint>. No cached player info is changed and no animation is dispatched here.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using Gaple.Table;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.FriendsSystem;
using System;

namespace ObdaVel.Lobby
{
    public class TableClickBuyGiftCommand : EventCommand
    {
        [Inject]
        public IGiftStoreModel m_storeModel { get; set; }

        [Inject]
        public ITableModel m_tableModel { get; set; }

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
                case GiftBuyType.Type_Buy_To_All_Table:
                    Dictionary<int, UserInfo> userDict = m_tableModel.GetPlayers();
                    // Your own id is left out. For example, with you and two other seated players
                    // the list gets two ids.
                    int myselfUid = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
                    foreach (KeyValuePair<int, UserInfo> pair in userDict)
                    {
                        int userId = pair.Value.userid;
                        if (userId == myselfUid)
                        {
                            continue;
                        }
                        userIdList.Add(Convert.ToUInt32(userId));
                    }
                    break;
                case GiftBuyType.Type_Buy_To_Other:
                    // The seat id was stored by PlayerOpenGiftStoreCommand when the store was
                    // opened from a seat.
                    userIdList.Add(Convert.ToUInt32(m_tableModel.GetUserIdBySeatId(m_storeModel.GetSeatId())));
                    break;
                case GiftBuyType.Type_Buy_To_Friend:
                    // The friend info is the value stored by SetSendFriendInfoCommand.
                    FriendsBaseInfo friendInfo = m_storeModel.GetSendFriendInfo();
                    userIdList.Add(Convert.ToUInt32(friendInfo.user_id));
                    break;
            }

            // The gift instance id and buy type are passed along unchanged with the recipient
            // list.
            Singleton<GiftStoreHttpService>.Instance.RequestBuyGift(userIdList, giftInfo, giftInstanceId, type);
        }
    }
}
