/*
 * Base view that plays its legacy Animation component on entry and learns when the clip ends.
 * OnEnter adds an animation event named AnimFinishedEvent at the clip's end if none exists, plays
 * the clip and calls the overridable _HideAllView. When the event fires, an optional DOTween delay
 * runs, then EnterAnimFinished sets the finished flag and removes the event again. PlayCloseAnim
 * clears the flag and removes the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ObdaVel.UI;
using Gaple;
using ObdaVel.Main;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.impl;
using DG.Tweening;

public class ObdavelEventView : UIBaseView
{
    /// <summary>
    /// The delay is in seconds. Zero or a negative value calls EnterAnimFinished at once.
    /// </summary>
    public float EnterAnimFinishedDelayTimes;
    protected bool m_bIsEnterAnimFinished;

    public ObdavelEventView()
    {

    }

    public virtual void OnEnter()
    {
        _AddAnimEvent();
        _PlayOpenAnim();
        _HideAllView();
    }

    protected override void OnDestroy()
    {
        HideDataLoading();
        base.OnDestroy();
    }

    private void _AddAnimEvent()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        if (anim == null)
        {
            TFDebugLog.Error("ObdavelEventView::PlayEnterAnim is error, anim is null");
            return;
        }

        // The clip keeps any event added to it, so this check stops a repeated OnEnter from
        // stacking duplicate end events.
        bool bAdd = false;
        for (int i = 0; i < anim.clip.events.Length; i++)
        {
            if (anim.clip.events[i].functionName.Equals("AnimFinishedEvent"))
            {
                bAdd = true;
                break;
            }
        }

        if (!bAdd)
        {
            AnimationEvent openEvent = new AnimationEvent();
            // Placing the event at the clip's length makes it fire on the last frame.
            openEvent.time = anim.clip.length;
            openEvent.functionName = "AnimFinishedEvent";
            anim.clip.AddEvent(openEvent);
        }
    }

    private void _RemoveAnimEvent()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        if (anim == null)
        {
            TFDebugLog.Error("ObdavelEventView::PlayEnterAnim is error, anim is null");
            return;
        }

        bool bAdd = false;
        for (int i = 0; i < anim.clip.events.Length; i++)
        {
            if (anim.clip.events[i].functionName.Equals("AnimFinishedEvent"))
            {
                bAdd = true;
                break;
            }
        }

        if (bAdd && anim.clip.events.Length > 0)
        {
            // Unity returns a copy of the clip's events, so the edited list must be written back
            // through clip.events below. Only the first matching event is removed.
            List<AnimationEvent> list = new List<AnimationEvent>(anim.clip.events);
            for (int i = 0; i < anim.clip.events.Length; ++i)
            {
                AnimationEvent evt = anim.clip.events[i];

                if (evt.functionName.Equals("AnimFinishedEvent"))
                {
                    if (i >= 0 && i < list.Count)
                        list.RemoveAt(i);
                    break;
                }
            }

            anim.clip.events = list.ToArray();
        }
    }

    protected virtual void _HideAllView()
    {

    }

    private void _PlayOpenAnim()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        if (anim == null)
        {
            TFDebugLog.Error("ObdavelEventView::PlayEnterAnim is error, anim is null");
            return;
        }

        anim.Play();
    }

    public virtual void PlayCloseAnim()
    {
        m_bIsEnterAnimFinished = false;
        _RemoveAnimEvent();
    }

    /// <summary>
    /// Unity calls this by name from the added animation event, so the method name must keep
    /// matching the functionName string.
    /// </summary>
    public void AnimFinishedEvent()
    {
        if (EnterAnimFinishedDelayTimes > 0)
        {
            Sequence mySequence = DOTween.Sequence();
            // The DOTween sequence waits the interval and then calls EnterAnimFinished.
            mySequence.AppendInterval(EnterAnimFinishedDelayTimes).AppendCallback(EnterAnimFinished);
        }
        else
        {
            EnterAnimFinished();
        }
    }

    protected virtual void EnterAnimFinished()
    {
        m_bIsEnterAnimFinished = true;
        // Removing the event here lets the next OnEnter add it again cleanly.
        _RemoveAnimEvent();
    }

}
