/*
 * Loads a loading-spinner prefab under a parent transform and drives its LoadingParams component
 * to show and hide it. The spinner is reused after the first successful load. HideDataLoading has
 * nothing to hide until ShowDataLoading has cached that component.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using Gaple;
using strange.extensions.mediation.impl;

namespace ObdaVel.UI
{
    public class UIBaseView : EventView
    {
        /// <summary>
        /// Spinner instance; while it is null, each show tries the load again.
        /// </summary>
        private GameObject goLoading;

        LoadingParams script;

        public virtual void ShowDataLoading(Transform tfParent = null, bool isShowMask = false)
        {
            // Errors are logged and not rethrown, so a failed spinner never breaks the calling
            // view.
            try
            {
				//1.动态加载菊花
                if (null == goLoading)
                {
                    // The parent only matters on the first successful load; later calls reuse the
                    // spinner wherever it was placed.
                    if (null == tfParent)
						tfParent = this.transform;
                    goLoading = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Picture_Loading_Name, PrefabName.Common, ResourceType.NotSure, true, tfParent);
                }

                if (null == goLoading)
                {
                    TFDebugLog.Error("UIBaseView,ShowDataLoading,loading is null!");
                    return;
                }
                // Cached so HideDataLoading can reach the spinner later.
                script = goLoading.GetComponent<LoadingParams>();
                // A prefab without LoadingParams stays in the scene but is never shown.
                if (null == script)
                    return;
                script.ShowLoading();

            }
            catch (System.Exception ex)
            {
                TFDebugLog.Error("ShowDataLoading error:" + ex.ToString());
            }
        }
        public virtual void HideDataLoading()
        {
            try
            {
                // Does nothing if the spinner was never shown.
                if (null != script)
                    script.HideLoading();
            }
            catch (System.Exception ex)
            {
                TFDebugLog.Error("ShowDataLoading error:" + ex.ToString());
            }

        }
    }
}
