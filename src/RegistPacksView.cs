/*
 * Plays the registration gift-pack sequence. On start, the pack's intro range runs, then it loops
 * its idle range and reveals the claim button and guide hand. A click hides both and dispatches
 * the claim command. When the chip amount returns through the mediator, the text animates in, the
 * opening range plays, and the view closes itself once it ends. HideRegistPacks is also the
 * failure path, closing without showing chips.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;

using ObdaVel;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.Utils;
using ObdaVel.GameCfg;
using ObdaVel.DCenter;
using ObdaVel.Public;
using ObdaVel.HttpService;

using Gaple;
using Gaple.Table;

public class RegistPacksView : EventView
{
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }
    /// <summary>
    /// Set from outside. When it is null, closing skips the pool notification and only unloads the
    /// prefab.
    /// </summary>
    public DialogExitCallBack dialoExitCallBack { get; set; }

    public GameObject goRegistPacksAni;
    public GameObject goRegistPacksBtn;
    public GameObject goGuideHand;
    public Text textChipsNum;

    protected override void Start()
    {
        base.Start();
        goRegistPacksBtn.SetActive(false);
        goGuideHand.SetActive(false);
        textChipsNum.gameObject.SetActive(false);

        // The 0 to 40 range plays first. Its returned length delays the switch to the looping 40
        // to 190 range and the appearance of the button.
        float aniLength = CommonTool.PlaySpinePartAni("animation", goRegistPacksAni.transform, 0, 40);
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(aniLength).AppendCallback(delegate
        {
            CommonTool.PlaySpinePartAni("animation", goRegistPacksAni.transform, 40, 190, true);
            goRegistPacksBtn.SetActive(true);
            goGuideHand.SetActive(true);
        });
    }

    public void ClickGetRegistPacks()
    {
        // The button is hidden immediately, so it cannot be clicked again while the claim is
        // pending.
        goRegistPacksBtn.SetActive(false);
        goGuideHand.SetActive(false);
        g_dispatcher.Dispatch(RegistPacksEvent.CMD_CLICK_GET_REGIST_PACKS_BTN);

        g_dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, NoviceBehaviorEvent.EVENT_CLICK_REGISTER_PACKER);
    }

    public void ShowGetRegistPacks(int chips)
    {
        // Chips are cast to ulong for formatting. The text is set now but shown only after 0.666
        // seconds.
        textChipsNum.text = "+" + FormatUtility.GetFormatOmitChipsNum((ulong)chips);
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(0.666f).AppendCallback(delegate
        {
            textChipsNum.gameObject.SetActive(true);
            Animation animation = textChipsNum.gameObject.GetComponent<Animation>();
            if(animation)
            {
                animation.Play();
            }
            
        });

        // The 190 to 265 range runs alongside the text delay, and its length decides when the view
        // hides itself.
        float aniLength = CommonTool.PlaySpinePartAni("animation", goRegistPacksAni.transform, 190, 265);
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(aniLength).AppendCallback(HideRegistPacks);
    }

    public void HideRegistPacks()
    {
        if (dialoExitCallBack != null)
        {
            dialoExitCallBack(PoolViewType.RegisterPacks_View);
            
        }
        // The prefab is unloaded whether or not a callback was set.
        LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
    }
}
