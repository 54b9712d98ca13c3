/*
 * Builds JSON request bodies for three user endpoints, sends them through HttpClientHelper and
 * turns each reply into an event on the injected dispatcher. Each query has its own response
 * event: base info, info save and dashboard records. The reply callback and the exception path
 * both dispatch on that same event, so a listening command is answered either way. If building or
 * sending throws, a response carrying PARSE_JSON_FAILED is dispatched in place of the reply.
 */
using UnityEngine;
using System;
using LitJson;
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using Gaple;
using ObdaVel.Public;
using ObdaVel.Http;
using ObdaVel.Main;
using ObdaVel.Utils;


namespace ObdaVel.Personal
{
    public class PersonalHttpService : IPersonalHttpService, IHttpService
    {
        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        public void QueryUserBaseInfo(bool isQueryAllInfo = false)
        {
            // The flag goes into the body as a string: true gives "type":"1" and false gives
            // "type":"0"; UserInfoCommand passes true.
            int paramData = isQueryAllInfo ? 1 : 0;
            try
            {
                JsonData mdata = new JsonData();
                mdata["type"] = paramData.ToString();
                string mjsonStr = mdata.ToJson();
                HttpClientHelper.Request(
                        "QueryUserInfo",
                        "Userinfo", 
                        "getuserinfo", 
                        OnResponseDate, 
                        mjsonStr);
            }
            catch (Exception ex)
            {
                // Falls back to fixed text when the message is null, so the log line always has
                // content.
                string errorMsg = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":"
                        , " Query-UserInfo Err. Exception: ", errorMsg);

                // Dispatching a failure response here keeps a waiting command from staying
                // retained with no reply.
                HttpResponseData rspData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(PersonalServiceEvent.EVENT_USER_BASE_INFO_UPDATE, rspData);
            }
        
        }
        private void OnResponseDate(HttpResponseData responseData)
        {
            dispatcher.Dispatch(PersonalServiceEvent.EVENT_USER_BASE_INFO_UPDATE, responseData);
        }


        public void QueryModifyBaseInfo(string userName, UserSex sex, int AvatarID)
        {
            try
            {
                JsonData mdata = new JsonData();
                mdata["name"] = userName;
                // Sex is sent as its enum number in string form.
                mdata["sex"] = Convert.ToString((int)sex);
                // The image field is included only for ids 1 to 9; for example, 0 or 10 sends only
                // name and sex.
                if (AvatarID > 0 && AvatarID < 10) {
                    mdata["image"] = Convert.ToString(AvatarID);
                }

                string mjsonStr = mdata.ToJson();
                HttpClientHelper.Request(
                        "Edit-UserInfo",
                        "Userinfo", 
                        "edituserinfo", 
                    (HttpResponseData responseData) =>
                    {
                        this.dispatcher.Dispatch(PersonalServiceEvent.EVENT_SAVE_USER_INFO_RESPONSE, responseData);;
                    },
                        mjsonStr );

            }
            catch (Exception ex)
            {
                string errorMsg = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":"
                        , " Edit-UserInfo Err. Exception: ", errorMsg);

                HttpResponseData rspData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                this.dispatcher.Dispatch(PersonalServiceEvent.EVENT_SAVE_USER_INFO_RESPONSE, rspData);
            }
        }
        
        public void QueryUserCoinsRecord(bool isRequestCoinsRecord = false)
        {
            // Uses the same type encoding as the base-info query: true becomes "1".
            int isRequestCoinsRecord_ = isRequestCoinsRecord ? 1 : 0;
            try
            {
                JsonData mdata = new JsonData();
                mdata["type"] = isRequestCoinsRecord_.ToString();
                string mjsonStr = mdata.ToJson();
                HttpClientHelper.Request(
                        "isRequestCoinsRecord",
                        "Dashboard", 
                        "getdashboard", 
                        OnResponseCoinsRecord,
                  mjsonStr);
            }
            catch (Exception ex)
            {
                string errorMsg = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":"
                        , " QueryUserCoinsRecord Err. Exception: ", errorMsg);

                HttpResponseData rspData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(PersonalServiceEvent.EVENT_GET_USER_COINSRECORD_RESPON, rspData);
            }
        
        }
        /// <summary>
        /// Passes the reply through unchanged, failures included, for the listening command to
        /// inspect.
        /// </summary>
        private void OnResponseCoinsRecord(HttpResponseData ResponseCoinsRecord)
        {
            dispatcher.Dispatch(PersonalServiceEvent.EVENT_GET_USER_COINSRECORD_RESPON, ResponseCoinsRecord);
        }
    }
}
