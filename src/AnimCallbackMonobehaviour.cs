/*
 * Adds an animation event at the end of a clip so that, when the clip finishes, Unity calls one of
 * this component's callback methods, which forwards a message up the hierarchy. AddFinishedEvent
 * adds nothing if the clip already has an event for the same callback, so repeated calls do not
 * stack events.
 */
using UnityEngine;

public class AnimCallbackMonobehaviour : MonoBehaviour
{
    public enum AnimCallback
    {
        DealCallback,
        PassCallback,
        PostCallback,
        CardTypeCallback,
        FinalReportCallback,
        StandUpCallback,
    }

    /// <summary>
    /// An empty cAnimName targets the Animation's default clip; any other name targets that named
    /// clip. The event time is the clip length, so the event fires at the clip's end.
    /// </summary>
    public void AddFinishedEvent(Animation anim, string cAnimName,AnimCallback level)
    {
        if (null == anim)
        {
            return;
        }

        if(cAnimName == string.Empty)
        {
            for (int i = 0; i < anim.clip.events.Length; ++i)
            {
                if (anim.clip.events[i].functionName == getFunction(level))
                {
                    return;
                }
            }
        }
        else
        {
            for (int i = 0; i < anim.GetClip(cAnimName).events.Length; ++i)
            {
                if (anim.GetClip(cAnimName).events[i].functionName == getFunction(level))
                {
                    return;
                }
            }
        }

        // 动画事件
        AnimationEvent evt = new AnimationEvent();
        evt.functionName = getFunction(level);
        if(cAnimName == string.Empty)
        {
            evt.time = anim.clip.length ;
            anim.clip.AddEvent(evt);
        }
        else
        {
            evt.time = anim.GetClip(cAnimName).length;
            anim.GetClip(cAnimName).AddEvent(evt);
        }
    }

    /// <summary>
    /// Returns the method name the event will call; it must match a public method on this
    /// component. Any unlisted value falls back to DealCallback.
    /// </summary>
    private string getFunction(AnimCallback level)
    {
        switch (level)
        {
            case AnimCallback.DealCallback: return "DealCallback";
            case AnimCallback.PassCallback: return "PassCallback";
            case AnimCallback.PostCallback: return "PostCallback";
            case AnimCallback.CardTypeCallback: return "CardTypeCallback";
            case AnimCallback.FinalReportCallback: return "FinalReportCallback";
            case AnimCallback.StandUpCallback: return "StandUpCallback";
            default: return "DealCallback";
        }
    }

    /*- 动画回调 */
    public void DealCallback()
    {
        // SendMessageUpwards calls DealFinished on components of this object and its ancestors.
        gameObject.SendMessageUpwards("DealFinished");
    }

    public void PassCallback()
    {
        gameObject.SendMessageUpwards("PassAnimFinished");
    }

    public void StandUpCallback()
    {
        gameObject.SendMessageUpwards("HideStandPlayer");
    }

    /// <summary>
    /// PostCallback and FinalReportCallback have empty bodies, so events added for them fire
    /// without effect.
    /// </summary>
    public void PostCallback()
    {

    }

    public void CardTypeCallback()
    {
        gameObject.SendMessageUpwards("CardTypeFinished");
    }

    public void FinalReportCallback()
    {

    }
}
