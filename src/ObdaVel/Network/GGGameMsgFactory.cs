/*
 * Maps numeric command codes to pairs of protobuf message types, one for the request and one for
 * the response, and builds instances of those types, either empty or deserialized from bytes. The
 * single instance is created by a static field initializer, and its constructor fills the table,
 * so the static make methods can read Instance.ProtoGroups without any setup call. System, game
 * and hall command enums are each converted to int and stored in one dictionary, so their numeric
 * values must not overlap: Dictionary.Add throws on a duplicate key, and that would fail type
 * initialization. Lookups for unregistered codes return null instead of throwing.
 * GameNetworkPacker.decode picks makeRequestFrom or makeResponseFrom from the header's message
 * type.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using ProtoBuf;

using GG_MsgType;
using GG_MsgHeader;
using GG_HallCmd;
using GG_HallMsg;
using GG_GameCmd;
using GG_GameMsg;
using GG_SystemCmd;
using GG_SystemMsg;
namespace ObdaVel.Network
{
    public class GGGameMsgFactory
    {
        /// <summary>
        /// The constructor is private, so _instance is the only object, and registration runs
        /// exactly once, when the type is initialized.
        /// </summary>
        private GGGameMsgFactory()
        {
            InitProtoGroups();
        }

        /// <summary>
        /// This is eagerly initialized, so the first use of any static member of this class builds
        /// the table before the member runs.
        /// </summary>
        private static readonly GGGameMsgFactory _instance = new GGGameMsgFactory();

        /// <summary>
        /// The key is the int value of a system, game or hall command enum, and the value holds the
        /// registered request and response types. The field initializer runs before the constructor
        /// body, so the dictionary exists when InitProtoGroups fills it.
        /// </summary>
        private Dictionary<int, ProtoAssemblyInfo> _protoGroups = new Dictionary<int, ProtoAssemblyInfo>();
        public static GGGameMsgFactory Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// This returns the live dictionary, not a copy, so any entry a caller adds or removes
        /// changes what every make method finds.
        /// </summary>
        public Dictionary<int, ProtoAssemblyInfo> ProtoGroups
        {
            get
            {
                return _protoGroups;
            }
        }
        /// <summary>
        /// Clear empties the table first, so a second run rebuilds the same entries instead of
        /// throwing on keys already present. The same type pair may appear under several keys, but
        /// each command value may appear only once across all three enums.
        /// </summary>
        private void InitProtoGroups()
        {
            //registe cmd and protomsg struct info
            ProtoGroups.Clear();

            //system msg
            _registerProtoPair<GG_HeartbeatRequest, GG_HeartbeatResponse>(GG_EnumSystemCmd.GG_CMD_HEARTBEAT);
            // GG_EmptyRequest and GG_NormalResponse serve both session open and session reopen,
            // since only the keys must be unique.
            _registerProtoPair<GG_EmptyRequest, GG_NormalResponse>(GG_EnumSystemCmd.GG_CMD_SESSION_OPEN);
            _registerProtoPair<GG_SessionCloseRequest, GG_SessionCloseResponse>(GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE);
            _registerProtoPair<GG_ConnectFailedRequest, GG_ConnectFailedResponse>(GG_EnumSystemCmd.GG_CMD_CONNECT_FAILED);
            _registerProtoPair<GG_EmptyRequest, GG_NormalResponse>(GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN);

            //game msg
            _registerProtoPair<GG_UserTokenLoginRequest, GG_UserTokenLoginResponse>(GG_EnumGameCmd.GG_CMD_USER_TOKEN_LOGIN_GAMESVR);
            _registerProtoPair<GG_ApplyEnterRoomRequest, GG_ApplyEnterRoomResponse>(GG_EnumGameCmd.GG_CMD_APPLY_ENTER_ROOM);
            _registerProtoPair<GG_PlayerQuitRoomRequest, GG_PlayerQuitRoomResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_QUIT_ROOM);
            _registerProtoPair<GG_PlayerFaceShowRequest, GG_PlayerFaceShowResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_FACESHOW);
            _registerProtoPair<GG_ApplyQuitRoomRequest, GG_ApplyQuitRoomResponse>(GG_EnumGameCmd.GG_CMD_APPLY_QUIT_ROOM);
            _registerProtoPair<GG_PlayerChatRequest, GG_PlayerChatResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_CHAT);
            _registerProtoPair<GG_PlayerUsePropsRequest, GG_PlayerUsePropsResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_USE_PROPS);
            _registerProtoPair<GG_PlayerBuyinRequest, GG_PlayerBuyinResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_BUYIN);
            _registerProtoPair<GG_PlayerTrusteeOffRequest, GG_PlayerTrusteeOffResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_TRUSTEE_OFF);
            _registerProtoPair<GG_PlayerTrusteeOnRequest, GG_PlayerTrusteeOnResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_TRUSTEE_ON);
            _registerProtoPair<GG_FlushRoomRequest, GG_FlushRoomResponse>(GG_EnumGameCmd.GG_CMD_FLUSH_ROOM);


            _registerProtoPair<GG_DealCardsReqeust, GG_DealCardsResponse>(GG_EnumGameCmd.GG_CMD_DEAL_CARDS);
            _registerProtoPair<GG_ActivePlayerRequest, GG_ActivePlayerResponse>(GG_EnumGameCmd.GG_CMD_ACTIVE_PLAYER);
            _registerProtoPair<GG_ApplyDigCardRequest, GG_ApplyDigCardResponse>(GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD);
            _registerProtoPair<GG_PlayerDigCardRequest, GG_PlayerDigCardResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_DIG_CARD);

            _registerProtoPair<GG_ApplyDropRequest, GG_ApplyDropResponse>(GG_EnumGameCmd.GG_CMD_APPLY_DROP);
            _registerProtoPair<GG_PlayerDropRequest, GG_PlayerDropResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_DROP);

            _registerProtoPair<GG_ApplyPostCardRequest, GG_ApplyPostCardResponse>(GG_EnumGameCmd.GG_CMD_APPLY_POST_CARD);
            _registerProtoPair<GG_PlayerPostCardRequest, GG_PlayerPostCardResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_POST_CARD);

            _registerProtoPair<GG_ApplyDeclareRequest, GG_ApplyDeclareResponse>(GG_EnumGameCmd.GG_CMD_APPLY_DECLARE);
            _registerProtoPair<GG_PlayerDeclareRequest, GG_PlayerDeclareResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_DECLARE);
   
            _registerProtoPair<GG_ApplyLoseDeclareRequest, GG_ApplyLoseDeclareResponse>(GG_EnumGameCmd.GG_CMD_APPLY_LOSE_DECLARE);
            _registerProtoPair<GG_PlayerLoseDeclareRequest, GG_PlayerLoseDeclareResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_LOSE_DECLARE);

            _registerProtoPair<GG_GameOverRequest, GG_GameOverResponse>(GG_EnumGameCmd.GG_CMD_GAME_OVER);

            _registerProtoPair<GG_ApplyRoomStatusRequest, GG_ApplyRoomStatusResponse>(GG_EnumGameCmd.GG_CMD_APPLY_ROOM_STATUS);

            _registerProtoPair<GG_NotifyWaitGameRequest, GG_NotifyWaitGameResponse>(GG_EnumGameCmd.GG_CMD_NOTIFY_WAIT_GAME);
            _registerProtoPair<GG_ShuffleCardRequest, GG_ShuffleCardResponse>(GG_EnumGameCmd.GG_CMD_SHUFFLE_CARD);

            _registerProtoPair<GG_ApplyCloseAccountBoxRequest, GG_ApplyCloseAccountBoxResponse>(GG_EnumGameCmd.GG_CMD_APPLY_CLOSE_ACCOUNT_BOX);
            _registerProtoPair<GG_PlayerCloseAccountBoxRequest, GG_PlayerCloseAccountBoxResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_CLOSE_ACCOUNT_BOX);
            _registerProtoPair<GG_PlayerStandUpRequest, GG_PlayerStandUpResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_STANDUP);
            _registerProtoPair<GG_PlayerSitDownRequest, GG_PlayerSitDownResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_SITDOWN);
            _registerProtoPair<GG_ApplyTrusteeOffRequest, GG_ApplyTrusteeOffResponse>(GG_EnumGameCmd.GG_CMD_APPLY_TRUSTEE_OFF);

            //for global market
            _registerProtoPair<GG_PlayerPresentGiftNewInterRequest, GG_PlayerPresentGiftNewInterResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_PRESENT_GIFT_NEWINTER);
            _registerProtoPair<GG_ApplyTransmitMessageRequest, GG_ApplyTransmitMessageResponse>(GG_EnumGameCmd.GG_CMD_APPLY_TRANSMIT_MESSAGE);
            _registerProtoPair<GG_PlayerTransmitMessageRequest, GG_PlayerTransmitMessageResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_TRANSMIT_MESSAGE);
            
            //for game bet chips
            _registerProtoPair<GG_PlayerPresentGiftRequest, GG_PlayerPresentGiftResponse>(GG_EnumGameCmd.GG_CMD_PLAYER_PRESENT_GIFT);
            _registerProtoPair<GG_ApplyPresentGiftRequest, GG_ApplyPresentGiftResponse>(GG_EnumGameCmd.GG_CMD_APPLY_PRESENT_GIFT);

            //hall msg
            _registerProtoPair<GG_GetRoomListRequest, GG_GetRoomListResponse>(GG_EnumHallCmd.GG_CMD_GET_ROOM_LIST);
            _registerProtoPair<GG_GetAutoMatchRoomRequest, GG_GetAutoMatchRoomResponse>(GG_EnumHallCmd.GG_CMD_GET_AUTO_MATCH_ROOM);
            _registerProtoPair<GG_GetBlindMatchRoomRequest, GG_GetBlindMatchRoomResponse>(GG_EnumHallCmd.GG_CMD_GET_BLIND_MATCH_ROOM);
            _registerProtoPair<GG_GetChangeMatchRoomRequest, GG_GetChangeMatchRoomResponse>(GG_EnumHallCmd.GG_CMD_GET_CHANGE_MATCH_ROOM);
            _registerProtoPair<GG_SearchRoomRequest, GG_SearchRoomResponse>(GG_EnumHallCmd.GG_CMD_SEARCH_ROOM);
            _registerProtoPair<GG_UserTokenLoginDcenterRequest, GG_UserTokenLoginDcenterResponse>(GG_EnumHallCmd.GG_CMD_USER_TOKEN_LOGIN_DCENTER);
            _registerProtoPair<GG_PlayerGameOverRequest, GG_PlayerGameOverResponse>(GG_EnumHallCmd.GG_CMD_PLAYER_GAME_OVER);
            _registerProtoPair<GG_UserGameRoomInfoRequest, GG_UserGameRoomInfoResponse>(GG_EnumHallCmd.GG_CMD_USER_GAME_ROOM_INFO);
            _registerProtoPair<GG_PlayerChipsChangeRequest, GG_PlayerChipsChangeResponse>(GG_EnumHallCmd.GG_CMD_PLAYER_CHIPS_CHANGE);
            _registerProtoPair<GG_PlayerCoinsChangeRequest, GG_PlayerCoinsChangeResponse>(GG_EnumHallCmd.GG_CMD_PLAYER_COINS_CHANGE);
            _registerProtoPair<GG_PlayerUpgradeRequest, GG_PlayerUpgradeResponse>(GG_EnumHallCmd.GG_CMD_PLAYER_UPGRADE);
            _registerProtoPair<GG_UserBankruptRequest, GG_UserBankruptResponse>(GG_EnumHallCmd.GG_CMD_USER_BANKRUPT);
            _registerProtoPair<GG_UserCommNotifyRequest, GG_UserCommNotifyResponse>(GG_EnumHallCmd.GG_CMD_USER_COMM_NOTIFY);
            _registerProtoPair<GG_PlayerCharmUpgradRequest, GG_PlayerCharmUpgradResponse>(GG_EnumHallCmd.GG_CMD_PLAYER_CHARM_UPGRADE);
            _registerProtoPair<GG_PlayerLoginElsewhereRequest, GG_PlayerLoginElsewhereResponse>(GG_EnumHallCmd.GG_CMD_PLAYER_LOGIN_ELSEWHERE);
        }

        /// <summary>
        /// This overload accepts GG_EnumSystemCmd. Convert.ToInt32 turns the enum into its
        /// underlying number, which becomes the dictionary key. The IExtensible constraints
        /// restrict both type arguments to protobuf-net message types, and
        /// ProtoAssemblyInfo.MakePair builds the stored entry.
        /// </summary>
        private void _registerProtoPair<T,V>(GG_EnumSystemCmd cmdType) where T:IExtensible where V:IExtensible
        {
            if (null != ProtoGroups)
            {
                ProtoGroups.Add(Convert.ToInt32(cmdType), ProtoAssemblyInfo.MakePair<T, V>());
            }
        }

        /// <summary>
        /// This overload does the same for GG_EnumGameCmd values, writing into the same dictionary
        /// as the system and hall overloads.
        /// </summary>
        private void _registerProtoPair<T, V>(GG_EnumGameCmd cmdType) where T : IExtensible where V : IExtensible
        {
            if (null != ProtoGroups)
            {
                ProtoGroups.Add(Convert.ToInt32(cmdType), ProtoAssemblyInfo.MakePair<T, V>());
            }
        }
        /// <summary>
        /// This overload does the same for GG_EnumHallCmd values, so hall codes share key space
        /// with game and system codes.
        /// </summary>
        private void _registerProtoPair<T, V>(GG_EnumHallCmd cmdType) where T : IExtensible where V : IExtensible
        {
            if (null != ProtoGroups)
            {
                ProtoGroups.Add(Convert.ToInt32(cmdType), ProtoAssemblyInfo.MakePair<T, V>());
            }
        }

        /// <summary>
        /// Builds an empty request of the type registered for cmdType through
        /// Activator.CreateInstance, which needs a public parameterless constructor. For example,
        /// the heartbeat command's value yields a new GG_HeartbeatRequest. An unregistered code
        /// returns null.
        /// </summary>
        public static IExtensible makeRequest(int cmdType)
        {
            IExtensible request = null;
            ProtoAssemblyInfo protoPair = null;
            if (Instance.ProtoGroups.TryGetValue(cmdType,out protoPair))
            {
                request = Activator.CreateInstance(protoPair.RequestType) as IExtensible;
            }
            return request;
        }

        /// <summary>
        /// Deserializes buffer as the request type registered for cmdType. An unregistered code
        /// returns null without touching buffer. For a registered code, buffer must be non-null,
        /// because buffer.Length is read.
        /// </summary>
        public static IExtensible makeRequestFrom(int cmdType, byte[] buffer)
        {
            IExtensible request = null;
            ProtoAssemblyInfo protoPair = null;
            if (Instance.ProtoGroups.TryGetValue(cmdType, out protoPair))
            {
                MemoryStream stream = new MemoryStream();

                stream.Write(buffer, 0, buffer.Length);
                // Write leaves the stream position at the end, so the stream must be rewound here.
                // Without it the deserializer would start at the end and read no fields.
                stream.Seek(0, SeekOrigin.Begin);
                request = Serializer.Deserialize(protoPair.RequestType, stream) as IExtensible;
            }
            return request;
        }

        /// <summary>
        /// Returns GG_NormalResponse without a table lookup, the same type registered as the
        /// response for session open and reopen.
        /// </summary>
        public static IExtensible makeCommonResponse()
        {
            return new GG_NormalResponse();
        }
        /// <summary>
        /// Mirrors makeRequest but instantiates the registered response type, and returns null for
        /// an unknown code.
        /// </summary>
        public static IExtensible makeResponse(int cmdType)
        {
            IExtensible response = null;
            ProtoAssemblyInfo protoPair = null;
            if (Instance.ProtoGroups.TryGetValue(cmdType, out protoPair))
            {
                response = Activator.CreateInstance(protoPair.ResponseType) as IExtensible;
            }
            return response;
        }

        /// <summary>
        /// Mirrors makeRequestFrom with the response type. decode uses it for every frame whose
        /// header type lacks the request mask bit.
        /// </summary>
        public static IExtensible makeResponseFrom(int cmdType, byte[] buffer)
        {
            IExtensible response = null;
            ProtoAssemblyInfo protoPair = null;
            if (Instance.ProtoGroups.TryGetValue(cmdType, out protoPair))
            {
                MemoryStream stream = new MemoryStream();

                stream.Write(buffer, 0, buffer.Length);
                stream.Seek(0, SeekOrigin.Begin);
                response = Serializer.Deserialize(protoPair.ResponseType, stream) as IExtensible;
            }
            return response;
        }

    }
}
