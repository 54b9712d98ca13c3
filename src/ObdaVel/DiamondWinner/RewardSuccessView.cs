/*
 * Popup shown after a reward exchange succeeds. Refresh loads the gift image, writes a localized
 * success line with the reward name in a highlight colour on the next line, and sets the confirm
 * button label. ClosePanel plays the close animation and unloads the popup once it finishes.
 */
using DG.Tweening;
using Gaple.Table;
using strange.extensions.context.api;
using ObdaVel.DiamondWinner;
using ObdaVel.Lobby;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.DiamondWinner
{
    public class RewardSuccessView : ObdavelEventView
    {
        public Image imgGift;
        public Text textDesc;
        public Text textBtn;
        
        public void Refresh(DianmondWinnerRewardData data)
        {
            if (null == data) { return; }
            if (imgGift != null)
            {
                // The image loads asynchronously. The callback hides the image if loading failed,
                // and sizes it to the loaded sprite on success.
                ImageHelper.Instance.updateSpriteImage(imgGift, 0, data.m_imgUrl, string.Empty, data.m_imgUrl, string.Empty, delegate (Image img, bool ret)
                {
                    if (ret)
                    {
                        ImageHelper.adaptImageSize(imgGift);
                    }
                    this.imgGift.gameObject.SetActive(ret);
                });
            }
            if (textDesc != null)
            {
                textDesc.text = string.Format("{0}{1}<color=#ffde6b>{2}</color>", Language.Instance.getStringWithKey("CommonPopView.ExchangeSuccessDescribe"), System.Environment.NewLine, data.name);
            }
            if (textBtn != null)
            {
                textBtn.text = Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");
            }
        }

        public void ClosePanel()
        {
            //关闭动画
            float delayRand = CommonTool.PlayAnimation(this.transform, "PopupWindow_Appear_Close");
            // The sequence only waits for the duration returned by PlayAnimation before unloading,
            // so the close animation plays out first.
            Sequence downSequence = DOTween.Sequence();
            downSequence.AppendInterval(delayRand).AppendCallback(delegate
            {
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(this.gameObject);
            });
        }
    }
}
