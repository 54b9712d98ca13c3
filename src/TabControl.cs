/*
 * Moves a light indicator object onto the selected tab widget and reports the selected index
 * through m_evt once the move ends. MakeTab copies the widget list, stores the light and type, and
 * hooks onTabBtnClicked onto each widget. A click finds the widget's index and calls SkipTab
 * unless that tab is already current. SkipTab kills any running tween before starting a new one,
 * so a killed move never reaches its completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 控制tab切换
/// </summary>
public class TabControl : MonoBehaviour
{
    private System.Collections.Generic.List<GameObject> m_arrWidghts = null;
    private GameObject m_light = null;
    /// <summary>
    /// Defaults to 0, so clicking the first widget before any SkipTab call is treated as already
    /// current and ignored.
    /// </summary>
    private int m_nCurIndex;
    private DG.Tweening.Tween m_tween = null;

    public delegate void OnTabEvent(int i);

    // tab类型
    public enum TabType {
        Slider,
        Hilight,
    }

    /// <summary>
    /// 显示灯管类型
    /// </summary>
    public TabType m_type;

    /// <summary>
    /// 切换tab事件
    /// </summary>
    public OnTabEvent m_evt = null;

    public void Awake()
    {
    }

    public void MakeTab(System.Collections.Generic.List<GameObject> arrWidghts, GameObject light, TabType type = TabType.Hilight)
    {
        if (null == light)
        {
            // Returning here keeps the previous widget list, light and click handlers unchanged.
            return;
        }
        if (null == m_arrWidghts)
        {
            m_arrWidghts = new System.Collections.Generic.List<GameObject>();
        }
        // The widgets are copied into this object's own list, so later changes to the caller's
        // list do not change which tabs respond.
        m_arrWidghts.Clear();
        for (int i = 0; i < arrWidghts.Count; ++i)
        {
            m_arrWidghts.Add(arrWidghts[i]);
        }
        m_type = type;
        m_light = light;
        InitTabBtns();
    }

    public void SetType(TabType type)
    {
        m_type = type;
    }

    public void SetCallback(OnTabEvent evt)
    {
        m_evt = evt;
    }

    private void InitTabBtns()
    {
        if (null == m_arrWidghts || m_arrWidghts.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < m_arrWidghts.Count; ++i)
        {
            // Assigned with = rather than +=, binding the click to this control's handler.
            ClickListenerEvent.Get(m_arrWidghts[i]).onClick = onTabBtnClicked;
        }
    }

    private void onTabBtnClicked(GameObject tab)
    {
        if (null == tab || null == m_light)
        {
            return;
        }
        // A widget not found in the list leaves idx at -1, which SkipTab rejects by its range
        // check.
        int idx = -1;
        for (int i = 0; i < m_arrWidghts.Count; i++)
        {
            if (m_arrWidghts[i] == tab)
            {
                idx = i;
                break;
            }
        }
        if (m_nCurIndex == idx)
        {
            return;
        }
        SkipTab(idx);
    }
    /// <summary>
    /// 切换tab
    /// </summary>
    /// <param name="nIndex">按钮下标</param>
    public void SkipTab(int nIndex)
    {
        if (null == m_arrWidghts || nIndex < 0 || nIndex >= m_arrWidghts.Count)
        {
            return;
        }
        m_nCurIndex = nIndex;
        if (null != m_tween)
        {
            m_tween.Kill();
            m_tween = null;
        }
        m_light.SetActive(true);
        // Hilight moves the light in zero seconds, while Slider glides it over 0.2 seconds; both
        // still finish through OnComplete.
        var time = m_type == TabType.Hilight ? 0.0f : 0.2f;
        // 播放灯管动画
        m_tween = m_light.transform.DOLocalMove(m_arrWidghts[nIndex].transform.localPosition, time
            ).OnComplete(() =>
        {
            // 回调
            if (null != m_evt)
            {
                // Reads m_nCurIndex when the move completes, which is the index this tween was
                // started for, since any newer switch kills this tween first.
                m_evt(m_nCurIndex);
            }
            // Clearing the reference keeps the next SkipTab from killing a tween that has already
            // finished.
            m_tween = null;
        });
    }
}
