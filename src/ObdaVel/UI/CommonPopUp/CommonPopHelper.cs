/*
 * PopParam carries a popup's text, title, button labels, button and close callbacks, and flags to
 * CommonPopView. CommonPopHelper is a single static instance that holds at most one loaded popup
 * prefab in obj. ShowCommonPopUp loads that prefab on first use and then reuses it, passing in the
 * new parameters. ClosePopUpPanel unloads it and clears the reference.
 */
using UnityEngine;

namespace ObdaVel.UI.CommonPopUp
{
	public class PopParam
	{
		public string content = string.Empty;
		public ClickListenerEvent.VoidDelegate leftDelegate;
		public ClickListenerEvent.VoidDelegate MiddleDelegate;
		public ClickListenerEvent.VoidDelegate RightDelegate;
		public ClickListenerEvent.VoidDelegate CloseDelegate;
		public string leftBtnText = string.Empty;
        public string MiddleBtnText = string.Empty;

        public string rightBtnText = string.Empty;
		public string title = "Tips";

		public bool bShowCloseBtn = true;
        public bool bEnableCloseUseEscape = true;
        public bool bCloseView;
        public bool selfBtnState;
	}

	public class CommonPopHelper
	{
        private static readonly CommonPopHelper _Instance = new CommonPopHelper();

		public static CommonPopHelper Instance { get { return _Instance; } }

        private GameObject obj;
		public CommonPopView ShowCommonPopUp(PopParam param)
		{
            CommonPopView comonPop = _loadCommonPopPrefab();
            if (null == comonPop)
            {
                return null;
            }

            comonPop.CommonPopUp(param);
            return comonPop;
		}
        /// <summary>
        /// The prefab is loaded once and kept in obj, so repeated calls refill the same popup
        /// instead of stacking new ones.
        /// </summary>
        private CommonPopView _loadCommonPopPrefab()
        {
            if (null == obj)
            {
                obj = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Common_PopUp_Name, PrefabName.Common, ResourceType.Dynamic, true, null, false);
            }
            return obj.GetComponent<CommonPopView>();
        }

        /// <summary>
        /// Clearing obj makes the next show load a fresh instance.
        /// </summary>
        public void ClosePopUpPanel()
        {
            if (null == obj)
            {
                return;
            }
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(obj);
            obj = null;
        }
	}
}
