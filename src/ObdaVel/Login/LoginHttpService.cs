/*
 * Sends the login-related HTTP requests (visitor login, Facebook login, game config, game switch
 * and login award) through HttpClientHelper, and republishes each reply as a LoginServiceEvent on
 * the injected dispatcher. Each public Request method builds its payload and, for the login and
 * config requests, sets timeout and retry values from LoginModel. It then passes a private
 * callback that dispatches the HttpResponseData under the matching event. If building or sending
 * throws, the same event carries a PARSE_JSON_FAILED response instead, so listeners handle success
 * and failure on one channel. The dispatcher must be injected before any request, because both the
 * callbacks and the error paths use it.
 */
using System;
using Gaple;
using LitJson;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Http;
using ObdaVel.Public;
using UnityEngine;

namespace ObdaVel.Login
{
    /// <summary>
    /// login http service 
    /// </summary>
    public class LoginHttpService : ILoginHttpService, IHttpService
    {
        #region life cycle function

        public LoginHttpService()
        {

        }

        /// <summary>
        /// Every result, whether a server reply or a locally built error, leaves this service
        /// through this dispatcher.
        /// </summary>
        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        // recive http response event,usually in main thread
        private void _onUserLoginResponse(HttpResponseData responseData)
        {
            // Visitor and Facebook login both use this callback, so both arrive under the same
            // EVENT_USER_LOGIN_RESPONSE.
            dispatcher.Dispatch(LoginServiceEvent.EVENT_USER_LOGIN_RESPONSE, responseData);
        }

        // recive http response event,usually in main thread
        private void _onGameCfgResponse(HttpResponseData responseData)
        {
            dispatcher.Dispatch(LoginServiceEvent.EVENT_GAME_CFG_RESPONSE, responseData);
        }

        // recive http response event,usually in main thread
        private void _onGameSwitchResponse(HttpResponseData responseData)
        {
            dispatcher.Dispatch(LoginServiceEvent.EVENT_GAME_SWITCH_RESPONSE, responseData);
        }

        //recive http reponse event
        private void _onGameLoginAwardResponse(HttpResponseData responseData)
        {
            dispatcher.Dispatch(LoginServiceEvent.EVENT_GAME_LOGINAWARD_RESPONSE, responseData);
        }

        #endregion

        #region i login http service

        /// <summary>
        /// Posts the visitor identity: device id, device model as the user name, and whatever
        /// account is cached in GlobalUserBaseInfo.
        /// </summary>
        public void RequestVistorLogin()
        {
            const string relativeMethod = "indexs";

            // Any exception while building or sending the request is turned into a
            // PARSE_JSON_FAILED response on the same event, so listeners always get a reply.
            try
            {
                string imeiCode = DeviceInfo.DeviceUniqueID;
                string modelName = DeviceInfo.ModuleName;

                JsonData jsonPosts = new JsonData();
                // The enum is cast to int so the JSON field holds a number rather than a name.
                jsonPosts["user_type"] = (int)UserAccountType.USER_TYPE_VISITOR;
                jsonPosts["imei"] = imeiCode;
                // The account is read from the cached global user info, so a visitor who logged in
                // before sends the same account again.
                jsonPosts["user_account"] = (string)GlobalUserBaseInfo.GetInstance().GetUserInfo().userAccount;
                jsonPosts["user_name"] = modelName;
                jsonPosts["p_info"] = DeviceInfo.DeviceCheckInfo;
                string strjsonposts = jsonPosts.ToJson();

                HttpSendParam sendParam = new HttpSendParam();
                // Login requests take their timeout, disconnect check and retry count from the
                // LoginModel constants, so changing those constants changes all three login-phase
                // requests.
                if (sendParam != null)
                {
                    sendParam.TimeoutSeconds = LoginModel.LOGIN_TRY_TIMEOUT_SECONDES;
                    sendParam.CheckNetNotReachableSeconds = LoginModel.LOGIN_CHECK_DISCONNECT_SECONDES;
                    sendParam.ReconnectTimes = LoginModel.LOGIN_CAN_TRY_TIMES;
                }

                // The reply reaches _onUserLoginResponse, which forwards it as
                // EVENT_USER_LOGIN_RESPONSE.
                HttpClientHelper.Request("userLogin", "Core", relativeMethod, _onUserLoginResponse, strjsonposts, true, string.Empty, sendParam);
            }
            catch (Exception ex)
            {
                // Gives the log a readable text even when the exception has no message.
                string exMsg = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-visitor-login Err. Exception: ", exMsg);

                HttpResponseData errorData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(LoginServiceEvent.EVENT_USER_LOGIN_RESPONSE, errorData);
            }

        }

        /// <summary>
        /// All fields come from userInfo and are read inside the try, so a null userInfo ends in
        /// the PARSE_JSON_FAILED login event rather than an uncaught exception.
        /// </summary>
        public void RequestFBLogin(UserLoginInfo userInfo)
        {
            try
            {
                string imeiCode = DeviceInfo.DeviceUniqueID;

                JsonData jsonPosts = new JsonData();
                jsonPosts["user_type"] = (int)UserAccountType.USER_TYPE_FACEBOOK;
                jsonPosts["imei"] = imeiCode;
                jsonPosts["user_account"] = userInfo.AccountId;
                jsonPosts["user_name"] = userInfo.Name;
                jsonPosts["user_pwd"] = userInfo.Password;
                // The sex value is converted to an integer for the JSON payload.
                jsonPosts["user_sex"] = Convert.ToInt32(userInfo.Sex);
                jsonPosts["head_url"] = userInfo.ImageUrl;
                jsonPosts["fb_email"] = userInfo.Email;
                jsonPosts["p_info"] = DeviceInfo.DeviceCheckInfo;
                string strjsonposts = jsonPosts.ToJson();

                HttpSendParam sendParam = new HttpSendParam();
                if (sendParam != null)
                {
                    sendParam.TimeoutSeconds = LoginModel.LOGIN_TRY_TIMEOUT_SECONDES;
                    sendParam.CheckNetNotReachableSeconds = LoginModel.LOGIN_CHECK_DISCONNECT_SECONDES;
                    sendParam.ReconnectTimes = LoginModel.LOGIN_CAN_TRY_TIMES;
                }

                HttpClientHelper.Request("Facebook-user-login", "Core", "facebooks", _onUserLoginResponse, strjsonposts, true, string.Empty, sendParam);
            }
            catch (Exception ex)
            {
                string exMsg = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-fb-login Err. Exception: ", exMsg);

                HttpResponseData errorData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(LoginServiceEvent.EVENT_USER_LOGIN_RESPONSE, errorData);
            }

        }

        /// <summary>
        /// Sends no body, but uses the same timeout and retry settings as login.
        /// </summary>
        public void RequestGameCfg()
        {
            try
            {
                HttpSendParam sendParam = new HttpSendParam();
                if (sendParam != null)
                {
                    sendParam.TimeoutSeconds = LoginModel.LOGIN_TRY_TIMEOUT_SECONDES;
                    sendParam.CheckNetNotReachableSeconds = LoginModel.LOGIN_CHECK_DISCONNECT_SECONDES;
                    sendParam.ReconnectTimes = LoginModel.LOGIN_CAN_TRY_TIMES;
                }

                // The config reply is forwarded by _onGameCfgResponse as EVENT_GAME_CFG_RESPONSE.
                HttpClientHelper.Request("getGameConfig", "Client", "getgameinfo", _onGameCfgResponse, string.Empty, true, string.Empty, sendParam);
            }
            catch (Exception ex)
            {
                string exMsg = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-game-cfg Err. Exception: ", exMsg);

                HttpResponseData errorData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(LoginServiceEvent.EVENT_GAME_CFG_RESPONSE, errorData);
            }

        }

        /// <summary>
        /// Unlike the login and config requests, this one passes no send parameters.
        /// </summary>
        public void RequestGameSwitch()
        {
            try
            {
                // The reply is forwarded by _onGameSwitchResponse as EVENT_GAME_SWITCH_RESPONSE.
                HttpClientHelper.Request("getSwitch", "Client", "getswitch", _onGameSwitchResponse, string.Empty, true, string.Empty, null);
            }
            catch (Exception ex)
            {
                string exMsg = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-game-cfg Err. Exception: ", exMsg);

                HttpResponseData errorData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(LoginServiceEvent.EVENT_GAME_SWITCH_RESPONSE, errorData);
            }

        }

        /// <summary>
        /// Like the switch request, this sends no body and no send parameters. Errors are reported
        /// on EVENT_GAME_LOGINAWARD_RESPONSE.
        /// </summary>
        public void RequestLoginAwardInfo()
        {
            try
            {
                HttpClientHelper.Request("requestLoginAwardInfo", "Core", "loginReward", _onGameLoginAwardResponse, string.Empty, true, string.Empty, null);
            }
            catch (Exception ex)
            {
                string exMsg = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-loginAwardInfo Err. Exception: ", exMsg);

                HttpResponseData errorData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(LoginServiceEvent.EVENT_GAME_LOGINAWARD_RESPONSE, errorData);
            }

        }

        #endregion
    }
}
