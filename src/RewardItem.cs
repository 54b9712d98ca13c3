/*
 * One entry in the diamond exchange list. Refresh stores the exchange data and fills in the reward
 * image, a small icon from a separate URL, the description, the validity period, the diamond cost,
 * an optional time limit and an optional redeemed/limit count, hiding anything that has no value.
 * On the exchange click it compares the current room's token count with the cost. It then either
 * dispatches the reward-click event on the cross-context dispatcher with the stored data, or shows
 * a not-enough tip.
 */
using DG.Tweening;
using Gaple;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector;
using System;
using ObdaVel;
using ObdaVel.DiamondWinner;
using ObdaVel.Main;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : strange.extensions.mediation.impl.EventView
{
    public Image imgAward;
    public Image imgSmallIcon;
    public Text textDesc;
    public Text textSmallDesc;
    public Text textCount;
    public Text textLimitTime;
    public Text textLimitNum;

    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }
    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    private ExchangeData m_data;

    [Inject]
    public IDiamondWinnerMainModel m_Diamond_model { get; set; }

    /// <summary>
    /// Logs and does nothing if the image is not assigned. The load callback uses this to hide
    /// images that failed to load.
    /// </summary>
    public void ShowAwardImg(bool bShow)
    {
        if (null == imgAward) { TFDebugLog.Error("RewardItem:ShowAwardImg,imgAward is null!"); return; }
        imgAward.gameObject.SetActive(bShow);
    }

    public void ShowSmallIcon(bool bShow) {
        if (null == imgSmallIcon) { TFDebugLog.Error("RewardItem:ShowSmallIcon,imgSmallIcon is null!"); return; }
        imgSmallIcon.gameObject.SetActive(bShow);
    }

    public void Refresh(ExchangeData data,string smallIconUrl)
    {
        if(null == data) { return; }
        this.m_data = data;
        //大图片
        if (imgAward != null)
        {
            // Loading is asynchronous. The reward image is shown only if its sprite loaded, and is
            // then sized to that sprite.
            ImageHelper.Instance.updateSpriteImage(imgAward, 0, data.m_img_url, string.Empty, data.m_img_url, string.Empty, delegate(Image img, bool ret)
            {
                if (ret)
                {
                    ImageHelper.adaptImageSize(img);
                }
                this.ShowAwardImg(ret);
            });
        }
        //图标
        if (imgSmallIcon != null)
        {

            ImageHelper.Instance.updateSpriteImage(imgSmallIcon, 0, smallIconUrl, string.Empty, smallIconUrl, string.Empty, delegate(Image img, bool ret)
            {
                if (ret)
                {
                    ImageHelper.adaptImageSize(img);
                }
                this.ShowSmallIcon(ret);
            });
        }

        //描述文字
        if (textDesc != null)
        {
            textDesc.text = "";
            textDesc.text = data.m_desc;
        }
        //有效时间
        if (textSmallDesc != null) {
            // Cleared first so that a validity of 0 leaves the text empty and the label hidden
            // below.
            textSmallDesc.text = "";

            // 0 means no validity text and -1 means a permanent reward. Any other value is taken
            // as minutes, using its absolute value.
            if (data.m_valid_time != 0) {
                if (data.m_valid_time == -1) {
                    textSmallDesc.text = Language.Instance.getStringWithKey("GiftStore.gift_permanent");
                }
                else
                {
                    // Shown as days, hours or minutes depending on size, but the same data.unit
                    // string follows each. For example, 2880 gives 2, 90 gives 1 (integer division
                    // drops the 30), 45 gives 45, and -90 also gives 1.
                    int timeNum = Mathf.Abs(data.m_valid_time);
                    if (timeNum >= 1440)
                    {
                        textSmallDesc.text = string.Format("{0} {1}", timeNum / 1440, data.unit);
                    }
                    else if (timeNum >= 60)
                    {
                        textSmallDesc.text = string.Format("{0} {1}", timeNum / 60, data.unit);
                    }
                    else {
                        textSmallDesc.text = string.Format("{0} {1}", timeNum , data.unit);
                    }
                }
            }

            bool bShow = !string.IsNullOrEmpty(textSmallDesc.text);
            textSmallDesc.gameObject.SetActive(bShow);
        }

        //需求钻石数量
        if (textCount != null)
        {
            textCount.text = data.m_need.ToString();
        }

        //剩余时间
        if(null != textLimitTime)
        {
            // A null or empty limit time hides the label's parent object, not just the label.
            bool bShowTime = !string.IsNullOrEmpty(data.m_limit_time);
            if(bShowTime)
            {
                textLimitTime.text = data.m_limit_time;
            }
            textLimitTime.transform.parent.gameObject.SetActive(bShowTime);
        }

        //限兑数量
        if(null != textLimitNum)
        {
            // -1 means there is no redeem limit; otherwise the label shows redeemed/limit, such as
            // 2/5.
            bool bShowNum = (-1 != data.m_limit_num);
            if(bShowNum)
            {
                textLimitNum.text = string.Format("{0}/{1}", data.m_redeem_num, data.m_limit_num);
            }
            textLimitNum.transform.parent.gameObject.SetActive(bShowNum);
        }
    }

    //点击兑换按钮
    public void OnClickExchangeBtnCallback(GameObject go) {
        // Uses the data from the last Refresh and the current room level's token count. The cost
        // is converted with Convert.ToUInt64 so it compares with that unsigned count; for example,
        // 100 tokens against a cost of 100 passes.
        ulong haveNum = this.m_Diamond_model.GetCurRoomLevelData().m_tokenNum;
        if (haveNum >= Convert.ToUInt64(m_data.m_need))
        {
            g_dispatcher.Dispatch(DiamondWinnerEvent.EVENT_CLICK_REWARD_BTN, m_data);
        }
        else {
            // The token's display name is inserted into the localized not-enough message.
            string str = string.Format(Language.Instance.getStringWithKey("DiamondWinner.DiamondNotEnought"), m_Diamond_model.GetMainDatas().m_tokenName);
            TipsHelper.Instance.ShowTips(str, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
        }
    }
}
