/*
 * Manages one shared loading prefab. Init loads it once the hot-update bundle has loaded, either
 * immediately or from the completion event. _InitLoading ensures the prefab has a CommonLoading,
 * hides it and dispatches it to be added to the game scene. Each Show method picks one
 * CommonLoading sub-object, positions it through _ResetLoadingPos, which also activates the root
 * and brings it to the front, then calls the matching CommonLoading show method. HideLoading hands
 * off to SetStop, and every show or hide call does nothing when m_Loading is null.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using ObdaVel.Main;

namespace ObdaVel.UI
{
    internal class LoadingHelper : ILoadingHelper
    {
        #region 暴露接口

        /// <summary>
        /// Single eagerly created instance returned by Instance; _InitLoading stores the prefab on
        /// it.
        /// </summary>
        private static readonly LoadingHelper _Instance = new LoadingHelper();
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        public GameObject m_Loading = null;

        public static LoadingHelper Instance
        {
            get
            {

                return _Instance;
            }
        }

        public void Init()
        {
            // Until the bundle flag is set, loading is deferred to the completion event.
            if (!mainModel.completeLoadBundleHotUpdate)
            {
                m_globalDispatcher.AddListener(MainEvent.EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE, _InitLoading);

            }
            else
            {
                _InitLoading();
            }
        }

        private void _InitLoading()
        {
            try
            {
                // Also runs as the event handler, and returns without loading if the model flag
                // still reads false at that point.
                if(!mainModel.completeLoadBundleHotUpdate)
                {
                    return;
                }
                // Destroying an earlier prefab keeps repeated initialisation from leaving
                // duplicates in the scene.
                if (null != Instance.m_Loading)
                {
                    GameObject.Destroy(Instance.m_Loading);
                }

                Instance.m_Loading = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Loading_Prefab_Name, PrefabName.Common, ResourceType.NotSure , true, null, false);
                if (Instance.m_Loading == null)
                {
                    Gaple.TFDebugLog.Error("LoadingHelper::_InitLoading is error, loading is null");
                    return;
                }

                // Every show method reads CommonLoading from the prefab and does nothing without
                // it.
                if (Instance.m_Loading.GetComponent<CommonLoading>() == null)
                {
                    //为了兼容战斗部分的Loading动画
                    Instance.m_Loading.AddComponent<CommonLoading>();
                }

                //Load后显示，然后再隐藏，这样就不用每次都要Load一次了。
                HideLoading();

                //为了让loading提示最前端显示
                m_globalDispatcher.Dispatch(MainEvent.CMD_ADD_TO_GAMESCENE, Instance.m_Loading);
            }
            catch(System.Exception ex)
            {
                // Errors are logged and swallowed, so m_Loading may remain null or only partly set
                // up.
                Gaple.TFDebugLog.Exception(ex);
            }
            
        }

        public bool IsLoading
        {
            get
            {
                // Reflects only the root object's own active flag, not which sub-loading is
                // visible.
                return (null != m_Loading && m_Loading.gameObject.activeSelf == true);
            }
        }



        /// <summary>
        /// Centred variant with "Loading" as the text.
        /// </summary>
        private void ShowSmallLoading(bool hasModel = true, GameObject container = null)
        {
            Vector2 position = new Vector2(0, 0);
            ShowSmallLoading(position, "Loading", hasModel, container);
        }

        /// <summary>
        /// Timeout is fixed at 15 seconds; delayShow is passed through to ShowPictureLoading.
        /// </summary>
        private void ShowSmallLoading(Vector2 position, string input = "", bool hasModel = true, GameObject container = null, float delayShow = 1f)
        {
            if (null == this.m_Loading)
            {
                Gaple.TFDebugLog.Error("LoadingHelper::ShowSmallLoading, loading is null");
                return;
            }

            CommonLoading curLoading = this.m_Loading.GetComponent<CommonLoading>();
            if (null != curLoading)
            {
                _ResetLoadingPos(curLoading.PictureLoading, position, container);
                curLoading.ShowPictureLoading(input, 15.0f, null, delayShow);
            }
        }


        /// <summary>
        /// Convenience overload with position (0, 0); outTime defaults to 15 seconds.
        /// </summary>
        public void ShowNormalLoading(string input = "", bool hasModel = true, GameObject container = null, TimeOutCallback timeoutCallback = null, float outTime = 15.0f)
        {
            Vector2 position = new Vector2(0, 0);
            ShowNormalLoading(position, outTime, input, hasModel, container, timeoutCallback);
        }

        public void ShowNormalLoading(Vector2 position, float outTime, string input = "", bool hasModel = true, GameObject container = null, TimeOutCallback timeoutCallback = null)
        {
            if (null == this.m_Loading)
            {
                Gaple.TFDebugLog.Error("LoadingHelper::ShowNormalLoading, loading is null");
                return;
            }

            CommonLoading curLoading = this.m_Loading.GetComponent<CommonLoading>();
            if (null != curLoading)
            {
                _ResetLoadingPos(curLoading.MidLoading, position, container);
                curLoading.ShowMidLoading(input, outTime, timeoutCallback);
            }
        }

        /// <summary>
        /// 用试玩时Loading的展示方式进行谷歌登录操作
        /// </summary>
        public void ShowNormalLoadingWithBg(string input = "", bool hasModel = true, GameObject container = null, TimeOutCallback timeoutCallback = null, float outTime = 15.0f)
        {
            Vector2 position = new Vector2(0, 0);
            ShowNormalLoadingWithBg(position, outTime, input, hasModel, container, timeoutCallback);
        }
        public void ShowNormalLoadingWithBg(Vector2 position, float outTime, string input = "", bool hasModel = true, GameObject container = null, TimeOutCallback timeoutCallback = null)
        {
            if (null == this.m_Loading)
            {
                Gaple.TFDebugLog.Error("LoadingHelper::ShowNormalLoading, loading is null");
                return;
            }

            CommonLoading curLoading = this.m_Loading.GetComponent<CommonLoading>();
            if (null != curLoading)
            {
                // Same flow as ShowNormalLoading, but it positions and shows the MidLoadingWithBg
                // sub-object.
                _ResetLoadingPos(curLoading.MidLoadingWithBg, position, container);
                curLoading.ShowMidLoadingWithBg(input, outTime, timeoutCallback);
            }
        }

        public void ShowBottomLoading(bool hasModel = true, GameObject container = null, TimeOutCallback timeoutCallback = null, float outTime = 15.0f)
        {
            Vector2 position = new Vector2(0, 0);
            // The text shown is always LoadingTestString.
            ShowBottomLoading(position, outTime, this.LoadingTestString, hasModel, container, timeoutCallback);
        }

        public void ShowBottomLoading(Vector2 position, float outTime, string input = "", bool hasModel = true, GameObject container = null, TimeOutCallback timeoutCallback = null)
        {
            if (null == this.m_Loading)
            {
                Gaple.TFDebugLog.Error("LoadingHelper::ShowBottomLoading, loading is null");
                return;
            }

            CommonLoading curLoading = this.m_Loading.GetComponent<CommonLoading>();
            if (null != curLoading)
            {
                _ResetLoadingPos(curLoading.BottomLoading, position, container);
                curLoading.ShowBottomLoading(input, outTime, timeoutCallback);
            }
        }

        /// <summary>
        /// Uses the same BottomLoading sub-object as ShowBottomLoading but calls the text variant
        /// on CommonLoading.
        /// </summary>
        public void ShowBottomLoadingWithText(Vector2 position, string input = "", bool hasModel = true, GameObject container = null, TimeOutCallback timeoutCallback = null, float outTime = 15.0f)
        {
            if (null == this.m_Loading)
            {
                Gaple.TFDebugLog.Error("LoadingHelper::ShowBottomLoading, loading is null");
                return;
            }

            CommonLoading curLoading = this.m_Loading.GetComponent<CommonLoading>();
            if (null != curLoading)
            {
                _ResetLoadingPos(curLoading.BottomLoading, position, container);
                curLoading.ShowBottomLoadingWithText(input, outTime, timeoutCallback);
            }
        }

        /// <summary>
        /// Without a container, position is used directly as a world position, so (0, 0) is the
        /// world origin. With one, it becomes the container's world position minus the given
        /// offset: container at (5, 3) and position (1, 0) give (4, 2).
        /// </summary>
        private void _ResetLoadingPos(GameObject curLoading, Vector2 position, GameObject container)
        {
            if (null == curLoading || null == this.m_Loading)
            {
                Gaple.TFDebugLog.Error("LoadingHelper::_ResetLoadingPos, loading is null");
                return;
            }

            if (null != container)
            {
                position = (Vector2)container.transform.position - position;
            }

            // Moving to last sibling makes the loading draw over its siblings in the same parent.
            this.m_Loading.SetActive(true);
            this.m_Loading.transform.SetAsLastSibling();
            curLoading.transform.position = position;
            // After the world position is set, local z, rotation and scale are reset so the
            // sub-object lies flat on its parent's plane at normal size.
            curLoading.transform.localPosition = new Vector3(curLoading.transform.localPosition.x, curLoading.transform.localPosition.y, 0);
            curLoading.transform.localEulerAngles = Vector3.zero;
            curLoading.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// With CommonLoading present, SetStop(bIsDelay) decides how it hides; otherwise the root
        /// is deactivated at once.
        /// </summary>
        public void HideLoading(bool bIsDelay = true)
        {
            if (null != this.m_Loading)
            {


                CommonLoading common = this.m_Loading.GetComponent<CommonLoading>();
                if (common != null)
                {
                    common.SetStop(bIsDelay);
                }
                else {
                    this.m_Loading.SetActive(false);
                }

            }
        }

        public enum CIRCLE_ALIGN
        {
            LEFT = 0,
            RIGHT,
            TOP,
            BOTTOM
        }

        public string LoadingTestString
        {
            get
            {
                return "Setiap hari bisa ambil hadiah login 6 kali ya.";
            }
        }


        #endregion
    }
}
