/*
 * One row in the reward record list. Refresh stores the record and shows its item image, name,
 * cost, currency icon and time, and always hides the row's button. Both images load
 * asynchronously; each is shown only if its sprite loaded, and is then resized to fit. The click
 * handler does nothing.
 */
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector;
using ObdaVel;
using ObdaVel.DiamondWinner;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

public class RewardRecordItem : strange.extensions.mediation.impl.EventView
{
    public Image goImageIcon;
    public Text goTextName;
    public Text goTextNum;
    public Image goImageDiamond;
    public Text goTextTime;
    public GameObject goButton;
    private DianmondWinnerExchangeRewardRecordData _data;
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }
    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    public void Refresh(DianmondWinnerExchangeRewardRecordData data)
    {
        if (null == data) { return; }
        this._data = data;
        if (goImageIcon != null)
        {
            // The callback hides the icon if loading fails, and sizes it to the loaded sprite on
            // success.
            ImageHelper.Instance.updateSpriteImage(goImageIcon, 0, data.m_imgUrl, string.Empty, data.m_imgUrl, string.Empty, delegate (Image img, bool ret)
            {
                if (ret)
                {
                    ImageHelper.adaptImageSize(goImageIcon);
                }
                this.goImageIcon.gameObject.SetActive(ret);
            });
        }
        if (goTextName != null)
        {
            goTextName.text = data.m_name;
        }
        if (goTextNum != null)
        {
            goTextNum.text = data.m_cost.ToString();
        }
        if (goImageDiamond != null)
        {
            // Same load-then-show handling as the item icon, but for the currency icon at its own
            // URL.
            ImageHelper.Instance.updateSpriteImage(goImageDiamond, 0, data.m_iconUrl, string.Empty, data.m_iconUrl, string.Empty, delegate (Image img, bool ret)
            {
                if (ret)
                {
                    ImageHelper.adaptImageSize(goImageDiamond);
                }
                this.goImageDiamond.gameObject.SetActive(ret);
            });
        }
        if (goTextTime != null)
        {
            goTextTime.text = data.m_time;
        }
        // The button is hidden on every refresh, so record rows never show an action button.
        if (goButton != null)
        {
            goButton.SetActive(false);
        }
    }

    public void OnClickBtnCallBack(GameObject go)
    {
    }
}
