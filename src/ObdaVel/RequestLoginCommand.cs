/*
 * Drives the client login from the first trigger to the first scene change. A login starts with
 * CMD_USER_LOGIN, either by hand or from _tryAutoLogin after bundles load. A visitor login sends
 * the device id at once, while a Facebook login first runs SDK init, read-permission auth and a
 * Graph profile fetch before reaching the same _userLogin request. A good login response starts
 * coroutines on objScript that parse user info and game config over several frames; after that the
 * switch, config and award requests run side by side, and success is declared once config parsing
 * and award info have both reported in. Every outcome goes through _loginComplete, whose
 * IsLoginRequestCompleted flag keeps only the first result; network-type failures move to another
 * PHP domain and retry, and once the domain list is spent they fall back to a backup-domain
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Gaple;
using Gaple.Lobby;
using LitJson;
using Newtonsoft.Json.Linq;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Public;
using ObdaVel.GameCfg;
using ObdaVel.Utils;
using ObdaVel.Main.Download;
using ObdaVel.UI;
using ObdaVel.Main;
using ObdaVel.Personal;
using ObdaVel.LoadRes;
using Obdavel.Lobby;
using DG.Tweening;

namespace ObdaVel
{
    namespace Login
    {
        /// <summary>
        /// One instance holds the flow, with its state kept in loginModel and in shared singletons.
        /// The strange injector fills the injected properties after construction, so the
        /// constructor cannot use them and Init does all the wiring.
        /// </summary>
        public class RequestLoginCommand : IRequestLoginCommand
        {
            /// <summary>
            /// DOTween id of the Facebook response check. _startFbResponseCheck tags its sequence
            /// with it so that _stopFbResponseCheck can kill it by id. Because the field is static,
            /// every instance shares the same id.
            /// </summary>
            private static string updateLoginBtnVisibleTimerId = "Update_LoginBtnVisible_Timer";
            [Inject(ContextKeys.CONTEXT_VIEW)]
            public GameObject contextView { get; set; }
            [Inject]
            public ILoginHttpService service { get; set; }
            [Inject]
            public ISceneStatus _gSceneStatus { get; set; }
            [Inject]
            public ILoginModel loginModel { get; set; }
            [Inject(ContextKeys.CONTEXT_DISPATCHER)]
            public IEventDispatcher dispatcher { get; set; }
            [Inject]
            public IEventDispatcher localDispatcher { get; set; }
            [Inject]
            public IFeedbackCenterModel m_model { get; set; }
            [Inject]
            public IMainEnviromentModel mainModel { get; set; }
            [Inject]
            public IServiceVersionModel versionModel { get; set; }
            [Inject]
            public IFirstPayModel m_firstPayModel { get; set; }
            [Inject]
            public IDiamondWinnerMainModel m_diamondWinnerModel { get; set; }
            [Inject]
            public ILoginAwardDataModel m_loginAwardModel { get; set; }
            [Inject]
            public IRegistAwardDataModel m_registAwardModel { get; set; }
            [Inject]
            public ISignAwardDataModel m_signAwardModel { get; set; }
            [Inject]
            public ILoginDnsDoaminService dnsDomainService { get; set; }

            [Inject]
            public ILoginDiasterRecoveryModel diasterRecoveryModel { get; set; }

            /// <summary>
            /// First MonoBehaviour on the context view, set in Init, and the host of both parsing
            /// coroutines. While it is null, _parseLoginInfo and _parseGameCfg start no coroutine,
            /// so their parse-complete events never arrive.
            /// </summary>
            private MonoBehaviour objScript = null;
            /// <summary>
            /// Set at construction. It is used as the default name and in the construct and
            /// finalize log lines, which lets two instances be told apart in the log.
            /// </summary>
            private System.DateTime tagTime;
            private string name = "";
            

            /// <summary>
            /// TimerManager key of the login timeout. _stopLoginTimer is called before every
            /// _startLoginTimer with this same key, so each restart begins a fresh countdown under
            /// one name.
            /// </summary>
            private static string Login_Timeout_Timer = "Login_Timeout_Timer";
            
            public RequestLoginCommand()
            {
                // Injected properties are not set yet at this point, so only the timestamp and a
                // log line are produced.
                tagTime = DateTime.UtcNow;
                string tagTimeStr = tagTime.ToString();
                string tagStr = string.Format("RequestLoginCommand construct tagTime: {0}", tagTimeStr);
                Gaple.TFDebugLog.Info(tagStr);
            }

            ~RequestLoginCommand()
            {
                // Runs when the garbage collector finalizes the instance, and logs the name given
                // in Init together with the construction time.
                string tagTimeStr = tagTime.ToString();
                string tagStr = string.Format("name: {0}, time: {1}", name, tagTimeStr);
                Gaple.TFDebugLog.Info(tagStr);
            }

            #region init and clear
            public void Init(string tName = "")
            {
                // DoClear runs first and removes any listeners an earlier Init added, so calling
                // Init twice does not register each handler twice.
                DoClear();
                objScript = contextView.gameObject.GetComponent<MonoBehaviour>();
                // A null or empty tName falls back to the construction time string.
                name = string.IsNullOrEmpty(tName) ? tagTime.ToString() : tName;

                // From here on, a CMD_USER_LOGIN dispatch reaches _onApplyLogin and a finished
                // bundle load triggers _tryAutoLogin. DoClear removes these same seven
                // registrations.
                dispatcher.AddListener(GameCMD.CMD_USER_LOGIN, _onApplyLogin);
                dispatcher.AddListener(GameCMD.CMD_CANCEL_UPDATE_NEW_VERSION, _onCancelUpdateNewVersion);
                dispatcher.AddListener(MainEvent.EVENT_APPLICATION_DID_ENTER_BACKGROUND, _onDidEnterBackground);
                dispatcher.AddListener(MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, _onWillEnterForeground);
                dispatcher.AddListener(LoginDnsDomainEvent.EVENT_DISASTER_RECOVERY_RESPONSE, _onDnsDisasterRecoveryResponse);
                dispatcher.AddListener(DownloadEvent.EVENT_VERSION_RESPONSE, _onTryConnectDcenter);
                dispatcher.AddListener(MainEvent.ENENT_COMPLETE_LOAD_BUNDLE, _tryAutoLogin);
            }

            void _onTryConnectDcenter(IEvent evt)
            {
            }

            /// <summary>
            /// Called from _onParseGameCfgComplete only after the config parse has succeeded, by
            /// which time _parseCfgProcess has already stored the dcenterhost value.
            /// </summary>
            void _applyLoginDc()
            {
                ///请求DCenter登录
                dispatcher.Dispatch(MainEvent.CMD_OPEN_DCENTER_SESSION);
            }

            public void DoClear()
            {
                // Removes the one listener that _loginSucceed adds, so a cleared command no longer
                // changes scene when the lobby resources finish loading.
                dispatcher.RemoveListener(MainEvent.CMD_LOBBY_RES_ASYNC_LOAD_COMPLETE, _onLobbyResLoaded);
                dispatcher.RemoveListener(GameCMD.CMD_USER_LOGIN, _onApplyLogin);
                dispatcher.RemoveListener(GameCMD.CMD_CANCEL_UPDATE_NEW_VERSION, _onCancelUpdateNewVersion);
                dispatcher.RemoveListener(MainEvent.EVENT_APPLICATION_DID_ENTER_BACKGROUND, _onDidEnterBackground);
                dispatcher.RemoveListener(MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, _onWillEnterForeground);
                dispatcher.RemoveListener(LoginDnsDomainEvent.EVENT_DISASTER_RECOVERY_RESPONSE, _onDnsDisasterRecoveryResponse);
                dispatcher.RemoveListener(DownloadEvent.EVENT_VERSION_RESPONSE, _onTryConnectDcenter);
                dispatcher.RemoveListener(MainEvent.ENENT_COMPLETE_LOAD_BUNDLE, _tryAutoLogin);


                // The parse-complete listeners are added on the local dispatcher only after a good
                // login or config response. Removing them here stops a late coroutine result from
                // driving this instance.
                localDispatcher.RemoveListener(LoginEvent.EVENT_USER_BASEINFO_PARSE_COMPLETE, _onParseBaseInfoComplete);
                localDispatcher.RemoveListener(LoginEvent.EVENT_GAME_CFG_PARSE_COMPLETE, _onParseGameCfgComplete);

                GameDataHttpService.GetInstance().RemoveRealTimeLostDispacher(dispatcher);

                // _updateListeners(false) detaches the login and game-config response handlers
                // from service.dispatcher. _FBPreprocessingComplete then marks the Facebook step
                // done and kills any pending response check.
                _updateListeners(false);
                _FBPreprocessingComplete();
            }
            #endregion

            #region system event

            private void _onDidEnterBackground(IEvent evt)
            {
            }

            private void _onWillEnterForeground(IEvent evt)
            {
                // If the app returns to the foreground while the Facebook step is still open, a
                // 1.5 s check is armed. When no Facebook callback closes the step within that
                // time, the login ends as a Facebook cancel.
                if (!loginModel.IsFbPreLoginCompleted)
                {
                    _startFbResponseCheck();
                }
            }
            #endregion

            #region Facebook login

            private void _startFbResponseCheck()
            {
                // Any earlier check is killed first, so repeated foreground events keep only one
                // pending sequence.
                _stopFbResponseCheck();

                Sequence checkSequence = DOTween.Sequence();
                checkSequence.id = updateLoginBtnVisibleTimerId;
                checkSequence.AppendInterval(1.5f);
                checkSequence.AppendCallback(() =>
                {
                    // The flag is checked again after the 1.5 s wait. Any Facebook callback that
                    // ran in the meantime has set it, through _FBPreprocessingComplete directly or
                    // through _loginComplete, and then the cancel is skipped.
                    if (!loginModel.IsFbPreLoginCompleted)
                    {
                        _loginComplete(Convert.ToInt32(LoginErrorCode.LOGIN_FB_CANCEL));
                    }
                });
            }

            private void _stopFbResponseCheck()
            {
                // Killing by id with complete set to false removes the sequence without running
                // its callback.
                DOTween.Kill(updateLoginBtnVisibleTimerId, false);
            }

            private void _FBPreprocessingComplete()
            {
                // Closing the step also cancels the cancel-check, so callers never need to stop
                // the sequence separately.
                loginModel.IsFbPreLoginCompleted = true;
                _stopFbResponseCheck();
            }

            private void _startFBLogin()
            {
                try
                {
                    // The flag is cleared before FB.Init, so a foreground return during init or
                    // during the auth dialog arms the response check.
                    loginModel.IsFbPreLoginCompleted = false;
                    if (FB.IsInitialized)
                    {
                        // When the SDK is already initialized, the callback is called directly, so
                        // both paths continue in _onFBInitComplete.
                        _onFBInitComplete();
                    }
                    else
                    {
                        FB.Init(_onFBInitComplete);
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are only logged here. The login timer started by _onApplyLogin
                    // keeps running and later ends the attempt with a timeout.
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: FB init exception: " + e.Message);
                }
            }

            private void _onFBInitComplete()
            {
                try
                {
                    string stateStr = string.Format("_onFBInitComplete entry State : IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);
                    Gaple.TFDebugLog.Info(stateStr);

                    // A session that is already logged in skips the permission dialog and goes
                    // straight to the profile fetch. An SDK that is still uninitialized after init
                    // ends the login with FB_INIT_FAILED.
                    if (FB.IsInitialized)
                    {
                        if (!FB.IsLoggedIn)
                        {
                            _applyFBAuth();
                        }
                        else
                        {
                            _applyFBProfile();
                        }
                    }
                    else
                    {
                        Gaple.TFDebugLog.Error("FBInitfailed");
                        _loginComplete(Convert.ToInt32(LoginErrorCode.FB_INIT_FAILED));
                    }
                }
                catch (Exception e)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: _onFBInitComplete exception: " + e.Message);
                }
            }

            private void _applyFBAuth()
            {
                // These are the read permissions requested. The Graph query in _applyFBProfile
                // then asks for id, name, gender and email.
                List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };
                FB.LogInWithReadPermissions(permissions, _onFBAuthComplete);
            }

            private void _onFBAuthComplete(IResult result)
            {
                // An earlier result, such as the timeout or the foreground cancel check, may
                // already have ended this attempt, in which case a late auth callback is ignored.
                if (loginModel.IsLoginRequestCompleted) return;

                // There are three outcomes. Success with an active session fetches the profile.
                // Any failure code is reported as it is, and logged unless it is a cancel. Success
                // without a session is reported as LOGIN_FB_FAIL.
                LoginErrorCode authCode = _parseFBAuthResult(result);
                if (authCode == LoginErrorCode.SUCCESS && FB.IsLoggedIn)
                {
                    _applyFBProfile();
                }
                else if (authCode != LoginErrorCode.SUCCESS)
                {
                    if (authCode != LoginErrorCode.LOGIN_FB_CANCEL)
                    {
                        Gaple.TFDebugLog.Error("FBLoginInvalid result:  " + FB.IsLoggedIn);
                    }
                    _loginComplete(Convert.ToInt32(authCode));
                }
                else
                {
                    Gaple.TFDebugLog.Error("FBLoginInvalid result:  " + FB.IsLoggedIn);
                    _loginComplete(Convert.ToInt32(LoginErrorCode.LOGIN_FB_FAIL));
                }
            }

            private LoginErrorCode _parseFBAuthResult(IResult result)
            {
                // A null result maps to LOGIN_INVALID_FB_LOGIN_RESULT before any field is read.
                if (result == null)
                {
                    Gaple.TFDebugLog.Error("_parseFBAuthResult : result null");
                    return LoginErrorCode.LOGIN_INVALID_FB_LOGIN_RESULT;
                }

                LoginErrorCode authCode = LoginErrorCode.SUCCESS;
                // The checks run in a fixed order: a non-empty Error wins over Cancelled, and
                // Cancelled wins over a non-empty RawResult. A result with none of these is
                // treated as GET_FB_AUTHORITY_TIME_OUT. For example, a result that has both Error
                // text and Cancelled set gives GET_FB_AUTHORITY_FAIL.
                if (!string.IsNullOrEmpty(result.Error))
                {
                    Gaple.TFDebugLog.Error("_parseFBAuthResult Error Response: " + result.Error);
                    authCode = LoginErrorCode.GET_FB_AUTHORITY_FAIL;
                }
                else if (result.Cancelled)
                {
                    authCode = LoginErrorCode.LOGIN_FB_CANCEL;
                }
                else if (!string.IsNullOrEmpty(result.RawResult))
                {
                    authCode = LoginErrorCode.SUCCESS;
                }
                else
                {
                    authCode = LoginErrorCode.GET_FB_AUTHORITY_TIME_OUT;
                }

                string stateStr = string.Format("State : IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);
                Gaple.TFDebugLog.Info(stateStr);
                return authCode;
            }

            public void _applyFBProfile()
            {
                // Stops the pending cancel check, then reopens the step. A foreground return while
                // the Graph request is in flight therefore arms a fresh 1.5 s check.
                _FBPreprocessingComplete();
                loginModel.IsFbPreLoginCompleted = false;
                // The fields requested here are the keys that _onGotFBProfile reads.
                FB.API("me?fields=id,name,gender,email", Facebook.Unity.HttpMethod.GET, _onGotFBProfile);
            }

            public void _onGotFBProfile(IGraphResult result)
            {
                // The profile callback closes the Facebook step first, even when the attempt has
                // already ended and the result is discarded.
                _FBPreprocessingComplete();
                if (loginModel.IsLoginRequestCompleted) return;

                // A missing result or a missing result dictionary ends the login with
                // GET_FB_USERINFO_FAIL.
                if (result == null || result.ResultDictionary == null)
                {
                    _loginComplete(Convert.ToInt32(LoginErrorCode.GET_FB_USERINFO_FAIL));
                    return;
                }

                UserLoginInfo loginInfo = loginModel.LastUserLoginInfo;
                try
                {
                    IDictionary<string, object> profile = result.ResultDictionary;
                    string key = "gender";
                    // Keys absent from the profile leave the matching field as it was. Gender is
                    // compared case-sensitively: only the exact string female gives Female, and
                    // any other present value gives Male.
                    if (profile.ContainsKey(key))
                    {
                        string gender = profile[key].ToString();
                        if (string.Equals("female", gender))
                        {
                            loginInfo.Sex = UserSex.Female;
                        }
                        else
                        {
                            loginInfo.Sex = UserSex.Male;
                        }
                    }

                    key = "id";
                    if (profile.ContainsKey(key))
                    {
                        loginInfo.AccountId = profile[key].ToString();
                    }

                    key = "name";
                    if (profile.ContainsKey(key))
                    {
                        loginInfo.Name = profile[key].ToString();
                    }

                    key = "email";
                    if (profile.ContainsKey(key))
                    {
                        loginInfo.Email = profile[key].ToString();
                    }

                    // The picture URL is built from the Graph base, the account id and a 150x150
                    // picture path. If the profile had no id, the account id already held in the
                    // login info is used.
                    string urlHead = "https://graph.facebook.com/";
                    string urlTail = "/picture?height=150&width=150";
                    loginInfo.ImageUrl = StringBuilderHelper.GetPathString(new string[] { urlHead, loginInfo.AccountId, urlTail });
                }
                catch (Exception e)
                {
                    Gaple.TFDebugLog.Exception(e);
                    _loginComplete(Convert.ToInt32(LoginErrorCode.DECODE_FB_INFO_FAIL));
                    return;
                }

                // The user base info is read, changed and written back, so that _userLogin sees
                // USER_TYPE_FACEBOOK and sends the Facebook request.
                UserBaseInfo tInfo = GlobalUserBaseInfo.GetInstance().GetUserInfo();
                tInfo.userAccount = loginInfo.AccountId;
                tInfo.userType = UserAccountType.USER_TYPE_FACEBOOK;
                GlobalUserBaseInfo.GetInstance().SetUserInfo(tInfo);

                _userLogin();
            }

            public void _applyFBFriendsInGame()
            {
                // Runs only with an active Facebook session. The raw response text of the friends
                // query is handed to _onGotFBFriendsInGame.
                if (!FB.IsLoggedIn) return;

                FB.API("me/friends?fields=id,name,picture,gender", Facebook.Unity.HttpMethod.GET, (IGraphResult result) =>
                {
                    _onGotFBFriendsInGame(result.RawResult);
                });
            }

            public void _onGotFBFriendsInGame(string RawResult)
            {
            }
            #endregion

            #region Apply Login

            private void _resetLoginState()
            {
                // Called at the start of every attempt, including the retries from
                // _tryChangeDomain and _onDnsDisasterRecoveryResponse. Clearing
                // IsLoginRequestCompleted reopens _loginComplete, and clearing the two received
                // flags makes _checkGameDataRcved wait for fresh config and award results.
                _FBPreprocessingComplete();
                loginModel.IsLoginRequestCompleted = false;
                loginModel.IsNewVersionTips = false;
                loginModel.IsGameCfgRcved = false;
                loginModel.IsAwardInfoRcved = false;
            }

            private void _onApplyLogin(IEvent evt) 
            {
                _resetLoginState();


                // With no network reachability, the attempt ends at once with
                // LOGIN_NETWORK_DISCONNECT_FAILED, before any timer or loading indicator starts.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    _loginComplete(System.Convert.ToInt32(LoginErrorCode.LOGIN_NETWORK_DISCONNECT_FAILED));
                    return;
                }

                ObdaVel.UI.LoadingHelper.Instance.HideLoading();
                // The indicator's last argument is twice LOGIN_TRY_TIMEOUT_SECONDES, the value the
                // login timer uses.
                ObdaVel.UI.LoadingHelper.Instance.ShowBottomLoading(true, null, null, LoginModel.LOGIN_TRY_TIMEOUT_SECONDES * 2);

                // Stopping before starting means each apply begins a fresh countdown under the
                // same key.
                _stopLoginTimer();
                _startLoginTimer();

                // evt.data must hold a UserAccountType, and the cast throws for any other type.
                // The type is stored on the user base info before branching, and _userLogin later
                // reads it from there.
                UserAccountType nLoginType = (UserAccountType)evt.data;
                UserBaseInfo tInfo = GlobalUserBaseInfo.GetInstance().GetUserInfo();
                tInfo.userType = nLoginType;
                GlobalUserBaseInfo.GetInstance().SetUserInfo(tInfo);
                
                #region handle apply login by different login type

                //本地方式登录
                if (nLoginType == UserAccountType.USER_TYPE_VISITOR)
                {
                    //设置唯一ID
                    UserBaseInfo tVisitorInfo = GlobalUserBaseInfo.GetInstance().GetUserInfo();
                    // A visitor login uses the device unique id as the account and goes straight
                    // to the server request. Types other than visitor and Facebook start nothing
                    // here, which leaves the timer to end the attempt with
                    // LOGIN_TIME_OUT_ERRORCODE.
                    tVisitorInfo.userAccount = DeviceInfo.DeviceUniqueID;
                    GlobalUserBaseInfo.GetInstance().SetUserInfo(tVisitorInfo);

                    _userLogin();
                }
                else if (nLoginType == UserAccountType.USER_TYPE_FACEBOOK)
                {
                    //Facebook方式登录
                    
                    _startFBLogin();
                }
                #endregion
            }

            private void _userLogin()
            {
                // _userLogin resets the state itself because it is also entered from the domain
                // retry and from the backup-domain response. In those cases _loginComplete has
                // already set IsLoginRequestCompleted.
                _resetLoginState();
                
                //根据类型申请账户,添加监听回复登录
                ObdaVel.UI.LoadingHelper.Instance.HideLoading();
                ObdaVel.UI.LoadingHelper.Instance.ShowBottomLoading(true, null, null, LoginModel.LOGIN_TRY_TIMEOUT_SECONDES * 2);

                _stopLoginTimer();
                // The timer restarts for each server request, so each domain retry gets a full
                // LOGIN_TRY_TIMEOUT_SECONDES.
                _startLoginTimer();

                // The response listener is added for each request. It is removed by
                // _onLoginResponse on its first call, or by _updateListeners(false) when the
                // attempt ends.
                service.dispatcher.AddListener(LoginServiceEvent.EVENT_USER_LOGIN_RESPONSE, _onLoginResponse);

                // The branch follows the type stored on the user base info. Facebook sends the
                // stored Facebook login info, and every other type sends the visitor request.
                UserAccountType nLoginType = GlobalUserBaseInfo.GetInstance().GetUserInfo().userType;
                if (nLoginType == UserAccountType.USER_TYPE_FACEBOOK)
                {
                    service.RequestFBLogin(this.loginModel.LastUserLoginInfo);
                }
                else
                {
                    service.RequestVistorLogin();
                }
            }

            /// <summary>
            /// 自动进行登录
            /// </summary>
            private void _tryAutoLogin()
            {
                // Auto login runs only until the first login has succeeded. _loginSucceed sets
                // IsFirstLoginFinished, so later bundle loads do not start another login.
                if (GlobalUpdateInfo.Instance.IsFirstLoginFinished)
                {
                    return;
                }

                // The saved type decides the path. Invalid shows the login button and needs a
                // manual login. Visitor hides the button and dispatches CMD_USER_LOGIN, which
                // reaches _onApplyLogin through the listener Init added. Facebook hides the button
                // and logs in from saved data. Any other value does nothing.
                UserAccountType loginType = AutoLoginCommit.GetInstance().GetAutoLoginType();
                switch (loginType)
                {

                    case UserAccountType.USER_TYPE_INVALID:
                        {
                            loginModel.IsNeedAutoLogin = false;
                            dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, true);
                            break;
                        }
                    case UserAccountType.USER_TYPE_VISITOR:
                        {
                            loginModel.IsNeedAutoLogin = true;
                            dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, false);
                            dispatcher.Dispatch(GameCMD.CMD_USER_LOGIN, loginType);
                            break;
                        }
                    case UserAccountType.USER_TYPE_FACEBOOK:
                        {
                            loginModel.IsNeedAutoLogin = true;
                            dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, false);
                            _autoFaceBookLogin();
                            break;
                        }
                    default:
                        break;
                }
            }

            private void _autoFaceBookLogin()
            {
                try
                {
                    // FB.Init is started without a callback and the flow does not wait for it: the
                    // auto path sends the saved Facebook data to the server without asking the SDK
                    // for auth or a profile.
                    if (!FB.IsInitialized)
                    {
                        FB.Init();
                    }
                }
                catch (Exception e)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: FB init exception: " + e.Message);
                }

                // The saved Facebook data fills LastUserLoginInfo, whose AccountId becomes the
                // user account for the request.
                AutoLoginCommit.GetInstance().GetFaceBookData(loginModel.LastUserLoginInfo);
                UserBaseInfo tInfo = GlobalUserBaseInfo.GetInstance().GetUserInfo();
                tInfo.userType = UserAccountType.USER_TYPE_FACEBOOK;
                tInfo.userAccount = loginModel.LastUserLoginInfo.AccountId;
                GlobalUserBaseInfo.GetInstance().SetUserInfo(tInfo);

                // Unlike _onApplyLogin, this path skips the network reachability check. _userLogin
                // still starts the login timer and the loading indicator.
                _userLogin();
            }

            private void _onLoginResponse(IEvent evt)
            {
                // The listener is removed on its first call, so one request yields one handled
                // response.
                service.dispatcher.RemoveListener(LoginServiceEvent.EVENT_USER_LOGIN_RESPONSE, _onLoginResponse);
                //如果已经保存登录结果，则直接返回。
                if (this.loginModel.IsLoginRequestCompleted) return;

                // A payload that is not HttpResponseData becomes null, and _parseLoginInfo reports
                // it as LOGIN_INVALID_RESPONSE_ERRORCODE.
                HttpResponseData tResponse = evt.data as HttpResponseData;
                int nHttpErrCode = _parseLoginInfo(tResponse);
                // A result of 0 means the login body was accepted and the user-info coroutine has
                // started. Success now waits for that coroutine's
                // EVENT_USER_BASEINFO_PARSE_COMPLETE on the local dispatcher. For a valid user
                // object, the coroutine's 0.15 s wait places its dispatch after this listener is
                // added.
                if (0 == nHttpErrCode)
                {
                    localDispatcher.AddListener(LoginEvent.EVENT_USER_BASEINFO_PARSE_COMPLETE, _onParseBaseInfoComplete);
                }
                else
                {
                    _loginComplete(nHttpErrCode);
                }
            }

            private void _onParseBaseInfoComplete(IEvent evt)
            {
                // One-shot: the listener removes itself before reading the code.
                localDispatcher.RemoveListener(LoginEvent.EVENT_USER_BASEINFO_PARSE_COMPLETE, _onParseBaseInfoComplete);

                // evt.data carries the int code from _parseBaseInfoComplete, where 0 means the
                // user info was stored.
                int nRetCode = (int)evt.data;
                if (nRetCode == 0)
                {
                    //请求DC登录
                    dispatcher.Dispatch(MainEvent.CMD_DCENTER_TOKEN_LOGIN);

                    // These dispatches go out before the config and award requests. Their
                    // listeners therefore act on the logged-in user even if the attempt later
                    // fails.
                    dispatcher.Dispatch(LoginEvent.EVENT_USER_BASE_LOGIN_SUCCESS);

                    //登录成功：更新Bugly统计上传的uid
                    dispatcher.Dispatch(MainEvent.EVENT_UPDATE_BUGLY_CFG, GlobalUserBaseInfo.GetInstance().GetUserInfo().userID);

                    // Three requests start together. The switch response only sets feature flags.
                    // Success waits for both the game config parse and the award info, and
                    // whichever arrives last calls _loginComplete through _checkGameDataRcved.
                    service.dispatcher.AddListener(LoginServiceEvent.EVENT_GAME_SWITCH_RESPONSE, _onGameSwitchResponse);
                    service.RequestGameSwitch();

                    service.dispatcher.AddListener(LoginServiceEvent.EVENT_GAME_CFG_RESPONSE, _onGameCfgResponse);
                    service.RequestGameCfg();

                    service.dispatcher.AddListener(LoginServiceEvent.EVENT_GAME_LOGINAWARD_RESPONSE, _onLoginAwardResponse);
                    service.RequestLoginAwardInfo();
                }
                else
                {
                    _loginComplete(nRetCode);
                }
            }

            private void _onGameCfgResponse(IEvent evt)
            {
                // One-shot, like _onLoginResponse. Responses that arrive after the attempt has
                // ended are dropped.
                service.dispatcher.RemoveListener(LoginServiceEvent.EVENT_GAME_CFG_RESPONSE, _onGameCfgResponse);
                //如果已经保存登录结果，则直接返回。
                if (this.loginModel.IsLoginRequestCompleted) return;

                HttpResponseData tResponse = evt.data as HttpResponseData;
                int nHttpErrCode = _parseGameCfg(tResponse);
                // A result of 0 means the synchronous config fields were stored and
                // _parseCfgProcess has started. The room and host parse reports later through
                // EVENT_GAME_CFG_PARSE_COMPLETE.
                if (0 == nHttpErrCode)
                {
                    //启动异步解析
                    localDispatcher.AddListener(LoginEvent.EVENT_GAME_CFG_PARSE_COMPLETE, _onParseGameCfgComplete);
                }
                else
                {
                    _loginComplete(nHttpErrCode);
                }
            }

            private void _onParseGameCfgComplete(IEvent evt)
            {
                localDispatcher.RemoveListener(LoginEvent.EVENT_GAME_CFG_PARSE_COMPLETE, _onParseGameCfgComplete);

                int nRetCode = (int)evt.data;
                if (nRetCode == 0)
                {
                    // The DCenter session is requested only now, once dcenterhost has been stored;
                    // after that the config half of the success gate is marked.
                    _applyLoginDc();

                    loginModel.IsGameCfgRcved = true;
                    _checkGameDataRcved();
                }
                else
                {
                    _loginComplete(nRetCode);
                }
            }

            private void _onLoginAwardResponse(IEvent evt)
            {
                service.dispatcher.RemoveListener(LoginServiceEvent.EVENT_GAME_LOGINAWARD_RESPONSE, _onLoginAwardResponse);
                //如果已经保存登录结果，则直接返回。
                if (this.loginModel.IsLoginRequestCompleted) return;

                HttpResponseData tResponse = evt.data as HttpResponseData;
                int nHttpErrCode = _parseInitAwardInfo(tResponse);
                if (0 == nHttpErrCode)
                {
                    // No coroutine is involved for awards, so the award half of the gate is final
                    // when this handler returns.
                    loginModel.IsAwardInfoRcved = true;
                    _checkGameDataRcved();
                }
                else
                {
                    _loginComplete(nHttpErrCode);
                }
            }

            void _checkGameDataRcved()
            {
                // Success needs both flags. Example: the award arrives first and sets
                // IsAwardInfoRcved, the check finds IsGameCfgRcved false and waits. When the
                // config parse later finishes, the second check passes and reports SUCCESS once.
                if (loginModel.IsAwardInfoRcved && loginModel.IsGameCfgRcved)
                {
                    _loginComplete((int)LoginErrorCode.SUCCESS);
                }
            }

            private void _onGameSwitchResponse(IEvent payload)
            {
                // One-shot. The parse result does not take part in the success gate, so a failed
                // switch request never fails the login.
                service.dispatcher.RemoveListener(LoginServiceEvent.EVENT_GAME_SWITCH_RESPONSE, _onGameSwitchResponse);
                HttpResponseData tResponse = payload.data as HttpResponseData;
                int nHttpErrCode = _parseGameSwitch(tResponse);
            }
            #endregion Request Login

            #region parse response

            private IEnumerator _parseUserInfo(JsonData userData)
            {
                // Only a JSON object is parsed. Null or any other JSON kind reports
                // LOGIN_INVALID_RESPONSE_ERRORCODE.
                if (userData != null && userData.IsObject)
                {
                    JsonData userObj = userData;
                    UserBaseInfo userInfo = new UserBaseInfo();
                    // Decoding is split in two with a 0.15 s wait in between, so the second part
                    // and the completion dispatch run on a later frame than the login response.
                    bool ret = userInfo.DecodePart1(userObj);
                    yield return Yielders.GetWaitForSeconds(0.15f);
                    ret = userInfo.DecodePart2(userObj);
                    // A new UserBaseInfo is stored in place of the current one. Any field the two
                    // decode parts do not set keeps the new object's default.
                    GlobalUserBaseInfo.GetInstance().SetUserInfo(userInfo);

                    // The remaining fields default when missing: online_status 0, game_host empty,
                    // playing_room_id 0 and small_blind 0. online_status later decides between the
                    // last room and the lobby in _loginGoToGameScene.
                    loginModel.LastOnlineState = (UserActivityStatus)JsonHelper.GetIntFromObj(userObj, "online_status", 0);

                    string gameHost = JsonHelper.GetStringFromObj(userObj, "game_host", string.Empty);
                    GlobalUserBaseInfo.GetInstance().SetLastGameHost(gameHost);

                    int roomId = JsonHelper.GetIntFromObj(userObj, "playing_room_id", 0);
                    GlobalUserBaseInfo.GetInstance().SetLastTableId(roomId);

                    ulong blind = JsonHelper.GetUint64FromObj(userObj, "small_blind", 0ul);
                    GlobalUserBaseInfo.GetInstance().SetLastTableBlind(blind);

                    _parseBaseInfoComplete(0);
                }
                else
                {
                    _parseBaseInfoComplete(Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE));
                }
            }

            private void _parseBaseInfoComplete(int code)
            {
                // Sent on the local dispatcher, where _onParseBaseInfoComplete listens after a
                // good login response.
                localDispatcher.Dispatch(LoginEvent.EVENT_USER_BASEINFO_PARSE_COMPLETE, code);
            }

            private int _parseLoginInfo(HttpResponseData responseData)
            {
                // Returns 0 for success or an error code. Non-zero codes go to _loginComplete and
                // from there to _tryChangeDomain.
                if (responseData == null)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: response null");
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }

                // Transport failures map in steps. FAILED with the body paramerror becomes
                // LOGIN_INVALID_PARAMETER_ERRORCODE, and any other FAILED becomes
                // LOGIN_SERVER_PROCESS_FAILED. Any other flag is returned as its own int, so
                // _tryChangeDomain can match network codes such as NETWORK_TIMEOUT.
                if (responseData.flag != HttpRespCode.SUCCESS)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: ret failed: " + responseData.flag);
                    if (responseData.flag == HttpRespCode.FAILED)
                    {
                        if (!string.IsNullOrEmpty(responseData.responseBody) && string.Equals(responseData.responseBody, "paramerror"))
                        {
                            return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_PARAMETER_ERRORCODE);
                        }
                        return Convert.ToInt32(LoginErrorCode.LOGIN_SERVER_PROCESS_FAILED);
                    }
                    return (int)responseData.flag;
                }

                JsonData loginData = JsonMapper.ToObject(responseData.responseBody);
                if (loginData == null)
                {
                    Gaple.TFDebugLog.Error("login: parse json string failed");
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }

                // The msg text is stored even on success. A non-zero code ends the attempt with
                // LOGIN_SERVER_MAINTAIN_ERRORCODE, while ForbiddenCode keeps the raw value.
                string key = "msg";
                string message = JsonHelper.GetStringFromObj(loginData, key, string.Empty);
                loginModel.ForbiddenLoginMessage = message;

                key = "code";
                int forbiddenCode = JsonHelper.GetIntFromObj(loginData, key, 0);
                loginModel.ForbiddenCode = (LoginForbiddenCode)forbiddenCode;
                if (forbiddenCode != 0)
                {
                    return Convert.ToInt32(LoginErrorCode.LOGIN_SERVER_MAINTAIN_ERRORCODE);
                }

                // The update flag is cleared before the optional version object is read, so a body
                // without version never shows the update window. When version is present, the
                // result of Decode sets the flag that _loginComplete checks on success.
                loginModel.IsNewVersionTips = false;
                key = "version";
                JsonData versionData = JsonHelper.GetJsonObjectFromObj(loginData, key, null);
                if (versionData != null)
                {
                    UpdateVersionInfo versionInfo = new UpdateVersionInfo();
                    loginModel.IsNewVersionTips = versionInfo.Decode(versionData);
                    versionInfo.updateType = UpdateType.ApkType;
                    GlobalUpdateInfo.Instance.SetUpdateUserInfo(versionInfo);
                }

                key = "baseInfo";
                JsonData baseInfoData = JsonHelper.GetJsonObjectFromObj(loginData, key, null);
                if (null != objScript)
                {
                    // This method returns before the user info is parsed. The coroutine reports
                    // later through _parseBaseInfoComplete.
                    objScript.StartCoroutine(_parseUserInfo(baseInfoData));
                }

                // The token is stored and marked received even when the key is missing and the
                // value is empty.
                key = "gg_token";
                string token = JsonHelper.GetStringFromObj(loginData, key, string.Empty);
                GlobalUserBaseInfo.GetInstance().SetGGToken(token);
                GlobalUserBaseInfo.GetInstance().SetTokenRecved(true);

                return 0;
            }

            private void _parseGameCfgComplete(int code)
            {
                localDispatcher.Dispatch(LoginEvent.EVENT_GAME_CFG_PARSE_COMPLETE, code);
            }

            private IEnumerator _parseCfgProcess(JsonData infoJD)
            {
                // retCode stays 0 until a required part fails, and each later store checks it.
                // After the first failure no further room data is stored, although recover_host is
                // still read.
                int retCode = 0;

                string hostKey = "dcenterhost";
                string dcHost = JsonHelper.GetStringFromObj(infoJD, hostKey, string.Empty);
                if (string.IsNullOrEmpty(dcHost))
                {
                    Gaple.TFDebugLog.Error("game-cfg: parse host ip failed");
                    retCode = Convert.ToInt32(LoginErrorCode.LOGIN_INIT_GAME_CFG_ERRORCODE);
                }

                if (retCode == 0)
                {
                    GlobalUserBaseInfo.GetInstance().SetDcHost(dcHost);
                }

                string key = "roomlimit";
                List<JsonData> roomList = JsonHelper.GetListFromObj(infoJD, key, null);
                // A missing or empty roomlimit list fails the config with
                // LOGIN_INIT_GAME_CFG_ERRORCODE.
                if (roomList == null || roomList.Count <= 0)
                {
                    Gaple.TFDebugLog.Error("game-cfg: parse roomlist failed");
                    retCode = Convert.ToInt32(LoginErrorCode.LOGIN_INIT_GAME_CFG_ERRORCODE);
                }

                if (retCode == 0)
                {
                    Dictionary<ulong, RoomCfgData> roomCfgInfo = new Dictionary<ulong, RoomCfgData>();
                    //分帧解析房间配置
                    int interval = (roomList.Count + 3) / 4;
                    // Room rows are decoded in up to five passes with a 0.15 s wait before each
                    // pass. Each pass takes interval rows, where interval is the row count divided
                    // by 4, rounded up. Example: 10 rows give interval (10+3)/4 = 3, so the passes
                    // decode 3, 3, 3, 1 and 0 rows. Four passes always cover every row, but all
                    // five waits still run, so this step takes at least 0.75 s.
                    int index = 0;
                    for (int loop = 0; loop < 5; loop++)
                    {
                        yield return Yielders.GetWaitForSeconds(0.15f);
                        for (int i = 0; i < interval && index < roomList.Count; i++)
                        {
                            JsonData roomData = roomList[index];
                            RoomCfgData roomCfg = new RoomCfgData();
                            // Rows that fail to decode are skipped. Two rows with the same Blind
                            // make Dictionary.Add throw, which ends the coroutine before the
                            // completion event and leaves the login timer to end the attempt.
                            if (roomCfg.Decode(roomData))
                            {
                                roomCfgInfo.Add(roomCfg.Blind, roomCfg);
                            }
                            index++;
                        }
                    }
                    // The room table is handed over only after all passes have finished.
                    GameCfgMgr.GetInstance().SetRoomCfgInfo(roomCfgInfo);
                }

                key = "room_title";
                List<JsonData> rmTitles = JsonHelper.GetListFromObj(infoJD, key, null);
                if (rmTitles == null || rmTitles.Count <= 0)
                {
                    Gaple.TFDebugLog.Error("game-cfg: parse room Titles failed");
                    retCode = Convert.ToInt32(LoginErrorCode.LOGIN_INIT_GAME_CFG_ERRORCODE);
                }

                if (retCode == 0)
                {
                    Dictionary<RoomLevel, string> levelTitles = new Dictionary<RoomLevel, string>();
                    // Titles map by position: entry 0 becomes RoomLevel 1, entry 1 becomes
                    // RoomLevel 2, and so on. Empty titles are skipped without shifting the later
                    // levels. The explicit string cast expects each entry to be a JSON string.
                    for (int count = rmTitles.Count, i = 0; i < count; i++)
                    {
                        string title = (string)rmTitles[i];
                        if (!string.IsNullOrEmpty(title))
                        {
                            levelTitles.Add((RoomLevel)(i + 1), title);
                        }
                    }
                    GameCfgMgr.GetInstance().SetRoomLevelTitle(levelTitles);
                }

                key = "recover_host";
                // recover_host defaults to 0 and is read by _domainBackupProcess after a
                // successful login.
                int recoverHostCode = JsonHelper.GetIntFromObj(infoJD, key, 0);
                GlobalUserBaseInfo.GetInstance().SetRecoverHostCode(recoverHostCode);

                // A final short wait, then the code, 0 or LOGIN_INIT_GAME_CFG_ERRORCODE, is
                // dispatched to _onParseGameCfgComplete.
                yield return Yielders.GetWaitForSeconds(0.05f);
                _parseGameCfgComplete(retCode);
            }

            private int _parseGameCfg(HttpResponseData responseData)
            {
                if (responseData == null)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: response null");
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }

                // The error mapping matches _parseLoginInfo: the paramerror body, any other
                // FAILED, or the raw flag.
                if (responseData.flag != HttpRespCode.SUCCESS)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: ret failed");
                    if (responseData.flag == HttpRespCode.FAILED)
                    {
                        if (!string.IsNullOrEmpty(responseData.responseBody) && string.Equals(responseData.responseBody, "paramerror"))
                        {
                            return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_PARAMETER_ERRORCODE);
                        }
                        return Convert.ToInt32(LoginErrorCode.LOGIN_SERVER_PROCESS_FAILED);
                    }
                    return (int)responseData.flag;
                }

                JsonData cfgData = JsonMapper.ToObject(responseData.responseBody);
                if (cfgData == null)
                {
                    Gaple.TFDebugLog.Error("game-cfg: parse json string failed");
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }

                // The coroutine starts before the remaining fields are read. Because it waits 0.15
                // s before its first pass, the fields below are always stored first.
                if (null != objScript)
                {
                    objScript.StartCoroutine(_parseCfgProcess(cfgData));
                }

                // Missing keys store defaults: the switch is off, the pay level is 0, and the URL
                // domains are empty.
                string key = "actreddot";
                int actRedDot = JsonHelper.GetIntFromObj(cfgData, key, 0);
                GameCfgMgr.GetInstance().SetActRedPointSwtich(actRedDot != 0);

                key = "openpay";
                int openPay = JsonHelper.GetIntFromObj(cfgData, key, 0);
                GameCfgMgr.GetInstance().SetPayLevelLimit(openPay);

                key = "GooglePayUrl";
                MainConfig.Instance.PhpGooglePayUrlDomain = JsonHelper.GetStringFromObj(cfgData, key, string.Empty);

                key = "LocalPayUrl";
                MainConfig.Instance.PhpLocalPayUrlDomain = JsonHelper.GetStringFromObj(cfgData, key, string.Empty);

                key = "ActivityUrl";
                MainConfig.Instance.PhpActivityUrlDomain = JsonHelper.GetStringFromObj(cfgData, key, string.Empty);

                return 0;
            }

            private int _parseGameSwitch(HttpResponseData responseData)
            {
                // Failures return -1 and set nothing, so none of the flags below are applied.
                if (responseData == null)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: response null");
                    return -1;
                }

                if (responseData.flag != HttpRespCode.SUCCESS)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: ret failed");
                    return -1;
                }

                JsonData switchData = JsonMapper.ToObject(responseData.responseBody);
                if (switchData == null)
                {
                    Gaple.TFDebugLog.Error("game-switch: parse json string failed");
                    return -1;
                }

                // actCenterRed, friendsRed and messageRed act only on exactly 1. feedbackRed acts
                // on any non-zero value and also stores that value as the feedback type.
                int switchValue = JsonHelper.GetIntFromObj(switchData, "actCenterRed", 0);
                if (switchValue == 1)
                {
                    RedPointHelper.Instance.AddRedPoint(DCenter.UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE);
                    ChestItemData.isActivityAwardReady = true;
                }

                switchValue = JsonHelper.GetIntFromObj(switchData, "friendsRed", 0);
                if (switchValue == 1)
                {
                    RedPointHelper.Instance.AddRedPoint(DCenter.UserCommonMsgNotifyType.USER_FRIEND_MESSAGE);
                }

                switchValue = JsonHelper.GetIntFromObj(switchData, "messageRed", 0);
                if (switchValue == 1)
                {
                    RedPointHelper.Instance.AddRedPoint(DCenter.UserCommonMsgNotifyType.USER_SYSTEM_MESSAGE);
                }

                switchValue = JsonHelper.GetIntFromObj(switchData, "feedbackRed", 0);
                if (switchValue != 0)
                {
                    RedPointHelper.Instance.AddRedPoint(DCenter.UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH);
                    m_model.SetFeedbackType((Feedback.FeedbackType)switchValue);
                }

                // The raw int, 0 when the key is missing, is cast straight to FirstPaySwitch.
                int firstRecharge = JsonHelper.GetIntFromObj(switchData, "firstRechargePackage", 0);
                FirstPaySwitch firstPaySwitch = (FirstPaySwitch)firstRecharge;
                m_firstPayModel.SetSwitchValue(firstPaySwitch);

                // The diamond switch must be exactly 1. Only then are the icon URL stored and the
                // main data requested.
                JsonData diamondData = JsonHelper.GetJsonObjectFromObj(switchData, "diamond", null);
                int diamondSwitch = JsonHelper.GetIntFromObj(diamondData, "switch", 0);
                bool hasDiamondWinner = 1 == diamondSwitch;
                m_diamondWinnerModel.HasDiamonWinner = hasDiamondWinner;
                if (hasDiamondWinner)
                {
                    string iconUrl = JsonHelper.GetStringFromObj(diamondData, "icon", string.Empty);
                    m_diamondWinnerModel.SetDiamondIconUrl(iconUrl);
                    DiamondWinner.DiamondWinnerHttpService.Instance.RequestDiamondWinnerMainDatas(false);
                }

                // newGuide, activityOffline and RegPackInfo become booleans true on any non-zero
                // value. performanceStatistics starts reporting only on exactly 1.
                int newGuide = JsonHelper.GetIntFromObj(switchData, "newGuide", 0);
                mainModel.HasRummyGuidance = newGuide != 0;

                int activityOffline = JsonHelper.GetIntFromObj(switchData, "activityOffline", 0);
                GameCfgMgr.GetInstance().IsShowOfflineActivity = activityOffline != 0;

                int regPack = JsonHelper.GetIntFromObj(switchData, "RegPackInfo", 0);
                GameCfgMgr.GetInstance().IsRegistPacks = regPack != 0;

                int performance = JsonHelper.GetIntFromObj(switchData, "performanceStatistics", 0);
                if (performance == 1)
                {
                    PropertyInfoHttpService._instance.StartReport();
                }

                return 0;
            }

            private int _parseInitAwardInfo(HttpResponseData responseData)
            {
                // Same null and flag handling as _parseLoginInfo, so a network-type flag here can
                // also lead to a domain retry.
                if (responseData == null)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: response null");
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }

                if (responseData.flag != HttpRespCode.SUCCESS)
                {
                    Gaple.TFDebugLog.Error("[" + this.GetType() + "]: ret failed");
                    if (responseData.flag == HttpRespCode.FAILED)
                    {
                        if (!string.IsNullOrEmpty(responseData.responseBody) && string.Equals(responseData.responseBody, "paramerror"))
                        {
                            return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_PARAMETER_ERRORCODE);
                        }
                        return Convert.ToInt32(LoginErrorCode.LOGIN_SERVER_PROCESS_FAILED);
                    }
                    return (int)responseData.flag;
                }

                JsonData awardData = JsonMapper.ToObject(responseData.responseBody);
                if (awardData == null)
                {
                    Gaple.TFDebugLog.Error("init-award-info: parse json string failed");
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }

                // All three award parts under loginReward are required. They are decoded and added
                // in order, so if a later part is missing, the earlier parts are already in their
                // models when the error code returns.
                string key = "loginReward";
                JsonData rewardData = JsonHelper.GetJsonObjectFromObj(awardData, key, null);
                if (rewardData == null)
                {
                    Gaple.TFDebugLog.Error("init-award-info: parse json string failed, key: " + key);
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }

                key = "loginAwardInfo";
                JsonData loginAwardData = JsonHelper.GetJsonObjectFromObj(rewardData, key, null);
                if (loginAwardData == null)
                {
                    Gaple.TFDebugLog.Error("init-award-info: parse json string failed, key: " + key);
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }
                Gaple.Lobby.LoginAwardData loginAward = new Gaple.Lobby.LoginAwardData();
                loginAward.Decode(loginAwardData);
                m_loginAwardModel.AddLoginAwardData(loginAward);

                key = "signAwardInfo";
                JsonData signAwardData = JsonHelper.GetJsonObjectFromObj(rewardData, key, null);
                if (signAwardData == null)
                {
                    Gaple.TFDebugLog.Error("init-award-info: parse json string failed, key: " + key);
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }
                SignAwardInfo signAward = new SignAwardInfo();
                signAward.Decode(signAwardData);
                m_signAwardModel.AddSignAwardData(signAward);

                key = "registerAwardInfo";
                JsonData registAwardData = JsonHelper.GetJsonObjectFromObj(rewardData, key, null);
                if (registAwardData == null)
                {
                    Gaple.TFDebugLog.Error("init-award-info: parse json string failed, key: " + key);
                    return Convert.ToInt32(LoginErrorCode.LOGIN_INVALID_RESPONSE_ERRORCODE);
                }
                RegistAwardInfo registAward = new RegistAwardInfo();
                registAward.Decode(registAwardData);
                m_registAwardModel.AddRegistAwardInfo(registAward);

                return 0;
            }
            #endregion parse response

            private void _loginGoToGameScene()
            {
                // The scene change waits for lobby resources. When they are not loaded yet, this
                // returns, and the lobby listener from _loginSucceed calls it again later.
                if (!LoadResourceMgr.Instance.IsLobbyResLoaded) return;

                // A user who was playing or watching when the session ended goes back to the
                // table. Any other state goes to the lobby.
                if (loginModel.LastOnlineState == UserActivityStatus.UserPlaying ||
                    loginModel.LastOnlineState == UserActivityStatus.UserWatching)
                {
                    _goToLastRoom();
                }
                else
                {
                    _goToHall();
                }
            }

            private void _onLobbyResLoaded(IEvent evt)
            {
                // One-shot, so later resource loads do not trigger another scene change.
                dispatcher.RemoveListener(MainEvent.CMD_LOBBY_RES_ASYNC_LOAD_COMPLETE, _onLobbyResLoaded);
                _loginGoToGameScene();
            }

            private void _onCancelUpdateNewVersion(IEvent evt)
            {
                // Reached after the update window shown by _loginComplete is dismissed. Only then
                // does the successful login finish, with the loading indicator shown again.
                ObdaVel.UI.LoadingHelper.Instance.ShowBottomLoading(true, null, null, LoginModel.LOGIN_TRY_TIMEOUT_SECONDES * 2);
                _loginSucceed();
            }

            #region  Hostup Process
            private void _domainBackupProcess()
            {
                /// 登录成功后，如果容灾响应的code为成功，把Host保存成当前host。
                /// 如果本地缓存的容灾开关==1，重置Host为默认顺序的第一个Host(不必保存到本地缓存)
                if (diasterRecoveryModel.ResponseCode == LoginDnsDomainResponseCode.SUCCESS)
                {
                    // ResponseCode is set back to NONE afterwards, which lets _tryChangeDomain ask
                    // the backup service again after a later exhausted pass.
                    MainConfig.Instance.ResetPhpDomainUrl();
                    MainConfig.Instance.SavePhpDomainUrl(MainConfig.Instance.CurrentDomain);
                }

                // 清空容灾获得域名标记
                this.diasterRecoveryModel.ResponseCode = LoginDnsDomainResponseCode.NONE;

                // recover_host comes from the game config and is stored by _parseCfgProcess. After
                // this the try counter is zeroed, so a later failure starts a fresh pass over the
                // domain list.
                int recoverHostCode = GlobalUserBaseInfo.GetInstance().GetRecoverHostCode();
                if (recoverHostCode == 1)
                {
                    ObdaVel.GameCfg.MainConfig.Instance.ResetPhpDomainUrl();
                }

                // 清空登录尝试域名次数
                loginModel.LoginHasTryTimes = 0;
            }
            #endregion Hostup Process

            private void _loginSucceed()
            {
                // DoClear runs before anything else and removes every listener, including
                // CMD_USER_LOGIN, so this instance handles no further login until Init runs again.
                // The lobby listener below is added after DoClear, because DoClear removes it.
                DoClear();

                //成功登录 消除登录界面
                dispatcher.Dispatch(LoginEvent.EVENT_LOGIN_SUCCESS);

                //登录成功的容灾处理
                _domainBackupProcess();

                // Stops _tryAutoLogin from starting another login on later bundle loads.
                GlobalUpdateInfo.Instance.IsFirstLoginFinished = true;

                //尝试进入游戏大厅
                if (!LoadResourceMgr.Instance.IsLobbyResLoaded)
                {
                    // While resources are still loading, the scene change waits for
                    // CMD_LOBBY_RES_ASYNC_LOAD_COMPLETE.
                    dispatcher.AddListener(MainEvent.CMD_LOBBY_RES_ASYNC_LOAD_COMPLETE, _onLobbyResLoaded);
                }
                else
                {
                    _loginGoToGameScene();
                }
            }

            private void _loginFailed(int errCode)
            {
                // The listed codes are logged as errors. Every code, listed or not, continues to
                // the domain check below.
                if (errCode == 12
                    || errCode == 13
                    || errCode == 14
                    || errCode == 21
                    || errCode == 22
                    || errCode == 101
                    || errCode == 103
                    || errCode == 104
                    || errCode == 105
                    || errCode == 106
                    || errCode == 107
                    || errCode == 108
                    || errCode == 16)
                {
                    Gaple.TFDebugLog.Error("Loginfailed. errCode: " + errCode.ToString());
                }

                // A result of 0 means a retry or a backup-domain request has started. In that case
                // the failure is not announced and the DCenter session stays open.
                int nHopErrCode = _tryChangeDomain(errCode);
                if (nHopErrCode == 0) return;
                

                ///登录失败，也需要关闭DC连接
                dispatcher.Dispatch(MainEvent.CMD_CLOSE_DCENTER_SESSION);

                // Listeners receive the original errCode, even when the domain check returned
                // LOGIN_DOMAIN_FAILED.
                dispatcher.Dispatch(LoginEvent.EVENT_LOGIN_FAILED, errCode);
            }
            #region login hostup process

            /// <summary>
            /// 处理检测域名的逻辑
            /// </summary>
            /// <param name="errCode">Error code.</param>
            private int _tryChangeDomain(int errCode)
            {
                // Only network-type failures move to another domain. Every other code comes back
                // unchanged and is reported as the failure.
                if (errCode != 11 &&
                    errCode != (int)LoginErrorCode.HTTP_REQUEST_ERR &&
                    errCode != (int)HttpRespCode.NULL_RESPONSE &&
                    errCode != (int)HttpRespCode.HTTP_STATUS_ERROR &&
                    errCode != (int)HttpRespCode.NULL_CONTENT_STRING &&
                    errCode != (int)HttpRespCode.NETWORK_TIMEOUT)
                {
                    return errCode;
                }

                // Each call advances one domain and counts it. If that lands on the last used
                // domain, it advances and counts once more, so the last used domain is skipped.
                MainConfig.Instance.TryNextDomain();
                loginModel.LoginHasTryTimes++;

                if (MainConfig.Instance.GetLastUsedPhpDomain().Equals(MainConfig.Instance.CurrentDomain))
                {
                    MainConfig.Instance.TryNextDomain();
                    loginModel.LoginHasTryTimes++;
                }

                ///尝试域名的次数大于总域名数量
                if (loginModel.LoginHasTryTimes > MainConfig.Instance.DnsDomainCount)
                {
                    //已经尝试过了容灾，则不需要再尝试
                    if (diasterRecoveryModel.ResponseCode == LoginDnsDomainResponseCode.NONE)
                    {
                        // When the list is spent and there is no backup response yet, a
                        // backup-domain request is sent and SUCCESS is returned; the answer
                        // arrives at _onDnsDisasterRecoveryResponse. Example with DnsDomainCount 3
                        // and no skips: counts 1, 2 and 3 retry, and the pass that reaches 4 asks
                        // the backup service.
                        dnsDomainService.RequestBackupDomainUrl();
                        return (int)LoginErrorCode.SUCCESS;
                    }
                    else
                    {
                        // A backup response already exists, so the counter and the domain are
                        // reset and the failure is final.
                        loginModel.LoginHasTryTimes = 0;
                        ObdaVel.GameCfg.MainConfig.Instance.ResetPhpDomainUrl();
                        return (int)LoginErrorCode.LOGIN_DOMAIN_FAILED;
                    }
                }

                
                // While the count is still within the list, the whole login request is retried on
                // the new domain.
                _userLogin();
                return (int)LoginErrorCode.SUCCESS;
            }

            private void _onDnsDisasterRecoveryResponse(IEvent evt)
            {
                // Reopens _loginComplete, which the failure that led here had closed.
                _resetLoginState();

                switch (diasterRecoveryModel.ResponseCode)
                {
                    case LoginDnsDomainResponseCode.FAIL:
                        // The failure is reported first, and then ResponseCode goes back to NONE
                        // so the next exhausted pass can ask the backup service again.
                        // LOGIN_DOMAIN_FAILED is not among the codes _tryChangeDomain matches, so
                        // it passes straight through.
                        _loginComplete((int)LoginErrorCode.LOGIN_DOMAIN_FAILED);
                        diasterRecoveryModel.ResponseCode = LoginDnsDomainResponseCode.NONE;
                        break;
                    case LoginDnsDomainResponseCode.SUCCESS:
                        // The backup host becomes the current domain and the login is retried.
                        // ResponseCode stays SUCCESS, so _domainBackupProcess saves that domain on
                        // success, and a later exhausted pass ends with LOGIN_DOMAIN_FAILED
                        // instead of asking again.
                        ObdaVel.GameCfg.MainConfig.Instance.SetCurrentDomain(diasterRecoveryModel.PhpHost);
                        _userLogin();
                        break;
                    default:
                        break;
                }
            }
            #endregion login hostup process
            #region Login Time out

            /// <summary>
            /// 登录超时处理
            /// </summary>
            private void _startLoginTimer()
            {
                // Registered under Login_Timeout_Timer with LOGIN_TRY_TIMEOUT_SECONDES. When it
                // fires, the attempt ends with LOGIN_TIME_OUT_ERRORCODE unless a result came
                // first.
                TimerManager.Instance.Register(Login_Timeout_Timer, 
                    1, LoginModel.LOGIN_TRY_TIMEOUT_SECONDES, null, _loginTimeoutCallback);
            }

            private void _stopLoginTimer()
            {
                TimerManager.Instance.UnRegister(Login_Timeout_Timer);
            }

            private void _loginTimeoutCallback()
            {
                // Goes through _loginComplete like any other result, so it is ignored if a result
                // has already ended the attempt.
                _loginComplete(Convert.ToInt32(LoginErrorCode.LOGIN_TIME_OUT_ERRORCODE));
            }
            #endregion

            private void _loginComplete(int errCode)
            {
                // First result wins. The timeout, the Facebook callbacks and several server
                // responses can all arrive, and only the first call gets past this guard until
                // _resetLoginState reopens it.
                if (this.loginModel.IsLoginRequestCompleted) return;           

                //记录登录所得的结果。后面会收到许多请求的回复，保留第一个结果即可
                loginModel.IsLoginRequestCompleted = true;
                // Clearing the gate flags and stopping the timer and the service listeners keeps
                // late responses from completing the attempt a second time.
                loginModel.IsGameCfgRcved = false;
                loginModel.IsAwardInfoRcved = false;

                _stopLoginTimer();
                _updateListeners(false);

                _FBPreprocessingComplete();

                if (errCode == (int)LoginErrorCode.SUCCESS)
                {
                    // On success with an update offered, the update window is shown and the login
                    // pauses. _onCancelUpdateNewVersion later finishes it through _loginSucceed.
                    if (loginModel.IsNewVersionTips)
                    {
                        UpdateVersionInfo tConfig = GlobalUpdateInfo.Instance.GetUpdateUserInfo();
                        GameObject uiNewVersionWnd = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Version_Update_Name,
                                                                                                    PrefabName.Setting_Center_Path,
                                                                                                    ResourceType.Dynamic, true);
                        VersionUpdateView updateView = uiNewVersionWnd.GetComponent<VersionUpdateView>();
                        if (null != updateView)
                        {
                            LoadingHelper.Instance.HideLoading();

                            updateView.SetCloseAnimationEnable(false);
                            updateView.ShowUpdateInfo(tConfig);
                        }
                    }
                    else
                    {
                        _loginSucceed();
                    }
                }
                else
                {
                    _loginFailed(errCode);
                }
            }
            #region Goto Game split by scene
            

            private void _goToLastRoom()
            {
                // Leaves only the login scene. If another scene is current, the request is logged
                // and ignored.
                if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOGIN)
                {
                    Gaple.TFDebugLog.Error("Login goto last Table Failed: already in Table or loading to Table. ");
                    return;
                }

                //检查登录返回的状态。如果有正在进行游戏，或围观桌子，则进入对应桌子
                int nTableId = GlobalUserBaseInfo.GetInstance().GetLastTableId();

                string sGameHost = GlobalUserBaseInfo.GetInstance().GetLastGameHost();

                // The enter-room state and the room type are set before the scene load starts.
                _gSceneStatus.SetRequestEnterRoomState(EnterTableState.SUCCESS);
                DCenter.DCenterModel.LastEnterMatchRoomType = DCenter.EnterRoomType.LoginGobackLastRoom;
                _loadToGaple();
            }

            private void _loadToLobby()
            {
                // Loaded additively with Login as strReplace. The load itself is handled by the
                // listener of MainEvent.LOAD_SCENE.
                LoadSceneParam tParam = new LoadSceneParam();
                tParam.strName = "Lobby";
                tParam.strReplace = "Login";
                tParam.loadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;
                dispatcher.Dispatch(MainEvent.LOAD_SCENE, tParam);
            }

            private void _loadToGaple()
            {
                // Same as _loadToLobby but for the Rummy scene, and used to go back to the last
                // table.
                LoadSceneParam tParam = new LoadSceneParam();
                tParam.strName = "Rummy";
                tParam.strReplace = "Login";
                tParam.loadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;
                dispatcher.Dispatch(MainEvent.LOAD_SCENE, tParam);
            }
            
            private void _goToHall()
            {
                // Same guard as _goToLastRoom: only a move away from the login scene is allowed.
                if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOGIN)
                {
                    Gaple.TFDebugLog.Error("Login goto Lobby Failed: already in Lobby or loading to Lobby. ");
                    return;
                }

                _loadToLobby();
            }


            #endregion goto game

            private void _updateListeners(bool value)
            {
                // Called in this class only with false, which detaches the two response handlers
                // that _userLogin and _onParseBaseInfoComplete attach.
                service.dispatcher.UpdateListener(value, LoginServiceEvent.EVENT_USER_LOGIN_RESPONSE, _onLoginResponse);
                service.dispatcher.UpdateListener(value, LoginServiceEvent.EVENT_GAME_CFG_RESPONSE, _onGameCfgResponse);
            }
        }
    }
}
