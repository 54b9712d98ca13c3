/*
 * Shows the app-update prompt: the newest version and the update notes, with buttons to go to the
 * store, skip or cancel. Start fills the texts from the injected models and shows an "ignore this
 * version" checkbox only when nativeResCheckModel.ApkAccess is true. Skipping and cancelling both
 * unload the prefab and dispatch on the context dispatcher. With ApkAccess they move on to
 * resource comparison; otherwise they save update info and continue to login.
 */
using System.Text;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.Main.Download
{
    public class GoogleUpdateView : View
    {
        public Text TextVersion;
        public Text TextContext;
        public Button ButtonCheckBox;
        public Image ImageCheckBox;
        public Text TextCheckBox;
        public Button ButtonCancel;
        public Button ButtonNoUpdate;
        public Button ButtonGoToStore;

        /// <summary>
        /// Tracks the checkbox state; it starts false and only onClickCheckBox toggles it.
        /// </summary>
        private bool checkBoxState;

        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        [Inject]
        public INativeResCheckModel nativeResCheckModel { get; set; }

        [Inject]
        public IUpdateTipsModel updateTipsModel { get; set; }

        [Inject]
        public IServiceVersionModel versionModel { get; set; }


        void Start()
        {
            init();
        }

        private void init()
        {
            if (nativeResCheckModel.ApkAccess)
            {
                ButtonCheckBox.gameObject.SetActive(true);
                ImageCheckBox.gameObject.SetActive(false);
                TextCheckBox.gameObject.SetActive(true);

                checkBoxState = false;
            }
            else
            {
                ImageCheckBox.gameObject.SetActive(false);
                ButtonCheckBox.gameObject.SetActive(false);
                TextCheckBox.gameObject.SetActive(false);
            }

            TextVersion.text = versionModel.NewestVersion;

            StringBuilder contentBuild = new StringBuilder();
            for (int i = 0; i < updateTipsModel.TextContentList.Count; i++)
            {
                // Each note line gets a trailing newline, so the text also ends with one.
                contentBuild.AppendFormat("{0}\n", updateTipsModel.TextContentList[i]);
            }
            TextContext.text = contentBuild.ToString();
        }

        private void refreshView()
        {

        }

        /// <summary>
        /// Takes the same branches as onClickNoUpdate, and dispatches its events before the prefab
        /// is unloaded.
        /// </summary>
        public void onClickCancel()
        {
            if (nativeResCheckModel.ApkAccess)
            {
                g_dispatcher.Dispatch(DownloadEvent.EVENT_COMPARE_RESOURCE);
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
            }
            else
            {
                g_dispatcher.Dispatch(DownloadEvent.EVENT_SAVE_UPDATE_INFO, true);
                g_dispatcher.Dispatch(DownloadEvent.EVENT_DOWNLOAD_TO_LOGIN);
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
            }
        }

        public void onClickNoUpdate()
        {
            if (nativeResCheckModel.ApkAccess)
            {
                g_dispatcher.Dispatch(DownloadEvent.EVENT_COMPARE_RESOURCE);
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
            }
            else
            {
                g_dispatcher.Dispatch(DownloadEvent.EVENT_SAVE_UPDATE_INFO, true);
                g_dispatcher.Dispatch(DownloadEvent.EVENT_DOWNLOAD_TO_LOGIN);
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
            }
        }

        /// <summary>
        /// When checked, stores nativeResCheckModel.NewestVersion under IgnoreApkUpdate in
        /// PlayerPrefs; when unchecked, stores an empty string. The stored version comes from
        /// nativeResCheckModel, while the displayed version comes from versionModel.
        /// </summary>
        public void onClickCheckBox()
        {
            checkBoxState = !checkBoxState;
            ImageCheckBox.gameObject.SetActive(checkBoxState);
            if (checkBoxState)
            {
                PlayerPrefs.SetString("IgnoreApkUpdate", nativeResCheckModel.NewestVersion);
            }
            else
            {
                PlayerPrefs.SetString("IgnoreApkUpdate", string.Empty);
            }
        }

        /// <summary>
        /// Only opens the store page; the prompt stays loaded.
        /// </summary>
        public void onClickGoToStore()
        {
            GooglePlayHelper.GoToAppStoreMainPage();
        }

    }
}
