/*
 * Offline activity dialog. On Start it shows the loading indicator and asks the service singleton
 * for activity data. The mediator later passes the model's data to RefreshView, which fills the
 * image, time, detail and a button label chosen by participation state. Clicking that button swaps
 * this dialog for the info dialog through the dialog pool, and closing hides loading and closes
 * this dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Http;
using ObdaVel.Pattern;
using ObdaVel.Lobby;
using ObdaVel.UI;
using ObdaVel.Main;
using ObdaVel.Utils;
using Gaple;
namespace ObdaVel.Lobby
{
    public class OfflineActivityView : UIBaseView
    {
        public Image ImageOfflineActivity;
        public Text TextTimeTitle;
        public Text TextTime;
        public Text TextDetailTitle;
        public Text TextDetail;
        public Text TextNormal;
        public Text TextHightLight;
        
        /// <summary>
        /// Holds the last non-null data given to RefreshView and stays null until then.
        /// </summary>
        private OfflineActivityData m_offlineActivityData;

        [Inject]
        public IDialogPoolManager dialogPoolManager { get; set; }

        protected override void Start()
        {
            base.Start();
            OnEnter();
        }

        public void OnEnter()
        {
            // The indicator stays visible until HideDataLoading is called, either from the
            // mediator's hide-loading event or from OnClosePanel.
            ShowDataLoading();
            Singleton<OfflineActivitySevice>.Instance.RequestOfflineActivityDatas();
        }

        public void RefreshView(OfflineActivityData offlineActivityData)
        {
            // On null data the previous content is kept and loading is not hidden here.
            if (offlineActivityData == null)
            {
                TFDebugLog.Error("OfflineActivityView|RefreshView|offlineActivityData is null");
                return;
            }

            m_offlineActivityData = offlineActivityData;
            // Each UI reference is null-checked, so a prefab missing one skips that element
            // instead of throwing.
            if (ImageOfflineActivity != null)
            {
                ImageHelper.Instance.updateSpriteImage(ImageOfflineActivity, 0, m_offlineActivityData.ActivityImgUrl, string.Empty, m_offlineActivityData.ActivityImgUrl, string.Empty, loadActivityImgCallBack);
            }

            if (TextTimeTitle != null)
                TextTimeTitle.text = Language.Instance.getStringWithKey("OfflineActivity.Time");
            if (TextTime != null)
                TextTime.text = m_offlineActivityData.ActivityTime;
            if (TextDetailTitle != null)
                TextDetailTitle.text = Language.Instance.getStringWithKey("OfflineActivity.Detail");
            if (TextDetail != null)
                TextDetail.text = m_offlineActivityData.Detail;

            if (TextHightLight != null)
            {
                string highLightStr = string.Empty;
                // A participated user sees the "OfflineActivity.CheckInfo" label and others see
                // "OfflineActivity.Participate". Both labels lead to the same click handler.
                if (m_offlineActivityData.IsParticipated)
                {
                    highLightStr = Language.Instance.getStringWithKey("OfflineActivity.CheckInfo");
                }
                else
                {
                    highLightStr = Language.Instance.getStringWithKey("OfflineActivity.Participate");
                }
                TextHightLight.text = highLightStr;
            }
        }

        private void loadActivityImgCallBack(Image img, bool ret)
        {
            // The image is resized to its sprite's native size only when the load reports success.
            if (img != null && ret)
            {
                img.SetNativeSize();
            }
        }

        public void OnClickParticipateOrCheckInfo()
        {
            // This dialog is closed before the info dialog is opened, so the two are not shown
            // together.
            dialogPoolManager.CloseView(PoolViewType.OfflineActivity_View);
            dialogPoolManager.OpenView(PoolViewType.OfflineActivityInfo_View);
        }

        public void OnClosePanel()
        {
            // Loading is hidden first in case the panel is closed while the request is still
            // pending.
            HideDataLoading();
            dialogPoolManager.CloseView(PoolViewType.OfflineActivity_View);
        }
    }
}
