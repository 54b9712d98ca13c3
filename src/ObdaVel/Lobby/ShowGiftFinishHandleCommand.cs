/*
 * Sets which gift you show. It writes the gift id and image url into your own cached player info,
 * then asks the table server to apply the change.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Gaple.Table;
using Gaple;
using ObdaVel.Personal;
using ObdaVel.Public;

namespace ObdaVel.Lobby
{
    public class ShowGiftFinishHandleCommand : EventCommand
    {
        [Inject]
        public ITableFacade m_tableFacade { get; set; }

        [Inject]
        public IPlayerInfoMgr m_playerInfoModel { get; set; }

        public override void Execute()
        {
            if (evt.data == null)
            {
                TFDebugLog.Error("ChangeGiftSendServerCommand | evt.data is nil");
                return;
            }
            BagSystem.GiftBaseInfo data = evt.data as BagSystem.GiftBaseInfo;
            // Despite its name, sendPosId holds your own user id, which is the key of the
            // player-info cache.
            int sendPosId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            UserBaseInfo playerInfo = null;
            // The cache is updated only if your entry exists. The server request below is sent
            // either way.
            if (m_playerInfoModel.GetPlayerInfo(sendPosId, ref playerInfo))
            {
                playerInfo.userGiftId = data.m_gift_id;
                playerInfo.cGiftUrl = data.m_imgUrl;
                m_playerInfoModel.SetPlayerInfo(sendPosId, playerInfo);
            }

            m_tableFacade.send_GG_CMD_apply_my_gift_change(data);

        }
    }
}
