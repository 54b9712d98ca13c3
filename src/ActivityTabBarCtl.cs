/*
 * Wires a list of ActivityLeftTab components into one tab bar. SetItems gives each tab an index
 * and points its press, click and select hooks at this controller's private handlers, which
 * forward to the public callbacks. A click marks the sender's tab selected and every other tab
 * unselected, while a select report stores the index that selectIndex returns. SetItems must run
 * before any tab is clicked or SetSelectedTab is called, since both walk m_tabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityTabBarCtl : MonoBehaviour
{
    #region Delegates
    public delegate void OnPressDelegate(GameObject sender);
    public OnPressDelegate OnPressCallBack;

    public delegate void OnClickDelegate(GameObject sender);
    public OnClickDelegate OnClickCallBack;

    public delegate void OnSelectDelegate(int index);
    public OnSelectDelegate OnSelectCallBack;
    #endregion

    /// <summary>
    /// Set only in _onSelectCallBack, and stays 0 until a tab reports a selection.
    /// </summary>
    private int m_selectIndex = 0;
    private List<ActivityLeftTab> m_tabs = new List<ActivityLeftTab>();

    void Start()
    {

    }

    public void SetItems(System.Collections.Generic.List<ActivityLeftTab> tabs)
    {
        // Keeps the caller's list itself, so later changes to that list also change the tab bar.
        m_tabs = tabs;
        for (int i = 0; i < m_tabs.Count; i++)
        {
            var item = m_tabs[i];
            item.nIndex = i;
            item.onPress = _onPressCallBack;
            item.onClick = _onClickCallBack;
            item.onSelect = _onSelectCallBack;
        }
    }

    public void SetItems(System.Collections.Generic.List<GameObject> items)
    {
        List<ActivityLeftTab> btns = new List<ActivityLeftTab>();
        for (int i = 0; i < items.Count; i++)
        {
            var btn = items[i].GetComponent<ActivityLeftTab>();
            if (btn != null)
            {
                // The index is the position in items, not in the filtered list: for [A, B without
                // ActivityLeftTab, C], C gets nIndex 2 although it is the second entry in m_tabs.
                btn.nIndex = i;
                btn.onPress = _onPressCallBack;
                btn.onClick = _onClickCallBack;
                btn.onSelect = _onSelectCallBack;
                btns.Add(btn);
            }
        }

        m_tabs = btns;
    }

    //设置选中页签
    public void SetSelectedTab(int index)
    {
        for (int i = 0; i < m_tabs.Count; i++)
        {
            var item = m_tabs[i];
            // Matches on the assigned nIndex, not the list position, so it still finds the right
            // tab when the GameObject overload skipped some items.
            if (item.nIndex == index)
            {
                item.SetSelect(true);
            }
            else
            {
                item.SetSelect(false);
            }
        }
    }

    public List<GameObject> _Items
    {
        get
        {
            // Builds a new list on each read, so adding to the returned list does not add tabs.
            List<GameObject> tabGos = new List<GameObject>();
            for (int i = 0; i < m_tabs.Count; i++)
            {
                GameObject go = m_tabs[i].gameObject;
                tabGos.Add(go);
            }
            return tabGos;
        }
    }

    #region Private Methods
    private void _onPressCallBack(GameObject sender)
    {
        if (OnPressCallBack != null)
        {
            OnPressCallBack(sender);
        }
    }
    private void _onClickCallBack(GameObject sender)
    {
        if (OnClickCallBack != null)
        {
            OnClickCallBack(sender);
        }
        // Selection is matched by GameObject identity, so a sender that is not one of the tabs
        // leaves every tab unselected.
        for (int i = 0; i < m_tabs.Count; i++)
        {
            var tab = m_tabs[i];

            if (tab.gameObject == sender)
            {
                tab.SetSelect(true);
            }
            else
            {
                tab.SetSelect(false);
            }
        }
    }
    private void _onSelectCallBack(int index)
    {
        m_selectIndex = index;
        if (OnSelectCallBack != null)
        {
            OnSelectCallBack(m_selectIndex);
        }
    }
    #endregion

    #region Property
    public int selectIndex
    {
        get { return m_selectIndex; }
    }
    #endregion
}
