/*
 * Shows one gift tile in the bag grid. Refresh fills it from a GiftBaseInfo: the tile shows either
 * a remaining-time label or a sell price with a stack count, depending on the gift's time value. A
 * click dispatches an event to open the gift popup, picking the popup type from that same time
 * value. Another handler switches the store entry state and opens the store view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

using DG.Tweening;
using ObdaVel.Public;
using ObdaVel;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.BagSystem;
using ObdaVel.GameCfg;
using ObdaVel.Pattern;

public class GiftItem : EventView
{
    GiftBaseInfo _data;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossDispatcher { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public IGiftStoreModel m_gift_store_model { get; set; }

    public Sprite m_default;
    public Image m_iconImg;
    public Image m_isShow;
    public Text m_time;
    public GameObject m_chip;
    public Text m_chipNum;
    public Text m_count;

    /// <summary>
    /// Hours per day and minutes per hour; their product, 1440, is the threshold for showing days.
    /// </summary>
    int DAY_HOURS = 24;

    int HOURC_MINS = 60;

    public void Refresh(GiftBaseInfo data)
    {
        if (data == null)
        {
            return;
        }

        _data = data;

        if (m_iconImg != null)
        {
            ImageHelper.Instance.updateSpriteImage(m_iconImg, 0, data.m_imgUrl, string.Empty, data.m_imgUrl, string.Empty, _SpriteCallback);
        }
        if(m_isShow != null)
        {
            if(data.m_is_using)
            {
                m_isShow.gameObject.SetActive(true);
            }
            else
            {
                m_isShow.gameObject.SetActive(false);
            }
        }
        if (m_time != null)
        {
            int leftTime = data.m_last_time;
            // A time of -1 or 0 means there is no countdown, and the tile shows price and count
            // instead.
            if (leftTime != -1 && leftTime != 0)
            {
                m_time.gameObject.SetActive(true);

                if(m_chip != null)
                {
                    m_chip.SetActive(false);
                }

                if(m_count != null)
                {
                    m_count.gameObject.SetActive(false);
                }

                string leftStr = string.Empty;
                // The time is treated as minutes. For example, 3000 gives 3000 / 1440 = 2 days.
                if(leftTime >= DAY_HOURS * HOURC_MINS)
                {
                    string strText = Language.Instance.getStringWithKey("GiftStore.gift_time_of_day");
                    int leftDay = leftTime / (DAY_HOURS * HOURC_MINS);
                    if(Singleton<MainConfig>.Instance.LanVInt == (int)LanType.LAN_TYPE_EN)
                        strText = leftDay > 1 ? string.Format("{0}s", strText) : strText;
                    leftStr = string.Format("{0} {1}", leftDay, strText);
                    
                }
                else if(leftTime >= HOURC_MINS)
                {
                    string strText = Language.Instance.getStringWithKey("GiftStore.gift_time_of_hour");
                    // Integer division drops the remainder. For example, 90 shows as 1 hour.
                    int leftHour = leftTime / HOURC_MINS;
                    if (Singleton<MainConfig>.Instance.LanVInt == (int)LanType.LAN_TYPE_EN)
                        strText = leftHour > 1 ? string.Format("{0}s", strText) : strText;
                    leftStr = string.Format("{0} {1}", leftHour, strText);
                }
                else
                {
                    string strText = Language.Instance.getStringWithKey("GiftStore.gift_time_of_min");
                    if (Singleton<MainConfig>.Instance.LanVInt == (int)LanType.LAN_TYPE_EN)
                        strText = leftTime > 1 ? string.Format("{0}s", strText) : strText;
                    leftStr = string.Format("{0} {1}", leftTime, strText);
                }

                m_time.text = leftStr;
            }
            else
            {
                m_time.gameObject.SetActive(false);
                if(m_chip != null)
                {
                    m_chip.SetActive(true);
                }

                if(m_chipNum != null)
                {
                    m_chipNum.text = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(data.m_sell_price), true, 2);

                }
                
                // The count label is switched on only for a nonzero stack count.
                if(data.m_gift_count_num != 0)
                {
                    if (m_count != null)
                    {
                        m_count.gameObject.SetActive(true);
                        m_count.text = "x" + data.m_gift_count_num;
                    }
                }
            }
        }
    }

    void _SpriteCallback(Image img, bool ret)
    {
        // The null check covers an image that has gone away before the sprite load finished.
        if (ret && img != null)
        {
            img.SetNativeSize();
        }
    }

    public void OnClickGiftStoreCallBack()
    {
        // Sets the store entry state before the store view opens, so the view can read it.
        g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_StoreSystem);
        m_manager.OpenView(PoolViewType.Store_View);
    }

    public void OnClickItemCallBack(GameObject go)
    {
        GiftPopUpType enterSceneType = GiftPopUpType.Type_User_Show_Limit_Gift;
        // Only -1 marks a permanent gift; any other value, including 0, opens the limited-gift
        // popup.
        if(_data.m_last_time == -1)
        {
            enterSceneType = GiftPopUpType.Type_User_Show_Permanent_Gift;
        }
        else
        {
            enterSceneType = GiftPopUpType.Type_User_Show_Limit_Gift;
        }
        g_dispatcher.Dispatch(GiftStoreEvent.EVENT_OPEN_GIFT_POPUP_VIEW, new object[] {enterSceneType, _data });
    }
}
