using UnityEngine;
using System.Collections.Generic;
using ObdaVel.Public;
using ObdaVel.BagSystem;
using ObdaVel.Personal;

namespace Gaple.Table
{
    public delegate void PlayerInfoCallback(UserBaseInfo info);
    public delegate void GiftInfoCallback(int nUserId, GiftData data);

    /// <summary>
    /// A per-user info cache with callbacks. A GetPlayerInfo miss returns false, and the answer
    /// arrives later through a registered PlayerInfoCallback.
    /// </summary>
    public interface IPlayerInfoMgr
    {


        // Register the message callback and uid list
        // arrUserIds : register player id list for query
        // handler : may be nil for static function callback
        // forceUpdate: whether ignore cache to query info
        // callback: message callback
        void BatchRegisterPlayerInfoMsgHandler(List<int> arrUserIds,
                                               System.Object handler,
                                               bool forceUpdate,
                                               PlayerInfoCallback callback,
                                               GiftInfoCallback giftCallback = null);

        // Unregister all
        void UnRegisterAllPlayerInfoHandler();

        // Register single user
        void RegisterPlayerInfoMsgHandler(int nUserid,
                                          System.Object handler,
                                          PlayerInfoCallback callback,
                                          bool forceUpdate = true);

        /// <summary>
        /// Takes the user id and the same handler object that was given at registration.
        /// </summary>
        void UnRegisterPlayerInfoHandler(int nUserid, System.Object handler);


        //  Interface 3: Query Info Data
        // When has cache return true, else return false and delay reply after the network reply
        bool GetPlayerInfo(int nUserid, ref UserBaseInfo info);

        // Set user info
        bool SetPlayerInfo(int nUserid, UserBaseInfo info);

        // Remove user info
        void RemovePlayerInfo(int nUserid);

        //  Interface 5: Query Info after network return
        void OnBaseInfoReceived(UserBaseInfo info);

        /// <summary>
        /// Only sends the query. Results come back through OnBaseInfoReceived once the network
        /// replies.
        /// </summary>
        void SendQueryBaseInfoMsg(List<int> arrUserids);

        UserSex GetPlayerSex(int userId);

        /// <summary>
        /// Sets the free prop counts for all types at once; SetFreePropNumByType changes one type.
        /// </summary>
        void SetFreePropInfo(Dictionary<PropType, int> dicFreePropInfo);

        void SetFreePropNumByType(PropType type, int num);

        int GetFreePropNumNByType(PropType type);

        /// <summary>
        /// Stores the player seat Transforms so views can read them back with
        /// GetPlayerTransformInfo.
        /// </summary>
        void SetPlayerTransformInfo(Transform[] tfPlayers);

        Transform[] GetPlayerTransformInfo();
    }
}
