/*
 * Tabbed help panel. goHelpChilds are the tab buttons, and goHelpChildContent holds the pages at
 * matching indices. Start calls OnEnter and then _init, which attaches a BaseTabControl, wires its
 * press, highlight and selection handlers, selects the tab in the static flag and shows the
 * matching page. Selecting a tab routes through _SelectTabCallback to OnClickHelpChild. The normal
 * and open buttons step between sibling pages, and closing returns the view to the injected pool
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.impl;
using System.Collections.Generic;

using ObdaVel.Lobby;

public class HelpPopView : EventView
{
    public GameObject[] goHelpChilds;       //帮助页面child数组
    public GameObject[] goHelpChildContent;
    /// <summary>
    /// Static, so every instance opens on the same tab. It must be a valid index in both arrays.
    /// </summary>
    public static int flag = 0;
    private GameObject goStoreHighlight = null;
    private ObdaVel.UI.BaseTabControl m_tabs = null;
    [Inject]
    public IDialogPoolManager m_manager { get; set; }
    protected override void Start()
    {
        base.Start();
        OnEnter();
    }

    public void OnEnter()
    {
        _init();
    }

    private void _init()
    {
        // Reuses an existing tab control on this object, or adds one.
        m_tabs = GetComponent<ObdaVel.UI.BaseTabControl>();
        if (m_tabs == null)
        {
            m_tabs = gameObject.AddComponent<ObdaVel.UI.BaseTabControl>();
        }
        m_tabs.PressedItemHandler = _TabPressed;
        m_tabs.HighlightItemHandler = _TabHilighted;
        m_tabs.ItemSelectedCallback = _SelectTabCallback;
        // The control receives a copy of the tab array. Indices passed to _SelectTabCallback
        // follow this order.
        m_tabs.SetItems(new List<GameObject>(goHelpChilds));
        m_tabs.SetSelectedTab(flag, true);
        DefaultShow(flag);
    }

    private void _SelectTabCallback(int index)
    {
        if (m_tabs == null || m_tabs._Items == null || index < 0 || index >= m_tabs._Items.Count)
        {
            return;
        }
        OnClickHelpChild(m_tabs._Items[index]);
    }

    private void _TabHilighted(GameObject obj, bool value)
    {
        if (null == obj || null == m_tabs || m_tabs._Items == null)
        {
            return;
        }
        _SetTabSelecdted(obj, value);
    }

    private void _TabPressed(GameObject obj, bool value)
    {
        if (obj == null)
        {
            return;
        }
        // A press always draws the tab as selected, whatever value is passed.
        _SetTabSelecdted(obj, true);
    }

    private void _SetTabSelecdted(GameObject tab, bool bIsSelected)
    {
        if (null == tab)
        {
            return;
        }
        // The tab needs at least two children: 0 is the normal look and 1 is the highlight.
        // Transform.GetChild throws on a missing index rather than returning null.
        Transform normalTable = tab.transform.GetChild(0);
        if (normalTable != null)
        {
            normalTable.gameObject.SetActive(!bIsSelected);
            if (!bIsSelected)
            {
                Image normalImage = normalTable.GetComponent<Image>();
                if (normalImage != null)
                {
                    // Restores the white tint on the normal image when the tab goes back to
                    // unselected.
                    normalImage.color = Color.white;
                }
            }
        }
        Transform highlight = tab.transform.GetChild(1);
        if (highlight != null)
        {
            highlight.gameObject.SetActive(bIsSelected);
        }
    }

    /// <summary>
    /// 设置显示逻辑
    /// </summary>
    public void DefaultShow(int ShowFlag)
    {
        foreach (GameObject go in goHelpChildContent)
        {
            // Matches by reference to the chosen page. A ShowFlag outside either array throws
            // IndexOutOfRangeException.
            if(go == goHelpChildContent[ShowFlag])
            {
                goHelpChildContent[ShowFlag].SetActive(true);
                goStoreHighlight = goHelpChilds[ShowFlag];
            }
            else
            {
                go.SetActive(false);
            }
            
        }
    }

    private void OnClickHelpChild(GameObject go)
    {
        if (go == null || goHelpChilds == null)
        {
            return;
        }
        for (int i = 0; i < goHelpChilds.Length; i++)
        {
            // Walks the tab array and indexes the pages in step, so the page array must be at
            // least as long. Clicking tab 2 leaves only page 2 active.
            goHelpChildContent[i].SetActive(goHelpChilds[i].Equals(go));
        }
    }

    /// <summary>
    /// 点击普通按钮 关闭并显示下一个
    /// </summary>
    /// <param name="go"></param>
    public void OnClickNormalBtn(GameObject go)
    {
        go.SetActive(false);
        int index = go.transform.GetSiblingIndex();
        // The next sibling is shown only if it exists. With 3 siblings, pressing the one at index
        // 2 hides it and shows nothing.
        if (index + 1 <= go.transform.parent.childCount - 1)
        {
            go.transform.parent.GetChild(index + 1).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 点击打开 关闭父节点 显示父节点的前一个节点
    /// </summary>
    /// <param name="go"></param>
    public void OnClickOpenBtn(GameObject go)
    {
        // The button sits inside a page. That page is hidden and the previous sibling page shown;
        // at index 0 the page is only hidden.
        Transform go_Parent = go.transform.parent;
        if (go_Parent != null)
        {
            go_Parent.gameObject.SetActive(false);
            int index = go_Parent.GetSiblingIndex();
            if (index - 1 >= 0)
            {
                go_Parent.parent.GetChild(index - 1).gameObject.SetActive(true);
            }
        }
    }

    public void CloseTipBoxEvent()
    {
        // Returns the panel through the pool manager by its pool type.
        m_manager.CloseView(PoolViewType.HelpPop_View);
    }

}
