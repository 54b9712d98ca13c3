/*
 * Builds the lobby requests for the DCenter connection and hands them to the shared DCenterService
 * instance. Each Apply method reads the current user from GlobalUserBaseInfo, fills one protobuf
 * request and sends it under its matching hall command. Replies arrive later as events from the
 * service's dispatcher, not as return values. The token login goes out through
 * SendRequestImmediately, while the room requests use SendRequest. The service calls
 * EnableSendRequest on the session once a login reply reports a zero result.
 */
using System;
using GG_HallMsg;
using ObdaVel.Public;
using GG_HallCmd;

namespace ObdaVel.DCenter
{
    public class DCenterRequestWrapper : IDCenterRequestWrapper
    {
        /// <summary>
        /// Captured once in the constructor, so every call on this wrapper goes to the same service
        /// singleton.
        /// </summary>
        private IDCenterService _dcService = null;

        private DCenterRequestWrapper()
        {
            _dcService = DCenterService.GetInstance();
        }

        static private DCenterRequestWrapper _instance = null;

        /// <summary>
        /// Created on the first call; every later call returns that same object.
        /// </summary>
        public static DCenterRequestWrapper GetInstance()
        {
            if (_instance == null)
            {
                _instance = new DCenterRequestWrapper();
            }
            return _instance;
        }

        /*
         *  发送更新登陆消息
         */
        public uint ApplySendUserTokenLoginDcenter()
        {
            // On success this returns whatever the service returns. Any exception while reading
            // the token, encoding it or sending is logged, and 0 is returned instead. That is the
            // same value the service gives when no session is open.
            try
            {
                string userToken = GlobalUserBaseInfo.GetInstance().GetGGToken();
                GG_UserTokenLoginDcenterRequest msg = new GG_UserTokenLoginDcenterRequest();
                msg.userToken = System.Text.Encoding.Default.GetBytes(userToken);
                return _dcService.SendRequestImmediately(GG_EnumHallCmd.GG_CMD_USER_TOKEN_LOGIN_DCENTER, msg);
            }
            catch (System.Exception ex)
            {
                Gaple.TFDebugLog.Exception(ex);
            }
            return 0;
        }

        /*
         *  自动匹配房间
         */
        public void ApplyAutoMatchRoom()
        {
            GG_GetAutoMatchRoomRequest request = new GG_GetAutoMatchRoomRequest();
            request.userId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            _dcService.SendRequest(GG_EnumHallCmd.GG_CMD_GET_AUTO_MATCH_ROOM, request);
        }

        /*
         *  选择底盘跳转
         */
        public void ApplyBlindMatchRoom(long blind)
        {
            GG_GetBlindMatchRoomRequest request = new GG_GetBlindMatchRoomRequest();
            request.userId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            request.smallBlind = blind;
            _dcService.SendRequest(GG_EnumHallCmd.GG_CMD_GET_BLIND_MATCH_ROOM, request);
        }

        /*
        *  查找房间
        */
        public void ApplyRoomList()
        {
            GG_GetRoomListRequest request = new GG_GetRoomListRequest();
            request.userId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            _dcService.SendRequest(GG_EnumHallCmd.GG_CMD_GET_ROOM_LIST, request);
        }

        /*
        *  换桌
        */
        public void ApplyChangeRoom(long blind,int roomId)
        {
            GG_GetChangeMatchRoomRequest request = new GG_GetChangeMatchRoomRequest();
            request.userId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            // currentRoomId carries the caller's present room, sent alongside the chosen small
            // blind.
            request.currentRoomId = roomId;
            request.smallBlind = blind;
            _dcService.SendRequest(GG_EnumHallCmd.GG_CMD_GET_CHANGE_MATCH_ROOM, request);
        }
        /*
         *  房号搜索
         */
        public void ApplySearchRoom(int roomId)
        {
            GG_SearchRoomRequest request = new GG_SearchRoomRequest();
            request.userId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            request.roomId = roomId;
            _dcService.SendRequest(GG_EnumHallCmd.GG_CMD_SEARCH_ROOM, request);
        }
    }
}
