/*
 * Signs a user out and returns the app to the login scene. Logout may end the Facebook session,
 * sends a logout request to the server without waiting for its answer, wipes the cached user data
 * and the injected store, activity, message, feedback, friend, popup and gift models through
 * DoClear, and then asks for the Login scene to be loaded. DoClear and GoBackToLoginScene are
 * public and can also be called on their own.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Payment;
using ObdaVel.Public;
using ObdaVel.Lobby;
using Facebook.Unity;

namespace ObdaVel.OnlineState
{
    public class LogoutHelper : ILogoutHelper{

        public LogoutHelper() {}
        
        [Inject(strange.extensions.context.api.ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher { get; set; }
        
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }


        	[Inject]
		public IPaymentModel m_storeModel {get; set;}

        [Inject]
        public IActivityCenterModel m_activityModel {get; set; }

        [Inject]
        public IMessageCenterModel m_msgModel {get; set; }

        [Inject]
        public IFeedbackCenterModel m_feedbackModel {get; set; }

        [Inject]
        public Obdavel.Lobby.IFriendMsgModel m_friendMsgModel{get;set;}

        [Inject]
        public ISceneStatus _gSceneStatus {get;set;}

        [Inject]
        public IHallPopViewMgr hallPopViewMgr{get;set;}

        [Inject]
        public IUserGiftsModel userGiftsModel{get;set;}
        
        [Inject]
        public IGiftStoreModel giftStoreModel {get;set;}



        public void Logout(SceneType currentScene, bool clearFB = true)
        {
            try
            {
                // Facebook is logged out only when clearFB is set, the stored account type is
                // Facebook and the SDK reports a live session; otherwise the SDK state is left as
                // it is.
                if (clearFB && 
                    GlobalUserBaseInfo.GetInstance().GetUserInfo().userType == ObdaVel.Public.UserAccountType.USER_TYPE_FACEBOOK 
                    && FB.IsLoggedIn)
                {
                    FB.LogOut();
                }
                // The request is fired before local data is cleared, and its response is ignored.
                Singleton<LogoutHttpRequest>.Instance.RequestLogout();

                DoClear();

                GoBackToLoginScene(currentScene);
                
                
            }
            catch (Exception e)
            {
                // An exception stops the remaining steps where it occurs and is only logged; for
                // example, a throw inside DoClear means no scene change is requested.
                TFDebugLog.Exception(e);
            }
        }

        public void DoClear()
        {
            m_globalDispatcher.Dispatch(ObdaVel.Main.MainEvent.CMD_CLOSE_DCENTER_SESSION);
            
            AutoLoginCommit.GetInstance().ClearUserData();
            GlobalUserBaseInfo.GetInstance().GetUserInfo().Clear();
            GlobalUserBaseInfo.GetInstance().ClearUserInfo();
            
            Singleton<RedPointHelper>.Instance.Clear();
            
            m_storeModel.ClearGoodsDatas();
            m_storeModel.ClearHistoryDatas();
            m_storeModel.ClearMerchantDatas();

            m_activityModel.Clear ();
            m_msgModel.Clear ();
            m_feedbackModel.Clear ();

            m_friendMsgModel.Clear();
            hallPopViewMgr.clear();
            giftStoreModel.Clear();

            userGiftsModel.Clear();
        }

        /// <summary>
        /// 退出到登录界面，大厅、房间内均调用此接口
        /// 当前界面 => Login
        /// </summary>
        /// <param name="scene">当前界面枚举</param>
        public void GoBackToLoginScene(SceneType scene)
        {
            // The scene being left is read from _gSceneStatus.CurrentScene; the scene argument
            // plays no part in the choice.
            SceneType current = _gSceneStatus.CurrentScene;
            string replaceName = GlobalSceneStatus.GetSceneName(current);
            if (current == SceneType.SCENE_LOBBY ||
                current == SceneType.SCENE_TABLE) 
            {
            // Login is loaded additively, with the current scene's name passed as strReplace to
            // the LOAD_SCENE handler.
            LoadSceneParam param = new LoadSceneParam();
            param.strName = "Login";
                param.strReplace = replaceName;
                param.loadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;
            m_globalDispatcher.Dispatch(MainEvent.LOAD_SCENE, param);

        }
            else
            {
                // Any other current scene, such as Login itself, only logs an error and dispatches
                // no load.
                TFDebugLog.Error(
                    TFDebugFilter.FILTER_LOBBY,
                    replaceName,
                    " logout to Login scene Failed: already in Login scene or loading to Login scene. ");
            }
        }
        
    }
}
