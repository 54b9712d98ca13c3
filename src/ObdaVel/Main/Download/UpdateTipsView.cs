/*
 * Shows the hot-update prompt with the download size and notes, and starts or skips the resource
 * download. Start sets the texts and decides whether the cancel button and an "ignore this
 * version" checkbox appear. The mediator then calls refreshView with whether the device is on a
 * local-area network. On the login scene that flag chooses between starting the download at once
 * and warning about mobile data; on any other scene the download starts straight away. The buttons
 * dispatch download or login events on the context dispatcher and unload the prefab.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.Main.Download
{
    public class UpdateTipsView : View
    {
        public Text TextSize;
        public Text TextContext;
        public Text DataTextTips;
        public Button ButtonCheckBox;
        public Image ImageCheckBox;
        public Text TextCheckBox;
        public Button ButtonTipCancel;
        public Button ButtonImmediatelyUpdate;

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
            // The checkbox parts start hidden. They are shown only when ResAccsee is true, the
            // saved ignored version differs from NewestVersion and the device is off a local-area
            // network.
            ImageCheckBox.gameObject.SetActive(false);
            ButtonCheckBox.gameObject.SetActive(false);
            TextCheckBox.gameObject.SetActive(false);

            if (nativeResCheckModel.ResAccsee)
            {
                // GetString returns an empty string when the key is unset, so Equals is never
                // called on null.
                var ignoreVersion = PlayerPrefs.GetString("IgnoreVersion");
                if (!ignoreVersion.Equals(nativeResCheckModel.NewestVersion))
                {
                    if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        ButtonCheckBox.gameObject.SetActive(true);
                        TextCheckBox.gameObject.SetActive(true);
                        ImageCheckBox.gameObject.SetActive(false);
                        checkBoxState = false;
                    }
                }
            }
            else
            {
                // Without ResAccsee the cancel button is hidden along with the checkbox parts.
                ButtonTipCancel.gameObject.SetActive(false);
                ImageCheckBox.gameObject.SetActive(false);
                ButtonCheckBox.gameObject.SetActive(false);
                TextCheckBox.gameObject.SetActive(false);
            }

            // TextSize must hold a whole byte count, or long.Parse throws.
            var size = long.Parse(updateTipsModel.TextSize);

            string sizestr = string.Empty;
            // From 1 MiB up, the size is truncated to whole MB (5,500,000 bytes gives 5); below
            // that it shows two decimals (524,288 bytes gives 0.50).
            if (size >= 1048576f)
            {
                sizestr = ((int)(size / 1048576f)).ToString();
            }
            else
            {
                var s = 1.0f * size / 1048576;
                sizestr = string.Format("{0:F2}", s);
            }

            TextSize.text = ObdaVel.Utils.StringBuilderHelper.GetPathString("( Size:", sizestr, "M )");

            TextContext.text = string.Empty;

            System.Text.StringBuilder contentBuild = new System.Text.StringBuilder();
            for (int i = 0; i < updateTipsModel.TextContentList.Count; i++)
            {
                contentBuild.AppendFormat("{0}\n", updateTipsModel.TextContentList[i]);
            }
            TextContext.text = contentBuild.ToString();

        }


        private void refreshView()
        {

        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        /// <param name="state">false:ShowDataTextTipsView true:HideDataTextTipsView</param>
        public void refreshView(bool state)
        {
            Public.UpdateSceneNames updateScene = Public.GlobalUpdateInfo.Instance.GetUpdateSceneName();
            // On the login scene, state true hides the update and cancel buttons and the data tip,
            // then dispatches the download. False shows the update button and a mobile-data tip
            // whose text depends on ResAccsee.
            if (updateScene == ObdaVel.Public.UpdateSceneNames.Login)
            {
                ButtonImmediatelyUpdate.gameObject.SetActive(!state);
                DataTextTips.gameObject.SetActive(!state);

                if (state)
                {
                    ButtonImmediatelyUpdate.gameObject.SetActive(false);
                    ButtonTipCancel.gameObject.SetActive(false);
                    g_dispatcher.Dispatch(DownloadEvent.EVENT_RESOURCE_DOWNLOAD);
                }
                else
                {
                    if (nativeResCheckModel.ResAccsee)
                    {
                        DataTextTips.text = Language.Instance.getStringWithKey("HotUpdate.UsingMobileData");
                    }
                    else
                    {
                        // Each pass through this branch moves the tip 27 units left of wherever it
                        // currently is.
                        DataTextTips.transform.localPosition += new Vector3(-27, 0, 0);
                        DataTextTips.text = Language.Instance.getStringWithKey("HotUpdate.UsingMobileDataAndUpdate");
                    }
                }
            }
            else
            {
                // Outside the login scene the download is dispatched whatever the network, and the
                // data tip shows only when state is false.
                DataTextTips.gameObject.SetActive(!state);
                g_dispatcher.Dispatch(DownloadEvent.EVENT_RESOURCE_DOWNLOAD);
            }


        }


        public void onCancelStateCallBack(bool state)
        {
        }

        /// <summary>
        /// Saves update info, moves on to login and sends a skip record with value 1, then unloads.
        /// </summary>
        public void onClickCancel()
        {
            g_dispatcher.Dispatch(DownloadEvent.EVENT_SAVE_UPDATE_INFO, true);
            g_dispatcher.Dispatch(DownloadEvent.EVENT_DOWNLOAD_TO_LOGIN);

            g_dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_JUMP_UPDATE_LOGIN_RECORD, 1);
            unLoadView();
        }

        /// <summary>
        /// Unloads the prompt before dispatching the download.
        /// </summary>
        public void onClickImmediatelyUpdate()
        {
            unLoadView();
            g_dispatcher.Dispatch(DownloadEvent.EVENT_RESOURCE_DOWNLOAD);
        }

        /// <summary>
        /// Stores NewestVersion under IgnoreVersion when checked and an empty string when
        /// unchecked. init compares against this key, so a matching saved version keeps the
        /// checkbox hidden next time.
        /// </summary>
        public void onClickCheckBox()
        {
            checkBoxState = !checkBoxState;
            ImageCheckBox.gameObject.SetActive(checkBoxState);
            if (checkBoxState)
            {
                PlayerPrefs.SetString("IgnoreVersion", nativeResCheckModel.NewestVersion);
            }
            else
            {
                PlayerPrefs.SetString("IgnoreVersion", string.Empty);
            }
        }

        public void unLoadView()
        {
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);

        }

    }
}
