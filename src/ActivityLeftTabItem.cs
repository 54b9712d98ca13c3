/*
 * Shows one activity as a tab in a list. RefreshView stores the tab's position and the activity
 * id, and puts the title into both the normal and highlighted labels. It shows at most one of the
 * new, hot or limited badges by matching the tag value, and shows a red dot when any task has
 * award state 3. SetSelect only toggles the normal and highlighted objects, and the owning list
 * uses ActId and TabIndex to find a tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ObdaVel.Lobby;
using strange.extensions.mediation.impl;

public class ActivityLeftTabItem : EventView
{
    /// <summary>
    /// Values compared with act_Tag. None, or any value not listed, hides all three badges.
    /// </summary>
    public enum ActivityLabel
    {
        None = 0,
        New = 1,
        Hot = 2,
        Limit = 3,
    }

    private int m_Index;
    private int m_actId;
    public GameObject    m_GoNormal;
    public GameObject    m_GoHightLight;
    public Text TabNormalName;
    public Text TabHightName;

    public GameObject newTag;
    public GameObject limitTag;
    public GameObject hotTag;
    public GameObject redPointTag;

    protected override void Start()
    {
        base.Start();
    }

    public int ActId
    {
        get
        {
            return m_actId;
        }
    }

    public int TabIndex
    {
        get
        {
            return m_Index;
        }
    }

    public void SetSelect(bool bShow)
    {
        if(m_GoNormal!=null)
        {
            m_GoNormal.SetActive(!bShow);
        }

        if(m_GoHightLight!=null)
        {
            m_GoHightLight.SetActive(bShow);
        }
    }

    public void RefreshView(ActivityCenterData acData, int nIndex)
    {
        // The index is stored even when acData is null, so TabIndex is updated while ActId keeps
        // its previous value.
        m_Index = nIndex;

        if (null == acData) {
            return;
        }
        m_actId = acData.act_id;

        if(null!=TabNormalName)
        {
            TabNormalName.text = acData.act_title;
        }

        if (null != TabHightName) {
            TabHightName.text = acData.act_title;
        }

        if(newTag!=null)
        {
            // The badges are matched against one tag value, so at most one of the three can show
            // at a time.
            bool isShow = acData.act_Tag == (int)ActivityLabel.New ?true:false;
            newTag.SetActive(isShow);
        }

        if(limitTag!=null)
        {
            bool isShow = acData.act_Tag == (int)ActivityLabel.Limit ?true:false;
            limitTag.SetActive(isShow);
        }

        if(hotTag!=null)
        {
            bool isShow = acData.act_Tag == (int)ActivityLabel.Hot ?true:false;
            hotTag.SetActive(isShow);
        }

        if(redPointTag!=null)
        {
            bool isShow = isAward(acData); 
            redPointTag.SetActive(isShow);
        }
    }

    /// <summary>
    /// Returns true at the first task whose isaward equals 3. Null data, a null task list or an
    /// empty list give false.
    /// </summary>
    bool isAward(ActivityCenterData acData)
    {
        if (null == acData) {
            return false;
        }
        List<ActivityTaskData> taskList = acData.act_taskDatas;
        if (null == taskList) {
            return false;
        }
        for (int a=0; a<taskList.Count; a++) {
            ActivityTaskData data = taskList[a];
            if(data.isaward == 3) {
                return true;
            }
        }

        return false;
    }
}
