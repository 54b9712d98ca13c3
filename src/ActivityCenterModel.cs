/*
 * Keeps the activity center's state in memory: the activity list, task lists per activity id, and
 * pending play-poker progress entries per id. The activity list stays null until SetActivityDatas,
 * AddActivityDatas or ClearActivityData creates it. GetActivityData guards against null, but
 * GetActivityDataById and UpdateActivityData use the list directly and need one of those calls
 * first. Progress entries are replaced as a batch, removed one id at a time, and drained by
 * GetActPlayPokerProgressDatas.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivityCenterModel : IActivityCenterModel
{
    public List<ActivityCenterData> m_arrActivityDatas;
    /// <summary>
    /// Task lists keyed by act_id; a key keeps its list even after SetActivityTaskDatas empties it.
    /// </summary>
    public Dictionary<int, List<ActivityTaskData>> m_arrStageDatas;
    /// <summary>
    /// Null until SetActPlayPokerProgressDatas or ClearActivityPlayPokerProgressDatas creates it;
    /// Clear does not touch it.
    /// </summary>
    private Dictionary<int, ActivityCenterPlayPokerProgressData> m_dicPlayPokerProgress;


    public ActivityCenterModel()
    {
        m_arrActivityDatas = null;
        m_arrStageDatas = new Dictionary<int, List<ActivityTaskData>>();
    }

    public List<ActivityCenterData> GetAllActivityData()
    {
        return this.m_arrActivityDatas;
    }

    public ActivityCenterData GetActivityData(int nIndex)
    {
        // A negative or out-of-range index returns null instead of throwing; index 3 on a
        // three-item list gives null.
        if (m_arrActivityDatas == null || nIndex < 0 || nIndex >= m_arrActivityDatas.Count)
        {
            return null;
        }

        return this.m_arrActivityDatas[nIndex];
    }

    /// <summary>
    /// Linear scan that returns the first entry with a matching act_id.
    /// </summary>
    public ActivityCenterData GetActivityDataById(int actId)
    {
        for (int i = 0; i < m_arrActivityDatas.Count; i++)
        {
            ActivityCenterData tmp = m_arrActivityDatas[i];
            if (tmp.act_id == actId)
            {
                return tmp;
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces the first match in place, keeping its position; an unknown id returns false and
    /// nothing is added.
    /// </summary>
    public bool UpdateActivityData(ActivityCenterData data)
    {
        for (int i = 0; i < m_arrActivityDatas.Count; i++)
        {
            ActivityCenterData tmp = m_arrActivityDatas[i];
            if (tmp.act_id == data.act_id)
            {
                m_arrActivityDatas[i] = data;
                return true;
            }
        }

        return false;
    }

    public bool GetActivityTaskData(int nActId, int nStepId, out ActivityTaskData info)
    {
        if (m_arrStageDatas == null || !m_arrStageDatas.ContainsKey(nActId))
        {
            info = null;
            return false;
        }

        // Returns the first task whose step_id matches, so with repeated step ids the later ones
        // are never returned.
        foreach (ActivityTaskData item in m_arrStageDatas[nActId])
        {
            if (item.step_id == nStepId)
            {
                info = item;
                return true;
            }
        }

        info = null;
        return false;
    }

    public int GetActivityTaskCount(int nActId)
    {
        if (m_arrStageDatas == null || !m_arrStageDatas.ContainsKey(nActId))
        {
            return 0;
        }

        return m_arrStageDatas[nActId].Count;
    }

    public void AddActivityTaskData(int nActId, ActivityTaskData data)
    {
        if (m_arrStageDatas == null)
        {
            return;
        }

        if (!m_arrStageDatas.ContainsKey(nActId))
        {
            // The list is created on first use, and data is added without checking for an existing
            // step_id.
            m_arrStageDatas[nActId] = new List<ActivityTaskData>();
        }

        m_arrStageDatas[nActId].Add(data);
    }

    public void SetActivityTaskDatas(int nActId, List<ActivityTaskData> datas)
    {
        if (m_arrStageDatas == null || datas == null)
        {
            return;
        }

        // 创建阶段任务列表
        if (m_arrStageDatas.ContainsKey(nActId))
        {
            // The existing list is emptied rather than removed, so an empty datas leaves the id
            // mapped to an empty list.
            m_arrStageDatas[nActId].Clear();
        }

        for (int i = 0; i < datas.Count; i++)
        {
            AddActivityTaskData(nActId, datas[i]);
        }
    }

    public void SetActivityDatas(List<ActivityCenterData> datas)
    {
        // List.Equals compares references, so passing the model's own list is ignored; clearing it
        // first would empty the source before the copy.
        if (datas == null || datas.Equals(m_arrActivityDatas))
            return;

        if (m_arrActivityDatas == null)
        {
            m_arrActivityDatas = new List<ActivityCenterData>();
        }
        m_arrActivityDatas.Clear();

        // Elements are copied into the model's list, so later changes to the caller's list do not
        // affect the model.
        for (int i = 0; i < datas.Count; i++)
        {
            m_arrActivityDatas.Add(datas[i]);
        }
    }

    public void AddActivityDatas(ActivityCenterData data)
    {
        if (m_arrActivityDatas == null)
        {
            m_arrActivityDatas = new List<ActivityCenterData>();
        }
        m_arrActivityDatas.Add(data);
    }

    public void SetActPlayPokerProgressDatas(Dictionary<int, ActivityCenterPlayPokerProgressData> arrDatas)
    {
        // Null or empty input is ignored and leaves any earlier entries in place rather than
        // clearing them.
        if (arrDatas == null || arrDatas.Count == 0)
            return;

        if (m_dicPlayPokerProgress != null)
        {
            m_dicPlayPokerProgress.Clear();
        }

        // Copying into a new dictionary keeps the model separate from the caller's dictionary.
        m_dicPlayPokerProgress = new Dictionary<int, ActivityCenterPlayPokerProgressData>(arrDatas);
    }

    public void CheckActPlayPokerProgressDatas(int actId)
    {
        if (m_dicPlayPokerProgress == null)
            return;

        ActivityCenterPlayPokerProgressData progressData = null;
        if (m_dicPlayPokerProgress.TryGetValue(actId, out progressData))
        {
            // Dropping the id means a later GetActPlayPokerProgressDatas no longer returns it.
            m_dicPlayPokerProgress.Remove(actId);
        }
    }

    /// <summary>
    /// Drains the entries: it returns all current values and empties the dictionary, so a second
    /// call gets an empty list. Null means the dictionary was never created.
    /// </summary>
    public List<ActivityCenterPlayPokerProgressData> GetActPlayPokerProgressDatas()
    {
        if (m_dicPlayPokerProgress == null)
            return null;

        List<ActivityCenterPlayPokerProgressData> arrProgressDatas = new List<ActivityCenterPlayPokerProgressData>();
        var enumerator = m_dicPlayPokerProgress.GetEnumerator();
        while (enumerator.MoveNext())
        {
            KeyValuePair<int, ActivityCenterPlayPokerProgressData> pair = enumerator.Current;
            arrProgressDatas.Add(pair.Value);
        }

        m_dicPlayPokerProgress.Clear();

        return arrProgressDatas;
    }

    public void ClearActivityPlayPokerProgressDatas()
    {
        if (m_dicPlayPokerProgress == null)
        {
            m_dicPlayPokerProgress = new Dictionary<int, ActivityCenterPlayPokerProgressData>();
        }

        m_dicPlayPokerProgress.Clear();
    }

    public void ClearActivityData()
    {
        if (m_arrActivityDatas == null)
        {
            m_arrActivityDatas = new List<ActivityCenterData>();
        }
        m_arrActivityDatas.Clear();
    }

    /// <summary>
    /// Empties the activity and task collections but leaves the play-poker progress entries
    /// untouched.
    /// </summary>
    public void Clear()
    {
        if (m_arrActivityDatas != null)
        {
            m_arrActivityDatas.Clear();
        }

        if (m_arrStageDatas != null)
        {
            m_arrStageDatas.Clear();
        }
    }
}
