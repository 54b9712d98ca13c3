/*
 * This steps through a three-page newbie guide. OnEnter initialises once, plays any attached
 * Animation and shows the first page. Each ConfirmBtnCallback advances the step and leaves only
 * that step's page active. Advancing past the third page sets the global wizard-finished flag and
 * unloads the view's object. The button caption is set to the next text at first init and switches
 * to the confirm text on the last page.
 */
using System.Collections.Generic;
using ObdaVel.Main;
using UnityEngine;
using UnityEngine.UI;

public class NewbieGuideView : MonoBehaviour
{
    /// <summary>
    /// The values are consecutive, so ConfirmBtnCallback advances with +1; Non precedes the first
    /// page and Finished follows the last.
    /// </summary>
    public enum StepIndex
    {
        Non = 0,
        FirstStep,
        SecondStep,
        ThirdStep,
        Finished
    }
    public GameObject m_firstStepView;
    public GameObject m_secondStepView;
    public GameObject m_thirdStepView;
    public GameObject m_confirmBtn;
    public Text m_btnTitle;
    private Dictionary<StepIndex, GameObject> m_arrViews;
    private bool m_bIsInited = false;
    private StepIndex m_nStepIndex = StepIndex.Non;
    /// <summary>
    /// The map is built lazily on first access from the three inspector fields; Non and Finished
    /// have no page entry.
    /// </summary>
    public Dictionary<StepIndex, GameObject> ArrViews
    {
        get
        {
            if (m_arrViews == null)
            {
                m_arrViews = new Dictionary<StepIndex, GameObject>();
                m_arrViews[StepIndex.FirstStep] = m_firstStepView;
                m_arrViews[StepIndex.SecondStep] = m_secondStepView;
                m_arrViews[StepIndex.ThirdStep] = m_thirdStepView;
            }
            return m_arrViews;
        }
    }
    #region Private Function
    private void _Init()
    {
        // The guard makes only the first OnEnter reset the step and the caption.
        if (m_bIsInited)
        {
            return;
        }
        m_bIsInited = true;
        m_nStepIndex = StepIndex.Non;
        m_btnTitle.text = Language.Instance.getStringWithKey("NewbieGuide.NewbieGuideNextBtn");
    }

    private void _PlayOpenView()
    {
        Animation anim = this.GetComponent<Animation>();
        if (anim != null)
        {
            anim.Play();
        }
    }

    private void _StartGuide(StepIndex stepIndex)
    {
        m_nStepIndex = stepIndex;
        List<StepIndex> indexKeyList = new List<StepIndex>(ArrViews.Keys);
        foreach(StepIndex index in indexKeyList)
        {
            // Every page is toggled, so only the page for stepIndex stays active.
            ArrViews[index].SetActive(index == stepIndex);
        }
        if (m_nStepIndex == StepIndex.ThirdStep)
        {
            m_btnTitle.text = Language.Instance.getStringWithKey("NewbieGuide.NewbiewGuideConfirmBtn");
        }
    }

    private void _GuideFinished()
    {
        AppConst.bIsWizardFinished = true;
        LoadResourcePrefabHelper.Instance().UnLoadPrfab(this.gameObject);
    }
    #endregion
    #region Event Function
    public void OnEnter()
    {
        _Init();
        _PlayOpenView();
        _StartGuide(StepIndex.FirstStep);
    }

    public void ConfirmBtnCallback()
    {
        // Example: from ThirdStep (3) the increment gives Finished (4), which ends the guide
        // instead of showing a page.
        m_nStepIndex += 1;
        if (m_nStepIndex == StepIndex.Finished)
        {
            _GuideFinished();
        }
        else
        {
            _StartGuide(m_nStepIndex);
        }
    }
    #endregion
}
