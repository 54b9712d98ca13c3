/*
 * Handles a gift purchase at the table. It reads a buy type and a gift from the event and builds
 * the list of recipient user ids from the table model. It also writes the gift id and image url
 * into each recipient's cached player info. It then dispatches the fly-animation event and sends
 * the present request through the table facade. The Self and Friend types add no recipients, so
 * for them the command logs an error and stops before the animation or the send.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;
using System.Collections.Generic;
using Gaple;
using ObdaVel.Public;
using ObdaVel.Main;
using ObdaVel.Personal;

namespace ObdaVel.Lobby
{
    public class BuyGiftSendServerCommand : EventCommand
    {
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        [Inject]
        public ITableFacade m_tableFacade { get; set; }

        [Inject]
        public ITableModel m_model { get; set; }

        [Inject]
        public IGiftStoreModel m_giftStoreModel { get; set; }

        [Inject]
        public IPlayerInfoMgr m_playerInfoModel { get; set; }

        public override void Execute()
        {
            // Expected payload: object[] { GiftBuyType, GiftBaseInfo }.
            object[] arrData = evt.data as object[];
            if (arrData.Length < 2)
            {
                TFDebugLog.Error("PlayerInfoMediator::playPropAnim param is error");
                return;
            }
            GiftBuyType giftBuyType = (GiftBuyType)arrData[0];
            BagSystem.GiftBaseInfo giftInfo = arrData[1] as BagSystem.GiftBaseInfo;
            List<int> userIdList = new List<int>();
            switch (giftBuyType)
            {
                case GiftBuyType.Type_Buy_To_Self:
                    break;
                case GiftBuyType.Type_Buy_To_All_Table:
                    Dictionary<int, UserInfo> userDict = m_model.GetPlayers();
                    // Your own id is skipped, so "all table" means every other seated player.
                    int myselfUid = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
                    foreach (KeyValuePair<int, UserInfo> pair in userDict)
                    {
                        int userId = pair.Value.userid;
                        if (userId == myselfUid)
                        {
                            continue;
                        }
                        userIdList.Add(userId);
                        UserBaseInfo playerInfo = null;
                        // A player with no cached info is still added to userIdList and still gets
                        // the server request. Only the local display fields are skipped.
                        if (m_playerInfoModel.GetPlayerInfo(userId, ref playerInfo))
                        {
                            playerInfo.userGiftId = giftInfo.m_gift_id;
                            playerInfo.cGiftUrl = giftInfo.m_imgUrl;
                            m_playerInfoModel.SetPlayerInfo(userId, playerInfo);
                        }
                    }
                    break;
                case GiftBuyType.Type_Buy_To_Other:
                    // The seat id was stored in the gift store model when the store was opened
                    // from a seat. Here posId holds the user id looked up for that seat.
                    int posId = m_model.GetUserIdBySeatId(m_giftStoreModel.GetSeatId());
                    userIdList.Add(posId);
                    UserBaseInfo playerInfo2 = null;
                    if (m_playerInfoModel.GetPlayerInfo(posId, ref playerInfo2))
                    {
                        playerInfo2.userGiftId = giftInfo.m_gift_id;
                        playerInfo2.cGiftUrl = giftInfo.m_imgUrl;
                        m_playerInfoModel.SetPlayerInfo(posId, playerInfo2);
                    }
                    break;
                case GiftBuyType.Type_Buy_To_Friend:
                    break;

            }

            // This is reached with an empty list for Type_Buy_To_Self and Type_Buy_To_Friend,
            // since those cases add nothing.
            if (userIdList == null || userIdList.Count <= 0)
            {
                TFDebugLog.Error("BuyGiftSendServerCommand | arrUserId is nil");
                return;
            }

            if (giftInfo == null)
            {
                TFDebugLog.Error("BuyGiftSendServerCommand | data is nil");
                return;
            }

            int sendPosId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            // Payload order for the animation event: sender user id, gift id, recipient id list.
            object[] objData = new object[3] { sendPosId, giftInfo.m_gift_id, userIdList };
            g_dispatcher.Dispatch(GiftStoreEvent.Event_Send_Gift_Fly_Anim, objData);

            m_tableFacade.send_GG_CMD_apply_present_gift(userIdList, giftInfo);
        }
    }
}
