/*
 * Drives one merchant button in the store's channel list. It shows a normal or highlighted icon,
 * picked by the merchant's image id from a shared sprite table, toggles a discount badge and
 * reports clicks on the global dispatcher. StoreView loads the item inactive and calls
 * SetMerchantData, so m_data is set before Start builds the icons; StoreView later calls
 * SelectItem and RefreshDiscount. Pointer down highlights the item at once. A release after a drag
 * waits for the touch to end and then drops that highlight, unless the item was already
 * highlighted when pressed.
 */
using System.Collections.Generic;
using System.Collections;
using ObdaVel.Payment;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoreMerchantItem : EventView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    //图标部分
    public GameObject                                   goNormal;                   //正常图
    public Image                                        imgNormalIcon;              //正常商户图标
    public GameObject                                   goHighlight;                //高亮图
    public Image                                        imgHighlightIcon;           //高亮商户图标
    public GameObject                                   goImageDiscount;            //折扣信息底图
    /// <summary>
    /// Set on every pointer down: true when the highlight was already showing, which tells
    /// OnPointerUp to leave a drag alone.
    /// </summary>
    public bool                                         isAlreadySelected;          //是否已经被选中
    //数据部分
    public Dictionary<int, KeyValuePair<Sprite,Sprite>> m_arrIconSprites = null;    //商户图标数据,key：图标ID，value：Key为高亮图标，Value为正常图标
    public MerchantData                                 m_data;                     //类型

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }

    /// <summary>
    /// Icons are built once here; data set after Start does not redraw them.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (null == m_arrIconSprites)
        {
            // The search starts two levels above this item and includes that object's own
            // children.
            var channelItem = transform.parent.parent.GetComponentInChildren<StoreChannelItem>();
            if (null == channelItem)
            {
                // With no channel item found, the table stays null and _initIcon does nothing.
                return;
            }
            m_arrIconSprites = channelItem.m_arrIconSprites;
        }
        //初始化图标
        _initIcon();
    }
    
    //数据赋值
    public void SetMerchantData(MerchantData data)
    {
        m_data = data;
    }
    //初始化图标
    private void _initIcon()
    {
        // Needs both the data and the table; the dictionary indexer below throws
        // KeyNotFoundException for an image id with no entry.
        if (null == m_data || null == m_arrIconSprites)
        {
            return;
        }
        //高亮图标
        if (null == imgHighlightIcon)
        {
            // Returning here also skips the normal icon, so a missing highlight image leaves both
            // icons unset.
            return;
        }
        imgHighlightIcon.sprite = m_arrIconSprites[m_data.m_image_id].Key;
        // Resizes the image to the sprite's own pixel size.
        imgHighlightIcon.SetNativeSize();
        //正常图标
        if (null == imgNormalIcon)
        {
            return;
        }
        imgNormalIcon.sprite = m_arrIconSprites[m_data.m_image_id].Value;
        imgNormalIcon.SetNativeSize();
    }
    //显示折扣信息
    public void ShowDiscount(bool isShow)
    {
        if (null == goImageDiscount)
        {
            return;
        }
        goImageDiscount.SetActive(isShow);
    }

    //选中Item (选中:只显示高亮状态，非选中:显示正常状态)
    public void SelectItem(bool isSelect)
    {
        if (null == goNormal || null == goHighlight)
        {
            return;
        }

        // Exactly one of the two states is visible after this call.
        goNormal.SetActive(!isSelect);
        goHighlight.SetActive(isSelect);
    }

    /// <summary>
    /// 鼠标点击商户按钮
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Records whether this press found the item already selected, and highlights it if not.
        if (null == goHighlight)
        {
            return;
        }
        if (goHighlight.activeSelf)
        {
            isAlreadySelected = true;
        }
        else
        {
            ShowHighlightState(true);
            isAlreadySelected = false;
        }
    }

    /// <summary>
    /// 鼠标松开
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        // Only a drag that began on an unhighlighted item is undone; a release without dragging
        // keeps the highlight set in OnPointerDown.
        if (eventData.dragging && !isAlreadySelected)
        {
            StartCoroutine(_mouseMove());
        }
    }

    /// <summary>
    /// Checks the first touch between waits on Yielders.EndOfFrame while it is still moving or
    /// resting, then clears the highlight; with no touches, such as mouse input, it clears it on
    /// the first pass.
    /// </summary>
    IEnumerator _mouseMove()
    {
        //touch0.phase ：Began（手指刚放下屏幕），Moved（手指在屏幕上移动），
        //Stationary（手指触摸屏幕但没有移动），Ended（手指刚刚拿开屏幕）
        //等待手指点击结束
        while (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary))
        {
            yield return Yielders.EndOfFrame;
        }
        ShowHighlightState(false);
    }

    /// <summary>
    /// 显示正常或高亮状态
    /// </summary>
    /// <param name="isHighlight">true为高亮，false为正常</param>
    public void ShowHighlightState(bool isHighlight)
    {
        if (null == goHighlight || null == goNormal)
        {
            return;
        }
        goHighlight.SetActive(isHighlight);
        goNormal.SetActive(!isHighlight);
    }
    /// <summary>
    /// 按钮点击事件：点击商户
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // The click sound comes from a component on the parent, not on this item.
        ObdavelPlaySound playSound = transform.parent.GetComponent<ObdavelPlaySound>();
        if (null != playSound)
            playSound.Play();
        // The payload is this item's GameObject, the same object StoreView uses as its key for the
        // merchant data.
        m_globalDispatcher.Dispatch(StoreEvent.CMD_CLICK_MERCHANT_ITEM, gameObject);
    }
   /// <summary>
   /// 刷新折扣信息
   /// </summary>
   /// <param name="nDiscount"></param>
    public void RefreshDiscount(int nDiscount)
    {
        if (goImageDiscount == null)
        {
            return;
        }
            
        // Zero or below hides the badge; for example 15 shows the badge with "15%".
        if (nDiscount <= 0)
        {
            ShowDiscount(false);
            return;
        }
        // The discount text is read from the badge's first child.
        var Text = goImageDiscount.transform.GetChild(0);
        if (Text == null)
        {
            return;
        }
        var comText = Text.GetComponent<UnityEngine.UI.Text>();
        if (comText != null)
        {
            // The badge is shown only once a Text component is found to write into.
            ShowDiscount(true);
            comText.text = string.Format("{0}%", nDiscount);
        }
    }
}
