/*
 * Fills a popup from a PopParam and wires its buttons. Each of the left, middle and right buttons
 * is shown only when its text is non-empty, and the close button only when bShowCloseBtn is set. A
 * click runs the param's delegate for that button, or CloseTipBoxEvent when none is given, which
 * asks CommonPopHelper to close the popup. Escape closing is handed to a CommonPanelManager on the
 * same object. On destroy the view also closes through CommonPopHelper and then runs an optional
 * callback.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using ObdaVel.UI.CommonPopUp;
using Gaple;

public class CommonPopView : EventView
{
    /// <summary>
    /// Takes no arguments, unlike the click delegates, which receive the clicked GameObject.
    /// </summary>
    public delegate void DestroyCallback();

    public Text textTitle;                              //标题
    public Text textContext;                            //显示内容

    public Button btnleft;                              //左按钮
    public Button btnRight;                             //右按钮
    public Button btnMiddle;                            //中间按钮
    public GameObject goCancleHelpPop;                  //取消按钮

    public Text text_LeftBtn;
    public Text text_RightBtn;
    public Text text_MiddleBtn;

    private DestroyCallback _destroyCallback;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher globalDispatcher { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    //通用弹窗 根据参数设置显示
    public void CommonPopUp(PopParam param)
    {
        // A null param logs and returns, so the popup keeps its earlier title, content and button
        // states.
        if (param == null)
        {
            TFDebugLog.Error("CommonPopView|CommonPopUp|param is null");
            return;
        }

        textTitle.text = param.title;
        textContext.text = param.content;

        //左按钮
        if (string.IsNullOrEmpty(param.leftBtnText))
        {
            // A hidden button gets no listener, and its label keeps whatever text it had before.
            btnleft.gameObject.SetActive(false);
        }
        else
        {
            btnleft.gameObject.SetActive(true);
            text_LeftBtn.text = param.leftBtnText;
            if (param.leftDelegate != null)
            {
                _addListenEvent(btnleft.gameObject, param.leftDelegate);
            }
            else
            {
                // With text but no delegate, the button acts as a plain close button.
                _addListenEvent(btnleft.gameObject, CloseTipBoxEvent);
            }
        }

        //中间按钮
        if (string.IsNullOrEmpty(param.MiddleBtnText))
        {
            btnMiddle.gameObject.SetActive(false);
        }
        else
        {
            btnMiddle.gameObject.SetActive(true);
            text_MiddleBtn.text = param.MiddleBtnText;
            if (param.MiddleDelegate != null)
            {
                _addListenEvent(btnMiddle.gameObject, param.MiddleDelegate);
            }
            else
            {
                _addListenEvent(btnMiddle.gameObject, CloseTipBoxEvent);
            }
        }

        //右按钮
        if (string.IsNullOrEmpty(param.rightBtnText))
        {
            btnRight.gameObject.SetActive(false);
        }
        else
        {
            btnRight.gameObject.SetActive(true);
            text_RightBtn.text = param.rightBtnText;
            if (param.RightDelegate != null)
            {
                _addListenEvent(btnRight.gameObject, param.RightDelegate);
                // Only the right button can run its delegate and also close; left and middle with
                // a delegate do not close by themselves.
                if (param.bCloseView)
                {
                    _addListenEvent(btnRight.gameObject, CloseTipBoxEvent);
                }
            }
            else
            {
                // Without a delegate the right button always closes, whatever bCloseView says.
                _addListenEvent(btnRight.gameObject, CloseTipBoxEvent); 
            }
        }

        //取消按钮
        goCancleHelpPop.gameObject.SetActive(param.bShowCloseBtn);
        // The close button gets a listener only when shown, using CloseDelegate if given and
        // closing otherwise.
        if (param.bShowCloseBtn)
        {
            if (param.CloseDelegate != null)
            {
                _addListenEvent(goCancleHelpPop.gameObject, param.CloseDelegate);
            }
            else
            {
                _addListenEvent(goCancleHelpPop.gameObject, CloseTipBoxEvent);
            }
        }

        //可以关闭弹窗吗?
        _enableClosePanelUseEscape(param.bEnableCloseUseEscape);

        //锁定状态(供以后聊天功能扩展)
        this.gameObject.GetComponent<Button>().enabled = param.selfBtnState;
    }

    /// <summary>
    /// If no CommonPanelManager is found, isEnable is ignored and nothing changes.
    /// </summary>
    private void _enableClosePanelUseEscape(bool isEnable)
    {
        // Escape closing works only when a CommonPanelManager is on the same object.
        CommonPanelManager tmpCPM = GetComponent<CommonPanelManager>();
        if (null != tmpCPM)
        {
            tmpCPM.isEnableClose = isEnable;
        }
    }

    /// <summary>
    /// With +=, the new handler is added alongside any handlers already on that object's onClick.
    /// </summary>
    private void _addListenEvent(GameObject go, ClickListenerEvent.VoidDelegate listenEvent)
    {
        ClickListenerEvent.Get(go).onClick += listenEvent;
    }

    //关闭显示框
    public void CloseTipBoxEvent(GameObject go)
    {
        // Avoids a second close when the popup is already hidden.
        if (this.gameObject.activeSelf)
        {
            // The go argument is not used; the signature only has to match
            // ClickListenerEvent.VoidDelegate.
            CommonPopHelper.Instance.ClosePopUpPanel();
        }
    }

    protected void OnDestroy()
    {
        // Runs EventView's own cleanup before the popup-specific steps below.
        base.OnDestroy();
        // Also closes on destroy, so the helper's state stays cleared when the popup is destroyed
        // by other means.
        CommonPopHelper.Instance.ClosePopUpPanel();
        if (_destroyCallback != null)
        {
            // Runs after CommonPopHelper is told to close, so the callback sees the close already
            // requested.
            _destroyCallback();
        }
    }

    /// <summary>
    /// Only one callback is kept: a later call replaces the earlier one, and passing null clears
    /// it.
    /// </summary>
    public void SetDestroyedCallback(DestroyCallback callback)
    {
        _destroyCallback = callback;
    }
}
