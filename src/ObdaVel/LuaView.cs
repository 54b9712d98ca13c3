/*
 * Drives a component's entry animation through the legacy Animation component. OnEnter adds an
 * AnimFinishedEvent at the end of the clip, plays the clip and calls the _HideAllView hook. When
 * the event fires, AnimFinishedEvent waits EnterAnimFinishedDelayTimes seconds through a DOTween
 * sequence if that value is positive. It then calls EnterAnimFinished, which sets the finished
 * flag and removes the event again. Objects without an Animation component only get an error
 * logged at each step.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Gaple;
using System.Collections.Generic;

namespace ObdaVel
{
public class LuaView : MonoBehaviour
{
    public float EnterAnimFinishedDelayTimes = 0;

    protected bool m_bIsEnterAnimFinished = false;
    public LuaView()
    {

    }

    public virtual void OnEnter()
    {
        _AddAnimEvent();
        _PlayOpenAnim();
        _HideAllView();

    }

	/// <summary>
	/// The search prevents a second finish event from being added when OnEnter runs again on the
	/// same clip.
	/// </summary>
	private void _AddAnimEvent()
	{
		Animation tAnim = gameObject.GetComponent<Animation>();
		if(tAnim == null)
		{
			TFDebugLog.Error("ObdavelEventView::PlayEnterAnim is error, anim is null");
			return;
		}

		bool bHaveEvent = false;
		for(int i = 0; i < tAnim.clip.events.Length; i++)
		{
			if(tAnim.clip.events[i].functionName.Equals("AnimFinishedEvent"))
			{
				bHaveEvent = true;
				break;
			}
		}

		if(!bHaveEvent)
		{
			AnimationEvent animEvent = new AnimationEvent();
			// Placing the event at the clip's length makes it fire as the clip ends.
			animEvent.time = tAnim.clip.length;
			animEvent.functionName = "AnimFinishedEvent";
			tAnim.clip.AddEvent(animEvent);
		}
	}

    /// <summary>
    /// Removes only the first AnimFinishedEvent. The rebuilt array is assigned back to clip.events,
    /// because that property is replaced as a whole.
    /// </summary>
    private void _RemoveAnimEvent()
    {
        Animation tAnim = gameObject.GetComponent<Animation>();
        if (tAnim == null)
        {
            TFDebugLog.Error("ObdavelEventView::PlayEnterAnim is error, anim is null");
            return;
        }

        bool bHaveEvent = false;
        for (int i = 0; i < tAnim.clip.events.Length; i++)
        {
            if (tAnim.clip.events[i].functionName.Equals("AnimFinishedEvent"))
            {
                bHaveEvent = true;
                break;
            }
        }

        if (bHaveEvent && tAnim.clip.events.Length > 0)
        {
            List<AnimationEvent> animatioEvents = new List<AnimationEvent>(tAnim.clip.events);
            for (int i = 0; i < tAnim.clip.events.Length; i++)
            {
                AnimationEvent aninEvent = tAnim.clip.events[i];
                if (aninEvent.functionName.Equals("AnimFinishedEvent"))
                {
                    if(i >= 0 && i < animatioEvents.Count)
                    {
                        animatioEvents.RemoveAt(i);
                    }
                    break;
                }
            }
            tAnim.clip.events = animatioEvents.ToArray();
        }
    }

    protected virtual void _HideAllView()
    {
        
    }

    private void _PlayOpenAnim()
	{
		Animation tAnim = gameObject.GetComponent<Animation>();
		if(tAnim == null)
		{
			TFDebugLog.Error("ObdavelEventView::PlayEnterAnim is error, anim is null");
			return;
		}
		tAnim.Play();
	}

    /// <summary>
    /// Clears the finished flag and takes the finish event off the clip.
    /// </summary>
    public virtual void PlayCloseAnim()
    {
        m_bIsEnterAnimFinished = false;
        _RemoveAnimEvent();
    }

	/// <summary>
	/// Unity invokes this method by name from the animation event. A delay of 0.5 runs
	/// EnterAnimFinished half a second after the clip ends, while zero or a negative value runs it
	/// at once.
	/// </summary>
	public void AnimFinishedEvent()
	{
        if(EnterAnimFinishedDelayTimes > 0)
        {
            Sequence s = DOTween.Sequence();
            s.AppendInterval(EnterAnimFinishedDelayTimes).AppendCallback(EnterAnimFinished);
        }
        else
        {
            EnterAnimFinished();
        }
	}

    protected virtual void EnterAnimFinished()
    {
        m_bIsEnterAnimFinished = true;
        _RemoveAnimEvent();
    }
}
}
