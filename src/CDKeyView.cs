/*
 * Panel where the player types a key. Its click handlers do not act on their own: they dispatch
 * events on the injected context dispatcher, and CDKeyMediator listens for those events and does
 * the work. Start runs InitView and then OnEnter, and OnEnter hides any loading indicator. Closing
 * the panel hides loading, hands the panel back to the dialog pool manager and then plays the
 * close animation, in that order.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

public class CDKeyView : ObdavelEventView
{
    public Button m_BtnFans;

    public Button m_BtnVerification;

    public Button m_BtnClose;

    public InputField m_IfKey;

    public CDKeyView()
    {
    }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher
    {
        get;
        set;
    }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context
    {
        get;
        set;
    }

    [Inject]
    public ICDKeyModel m_cdk_model
    {
        get;
        set;
    }

    [Inject]
    public ObdaVel.Lobby.IDialogPoolManager m_manager
    {
        get;
        set;
    }

    protected override void Start()
    {
        base.Start();
        InitView();
        OnEnter();
    }

    private void InitView()
    {
        
    }

    public override void OnEnter()
    {
        base.OnEnter();
        HideDataLoading();
    }

    protected override void EnterAnimFinished()
    {
        base.EnterAnimFinished();
    }

    public void ClickFansBtn()
    {
        g_dispatcher.Dispatch(ObdaVel.Main.CDKeyEvent.EVENT_CLICK_FANS_BTN);
    }

    public void ClickVerificationBtn()
    {
        // m_IfKey is a Unity object, so this implicit bool check skips the click when the field is
        // unassigned or the object has been destroyed.
        if (m_IfKey)
        {
            string content = m_IfKey.text;
            // Only an exactly empty string counts as empty here. Text made only of spaces is still
            // dispatched as a key.
            if (content == string.Empty)
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CDKey.EmptyTips"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
            }
            else{
                // The raw text travels as the event data. The mediator then shows loading and
                // passes the text to CDKeyService.
                g_dispatcher.Dispatch(ObdaVel.Main.CDKeyEvent.EVENT_CLICK_VERIFICATION_BTN, content);
            }
        }       
    }

    /// <summary>
    /// HideDataLoading runs first so a request still in flight does not leave the indicator showing
    /// after the panel is pooled.
    /// </summary>
    public void CloseCDKeyPanel()
    {
        HideDataLoading();
        m_manager.CloseView(ObdaVel.Lobby.PoolViewType.CDKey_View);
        PlayCloseAnim();
    }
}
