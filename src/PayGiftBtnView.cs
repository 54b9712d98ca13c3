/*
 * One selectable gift button. UpdateBtnView binds an HttpPayGiftData to its texts, icon and status
 * markers, and OnSelect toggles the highlight and the arrow. A click dispatches
 * ONCLISCK_VIEW_TYPE_EVENT with the bound gift, which PayGiftMediator forwards to
 * PayGiftView.OpenActivityType.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.UI;
using ObdaVel;
using ObdaVel.Lobby;
using UnityEngine.EventSystems;

public class PayGiftBtnView : EventView, IPointerClickHandler
{
    public GameObject Image_Highlight;
    public GameObject Icon;
    public GameObject finished;
    public GameObject timeout;
    public Text Text_IDR;
    public Text Text_2;
    public GameObject Image_Arrow;
    /// <summary>
    /// True while selected; OnPointerClick returns early in that state, so clicking the current
    /// selection dispatches nothing.
    /// </summary>
    public  bool ISPress = false;
    public HttpPayGiftData m_payGiftData;
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher p_Dispatcher { get; set; }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (p_Dispatcher == null || ISPress)
            return;
        

        p_Dispatcher.Dispatch(PayGiftActivityEvent.ONCLISCK_VIEW_TYPE_EVENT, m_payGiftData);
    }
   

    public void OnSelect(bool isSelect)
    {
        ISPress = isSelect;
        if (Image_Highlight != null)
            Image_Highlight.SetActive(ISPress);
        if (Image_Arrow != null)
            Image_Arrow.SetActive(ISPress);
    }
    /// <summary>
    /// 更新Btn
    /// </summary>
    public void UpdateBtnView(HttpPayGiftData giftData)
    {
        m_payGiftData = giftData;
        if (Text_IDR != null)
        {
            Text_IDR.text = giftData.m_giftBoxDes;
        }
        if (Text_2 != null)
        {
            Text_2.text = giftData.m_giftBoxName;
        }
        if(Icon != null)
        {
            Image icom = Icon.GetComponent<Image>();
           
            if (icom != null && !string.IsNullOrEmpty(giftData.m_icon_img_url))
            { 
                
                // The directory argument is the URL prefixed with PayGift_, so icon.png gives
                // PayGift_icon.png; SetNativeSize runs only when the load callback reports
                // success.
                string imagedir = string.Format("PayGift_{0}", giftData.m_icon_img_url);

                ImageHelper.Instance.updateSpriteImage(icom, 0, giftData.m_icon_img_url, string.Empty, imagedir, "UISprite/PayGift/PayGiftIcon", (Image img, bool ret) =>
                {
                    if (ret)
                    {
                        icom.SetNativeSize();
                    }
                });
            }
        }

        // Status 2 shows finished and status 3 shows timeout; markers are only switched on here,
        // so any other status leaves them as they were.
        if (giftData.m_sale_status == 2 && finished != null )
        {
            finished.SetActive(true);
        }
        if (giftData.m_sale_status == 3 && timeout)
        {
            timeout.SetActive(true);
        }
    }
}
