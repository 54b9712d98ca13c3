/*
 * Version update popup. ShowUpdateInfo fills the version, size and description text from an
 * UpdateVersionInfo. It wires the right button either to an in-app update that loads Login in
 * place of Lobby, or to the store page. ClosePanel reacts to the current scene: on Login it sends
 * the cancel-update command or shows the login button again. It then unloads the prefab, after the
 * close animation when that is enabled and present. ClosePanel reads the isMustUpdate value stored
 * by ShowUpdateInfo; before any call it is 0.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using DG.Tweening;
using ObdaVel.Public;
using ObdaVel.Main;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.UI;
using System;
using ObdaVel.Login;
using ObdaVel.GameCfg;
using ObdaVel;
using Gaple;

/**
 * 升级版本
 * Gaple
 * */
public class VersionUpdateView : EventView
{
    public Text textVersion;
    public Text textDescribe;
    public GameObject goLeftBtn;
    public GameObject goRightBtn;
    public GameObject goIcon;
    private int isMustUpdate;

    public Text textSize;
    
        [Inject]
        public IMainEnviromentModel mainEnviormentModel {get;set;}

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher {get;set;}

        [Inject]
        public ObdaVel.Public.ISceneStatus _gSceneStatus { get; set; }

        /// <summary>
        /// When false, ClosePanel hides and unloads the view at once without playing the close
        /// clip.
        /// </summary>
        private bool _closeAnimationEnable = true;

        public void SetCloseAnimationEnable( bool bEnable )
        {
            _closeAnimationEnable = bEnable;
        }

        public void ShowUpdateInfo(UpdateVersionInfo info)
        {
            // With an empty size, the size text is hidden and the icon moves to local y 15,
            // keeping its x.
            if(string.IsNullOrEmpty(info.VersionSize))
            {
                if(null != textSize)
                {
                    textSize.gameObject.SetActive(false);
                }

                if(null != goIcon)
                {
                    Vector2 vec = goIcon.transform.localPosition;
                    goIcon.transform.localPosition = new Vector2(vec.x,15);
                }
                
            }
            else
            {
                // Only the exact string "0M" hides the size. Any other value, such as "1.5M",
                // shows "Size:1.5M".
                if(info.VersionSize.Equals("0M")  && !string.IsNullOrEmpty(info.VersionSize))
                {
                    textSize.gameObject.SetActive(false);
                    
                }
                else
                {
                    textSize.gameObject.SetActive(true);
                    textSize.text = string.Format("Size:{0}",info.VersionSize);
                }
            }
            
            isMustUpdate = info.IsMustUpdate;
            textVersion.text = string.Format("Version:{0}", info.Version);
            textDescribe.text = string.Empty;
            // Each content line is followed by Environment.NewLine, so lines "a" and "b" give "a",
            // newline, "b", newline.
            foreach (string des in info.ContentList)
            {
                textDescribe.text = string.Format("{0}{1}{2}", textDescribe.text, des, System.Environment.NewLine) ;
            }
            if (info.updateType == UpdateType.ResourceType)
            {
                //强制显示下载更新
                mainEnviormentModel.bNativeResCheckSuc = false;
                // For resource updates, Lobby is recorded as the scene requesting the update
                // before the button is rewired to ClickUpdate.
                GlobalUpdateInfo.Instance.SetUpdateSceneName(UpdateSceneNames.Lobby);
                goRightBtn.transform.Find("Text_Highlight").GetComponent<Text>().text = "Update";
                // onClick is assigned, not added to, so each ShowUpdateInfo call replaces the
                // previous handler.
                ClickListenerEvent.Get(goRightBtn).onClick = this.ClickUpdate;
            }
            else
            {
                goRightBtn.transform.Find("Text_Highlight").GetComponent<Text>().text = "GooglePlay";
                ClickListenerEvent.Get(goRightBtn).onClick = this.ClickAPPStore;
            }
        }

        /**
         * 应用内更新
         * Gaple
         * */
        public void ClickUpdate(GameObject go)
		{
            // Acts only from the Lobby scene; anywhere else it logs and returns.
            if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
            {
                TFDebugLog.Error("LobbyGotoLogin Failed: already in Login or loading to Login. ");
                return;
            }

            LoadSceneParam param = new LoadSceneParam();
            param.strName = "Login";
            param.strReplace = "Lobby";
            // Login is loaded additively with strReplace "Lobby"; the LOAD_SCENE handler acts on
            // these values.
            param.loadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;
            g_dispatcher.Dispatch(MainEvent.LOAD_SCENE,param);
        }

        /**
         * 前往APPStore
         * Gaple
         * */
        public void ClickAPPStore(GameObject go)
        {
            GooglePlayHelper.GoToAppStoreMainPage();
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public void ClosePanel()
        {
            // On the Login scene, a bottom loading indicator is shown with twice
            // LoginModel.LOGIN_TRY_TIMEOUT_SECONDES as its timeout.
            if (_gSceneStatus.CurrentScene == SceneType.SCENE_LOGIN)
            {
                LoadingHelper.Instance.ShowBottomLoading(true, null, null, LoginModel.LOGIN_TRY_TIMEOUT_SECONDES*2);
            }

            switch(_gSceneStatus.CurrentScene)
            {
                case SceneType.SCENE_LOGIN:
                    // An isMustUpdate of 0 dispatches the cancel command. Any other value only
                    // makes the login button visible again.
                    if(isMustUpdate == 0 )
                    {
                        g_dispatcher.Dispatch(GameCMD.CMD_CANCEL_UPDATE_NEW_VERSION);
                    }
                    else
                    {
                        g_dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE,true);
                    }
                    
                break;
            }

            if (!_closeAnimationEnable)
            {
                gameObject.SetActive(false);
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
                return;
            }

            // Without an Animation component or the close clip, the prefab is unloaded
            // immediately.
            Animation aniView = this.GetComponent<Animation>();
            if (null == aniView)
            {
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
                return;
            }
            AnimationClip ac = aniView.GetClip("PopupWindow_Appear_Close");
            if(null == ac)
            {
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
                return ;
            }
            aniView.Play("PopupWindow_Appear_Close");
            //当前动画播完后执行
            Sequence seq = DOTween.Sequence();
            // DOTween waits the clip's length in seconds, then unloads the prefab; the clip itself
            // is played by the Animation component.
            seq.AppendInterval(aniView["PopupWindow_Appear_Close"].length).AppendCallback(() =>
            {
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
            });
        }
}
