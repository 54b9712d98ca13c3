/*
 * Drives the first-pay window UI. On Start it dispatches the open event, and the mediator answers
 * by calling ChangeAward and ChangeWindowButton with the model's reward data and button state;
 * button presses go back out as events. ChangeAward fills three commodity slots from the reward
 * goods, taking each icon either from a local sprite chosen by type or from a URL. setImage later
 * copies each slot's type, count and shown sprite into the model, and does so only once.
 */
using System.Collections.Generic;
using DG.Tweening;
using FirstPay;
using Gaple;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel;
using ObdaVel.Lobby;
using ObdaVel.Main;
using UnityEngine;
using UnityEngine.UI;

public class FirstPayView : EventView
{
    public GameObject commodities; // 三个Commodity 的集合
    public GameObject totalValue; // Total Value 的显示值
    public GameObject go_buynow;
    public GameObject go_receive;
    public GameObject go_getReward;
    private GameObject confirmWindow;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_dispatcher { get; set; }

    [Inject]
    public IFirstPayModel m_model { get; set; }
    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    protected override void Start()
    {
        base.Start();
        OnEnter();
    }

    public void OnEnter()
    {
        m_dispatcher.Dispatch(FirstPayEvent.OPEN_FIRST_PAY_WINDOW);
    }

    public void ClickCloseBtn()
    {
        m_manager.CloseView(PoolViewType.FirstPay_View);
    }

    public void ClickBtnInWindow()
    {
        m_dispatcher.Dispatch(FirstPayEvent.ChooseTypeByBtn);
    }

    public void CloseFirstPayWindow()
    {
        m_manager.CloseView(PoolViewType.FirstPay_View);
    }

    public void ChangeAward(FirstPayData data, int btnValue)
    {
        var strTotal = "Rs." + data.value;
        // If the total-value text is missing, the method stops before any slot is filled.
        if (null == totalValue || null == totalValue.GetComponent<Text>())
        {
            TFDebugLog.Error("total value or  text gameobject is null !");
            return;
        }
        totalValue.GetComponent<Text>().text = strTotal;
        // Exactly three goods are required; any other count logs an error and leaves the slots as
        // they were.
        if (3 == data.goods.Count)
        {
            for (var i = 0; i < 3; i++)
            {
                _showSingleAward(i, data);
            }
        }
        else
        {
            TFDebugLog.Error("Error first pay rewards' number : ", data.goods.Count);
            return;
        }
    }

    public void ChangeWindowButton(int btnValue)
    {
        if (null == go_buynow || null == go_receive || null == go_getReward)
        {
            TFDebugLog.Error("Game object is null !");
            return;
        }
        // Exactly one of the three buttons is left active: 0 shows buy now, 1 shows receive and 2
        // shows get reward; any other value logs an error and changes nothing.
        switch (btnValue)
        {
            case 0:
                go_buynow.SetActive(true);
                go_receive.SetActive(false);
                go_getReward.SetActive(false);
                break;
            case 1:
                go_buynow.SetActive(false);
                go_receive.SetActive(true);
                go_getReward.SetActive(false);
                break;
            case 2:
                go_buynow.SetActive(false);
                go_receive.SetActive(false);
                go_getReward.SetActive(true);
                break;
            default:
                TFDebugLog.Error("Error firstPay model.btnInWindow value : ", btnValue);
                break;
        }
    }

    //对每个Commodity进行处理,有pos(0,1,2) 和 FirstPayData两个参数
    private void _showSingleAward(int pos, FirstPayData data)
    {
        if (null == commodities)
        {
            TFDebugLog.Error("Commodity is null:You don't assigned it with an value");
            return;
        }

        // Slots are numbered from 1, so pos 0 looks up Commodity_1 and pos 2 looks up Commodity_3.
        var aw = commodities.transform.Find("Commodity_" + (pos + 1));
        if (null == aw)
        {
            TFDebugLog.Error("transform aw is null !");
            return;
        }
        var gift = data.goods[pos];
        var type = gift.type; //Type (chip or gift)
        var value = gift.value; // Aword value  reward
        var url = gift.url; // Image url

        Sprite default_sprite = null;
        // The RewardImage component is taken from this view's own object, not from the slot.
        var image = GetComponent<RewardImage>();
        if (null == image)
        {
            TFDebugLog.Error("RewardImage m_image is null !");
            return;
        }
        if (null == aw.Find("Image_Chip"))
        {
            TFDebugLog.Error("Error Image chip gameobject is null!");
            return;
        }

        //网络图片不存在，使用本地图片
        if (null == url || string.Empty == url)
        {
            // With no URL the icon comes from the local sprite for the reward type; a null sprite
            // is logged but still assigned, which clears the slot image.
            default_sprite = image.GetImageByType(type);
            if (null == default_sprite)
            {
                TFDebugLog.Error("icon is null !");
            }
            aw.Find("Image_Chip").GetComponent<Image>().sprite = default_sprite;
        }
        else
        {
            default_sprite = image.default_icon;
            // Each slot gets its own cache key, for example FirstPayAward_1 for the second slot,
            // passed together with CacheFirstPayAward.
            var key = string.Format("FirstPayAward_{0}", pos);
            var image_chip = aw.Find("Image_Chip").GetComponent<Image>();
            ImageHelper.Instance.updateSpriteImage(image_chip, CommonTagsType.PredefinedCommodityImgType, url,
                string.Empty, key, "CacheFirstPayAward");
        }

        // Both labels are checked before either is written; the icon above may already be set when
        // this check fails.
        if (null == aw.Find("Text_Number") || null == aw.Find("Image_Value_BG") ||
            null == aw.Find("Image_Value_BG").Find("Text_Value"))
        {
            TFDebugLog.Error("Error Text_number or Image_value_BG GameObject is null!");
            return;
        }
        aw.Find("Text_Number").GetComponent<Text>().text = gift.GetNum();
        // A value of 500 shows as "Value  Rs.500", keeping the two spaces.
        aw.Find("Image_Value_BG").Find("Text_Value").GetComponent<Text>().text = "Value  Rs." + value;
    }

    public void setImage()
    {
        // Images are captured only once; if the model already holds a list, later calls return at
        // once.
        if (null != m_model.GetRewardImage())
        {
            return;
        }
        // Slots are read in the same order as goods, so goods[i] pairs with Commodity_{i+1}.
        var allGift = m_model.GetReward().goods;

        if (3 == allGift.Count)
        {
            var m_realRewardImage = new List<RewardInfo>();

            for (int i = 0; i < 3; i++)
            {
                var aw = commodities.transform.Find("Commodity_" + ((i + 1).ToString()));
                if (null == aw)
                {
                    TFDebugLog.Error("commodity ", i + 1, " is null !");
                    return;
                }
                var info = new RewardInfo();
                info.m_type = allGift[i].type;
                info.rewardNum = allGift[i].GetNum();
                var image = aw.Find("Image_Chip").GetComponent<Image>();
                if (null == image)
                {
                    TFDebugLog.Error("Error node is null !");
                    return;
                }
                info.spr = image.sprite;
                m_realRewardImage.Add(info);
            }
            // The list is stored only after all three slots succeed; an early return leaves the
            // model without a list, so the next call tries again.
            m_model.SetRewardImage(m_realRewardImage);
        }
        else
        {
            TFDebugLog.Error("Error first pay rewards' number !");
            return;
        }
    }

    public class AwImage
    {
        public AwImage()
        {
        }

        private int pos { get; set; }

        private Sprite spr { get; set; }
    };
};
