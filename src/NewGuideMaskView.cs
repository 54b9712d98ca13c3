/*
 * Component added to a guide mask prefab that can switch on a text object, set its text, and
 * destroy the whole mask when NewGuideManager closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

public class NewGuideMaskView : EventView
{
    public Text showText;
    public GameObject showTextOb;

    [Inject((ContextKeys.CONTEXT_DISPATCHER))]
    public IEventDispatcher g_dispatcher { get; set; }
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Start clears both references, so from then on ShowText and SetTextObActive do nothing
        // until the fields are assigned again.
        showText = null;
        showTextOb = null;
    }

    public void SetTextObActive(bool isActive)
    {
        if (showTextOb != null)
        {
            showTextOb.SetActive(isActive);
        }
    }
    public void ShowText(string text)
    {
        if (showText != null)
        {
            SetTextObActive(true);
            showText.gameObject.SetActive(true);
            showText.text = text;
        }
    }
    public void ShowText()
    {
        if (showText != null)
        {
            SetTextObActive(true);
            showText.gameObject.SetActive(true);
        }
    }
    public void CloseMask()
    {
        // Destroys the whole mask object this component sits on, not just the component.
        Destroy(gameObject);
    }
}
