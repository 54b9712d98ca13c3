/*
 * Registers its GameObject with PanelStackSingleton when it starts and removes it again in
 * OnDestroy. Every panel goes into the general stack, and the black-mask, full and half stacks are
 * added by flag. OnEnter repeats the registration and then raises enterDelegate.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CommonPanelManager : MonoBehaviour
{
    public UnityEvent closeDelegate;
    public UnityEvent enterDelegate;
    public bool isNeedFullPanelStack = false;
    public bool isNeedHalfPanelStack = false;
    public bool isNeedBlackMask = false;
    public bool isEnableClose = true;

    public void Start()
    {
        PanelStackSingleton.Instance.PushPanel(this.gameObject);
        if (isNeedBlackMask)
        {
            PanelStackSingleton.Instance.PushPanelWithBlackMask(this.gameObject);
        }
        if (isNeedFullPanelStack)
        {
            PanelStackSingleton.Instance.PushFullPanelToStack(this.gameObject);
        }
        if (isNeedHalfPanelStack)
        {
            PanelStackSingleton.Instance.PushHalfPanelToStack(this.gameObject);
        }
    }

    /// <summary>
    /// CommonReward's confirm handler also calls this directly, while the object still exists.
    /// </summary>
    public void OnDestroy()
    {
        PanelStackSingleton.Instance.PopPanel(this.gameObject);
        // Black-mask removal runs whatever the value of isNeedBlackMask.
        PanelStackSingleton.Instance.PopPanelWithBlackMask(this.gameObject);
        //通知panel manager reset狀態
        if (isNeedFullPanelStack)
        {
            PanelStackSingleton.Instance.PopFullPanelFromStack(this.gameObject);
        }
        if (isNeedHalfPanelStack)
        {
            PanelStackSingleton.Instance.PopHalfPanelFromStack(this.gameObject);
        }
    }

    public void OnEnter()
    {
        Start();
        if (enterDelegate != null)
        {
            enterDelegate.Invoke();
        }
    }

}
