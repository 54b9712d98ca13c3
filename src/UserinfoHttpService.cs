/*
 * Wraps three HTTP calls as JSON requests through HttpClientHelper: user info lookup, add friend
 * and paid prop use. Each response callback, and each exception raised while building or sending a
 * request, becomes an event on the injected dispatcher, which the table commands and PlayerInfoMgr
 * listen on.
 */
using System;
using System.Collections.Generic;

using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using UnityEngine;
using ObdaVel.Http;
using ObdaVel.Public;
using ObdaVel.GameCfg;

using LitJson;
using ObdaVel.Basement.Security;
using Gaple;
using Gaple.Table;

public class UserinfoHttpService : IUserinfoHttpService
{
    public UserinfoHttpService()
    {

    }
    [Inject]
    public IEventDispatcher m_dispather { get; set; }

    [Inject]
    public ITableModel m_tableModel { get; set; }

    //请求所有玩家基本信息
    public void RequestUserinfo(List<int> arrUserIds)
    {
        // A null list returns without sending or dispatching anything.
        if (arrUserIds == null)
        {
            return;
        }

        try
        {
            JsonData jsonData = new JsonData();
            jsonData["player_ids"] = new JsonData();
            // Ids are sent as strings. Example: [12, 34] becomes {"player_ids":["12","34"]}.
            for(int i=0;i<arrUserIds.Count;i++)
            {
                jsonData["player_ids"].Add(arrUserIds[i].ToString());
            }
            string strParam = jsonData.ToJson();            

            HttpClientHelper.Request("GetUserInfo", "Userinfo", "getuserinfoAll", (HttpResponseData responseData) =>
            {
                m_dispather.Dispatch(TablePlayerInfoDlgEvent.Event_Query_PlayerInfo_Response, responseData);
                return;
            }, strParam);
        }
        catch (Exception err)
        {
            string sErrInfo = err.Message == null ? "empty exception msg" : err.Message;                        
            TFDebugLog.Error("[", GetType(), "]", ":", " request-login Err. Exception: ", sErrInfo);

            // Failures here raise the separate Failed event rather than the Response event.
            HttpResponseData respData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
            m_dispather.Dispatch(TablePlayerInfoDlgEvent.Event_Query_PlayerInfo_Failed, respData);
        }
    }
    //玩家添加好友
    public void RequestAddFriend(int userid)
    {
        try
        {
            JsonData jsonData = new JsonData();
            jsonData["friendid"] = userid.ToString();
            string strParam = jsonData.ToJson();

            HttpClientHelper.Request("AddFriend", "Friend", "addfriend", (HttpResponseData responseData) =>
            {
                m_dispather.Dispatch(TablePlayerInfoDlgEvent.Event_Add_Friend_Response, responseData);
                return;
            }, strParam);
        }
        catch (Exception err)
        {
            string sErrInfo = err.Message == null ? "empty exception msg" : err.Message;
            TFDebugLog.Error("[", GetType(), "]", ":", " request-login Err. Exception: ", sErrInfo);

            // Unlike the user info call, errors here reuse the Response event, so the add-friend
            // command still removes its listener, shows a tip and releases.
            HttpResponseData respData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
            m_dispather.Dispatch(TablePlayerInfoDlgEvent.Event_Add_Friend_Response, respData);
        }
    }

	//使用道具
    public void RequestUseProp(PropType propType)
    {
        try
        {
            var roomType = m_tableModel.GetRoomInfo().RoomType;
            var blind = m_tableModel.GetRoomInfo().Blind;
            // The cost comes from the game config for this prop and the room blind, the same
            // lookup RequestUserPropCommand uses for its chip check.
            long chip = Convert.ToInt64(GameCfgMgr.GetInstance().GetPropCost(propType, blind));

            JsonData jsonData = new JsonData();
            jsonData["roomType"] = (int)roomType;
            jsonData["blind"] = m_tableModel.GetRoomInfo().Blind;
            jsonData["chip"] = chip.ToString();
            string strParam = string.Empty;
            // The token is the MD5 of the roomType, blind and chip values, each in its JSON string
            // form, followed by a fixed suffix.
            string tokenStr = jsonData["roomType"].ToString() + jsonData["blind"].ToString() + jsonData["chip"].ToString() + "TOKEN_SALT_PLACEHOLDER";
            jsonData["token"] = TFEncrypt.MD5Encrypt(tokenStr);
            strParam = jsonData.ToJson();

            HttpClientHelper.Request("UseProp", "Props", "usepropbychips", (HttpResponseData responseData) =>
            {
                m_dispather.Dispatch(TablePlayerInfoDlgEvent.Event_Use_Prop_Response, responseData);
                return;
            }, strParam);
        }
        catch (Exception err)
        {
            string sErrInfo = err.Message == null ? "empty exception msg" : err.Message;
            TFDebugLog.Error("[", GetType(), "]", ":", " request-login Err. Exception: ", sErrInfo);

            HttpResponseData respData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
            // Errors reuse the Response event, so the prop command still gets a reply and releases
            // itself.
            m_dispather.Dispatch(TablePlayerInfoDlgEvent.Event_Use_Prop_Response, respData);
        }
    }

    /// <summary>
    /// The body is empty, so this sends nothing and raises no event.
    /// </summary>
    public void RequestSendGift(int userid, int giftId)
    {
        
    }

    
}
