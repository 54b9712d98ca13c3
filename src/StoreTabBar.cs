/*
 * Runs the store's top tab bar, where index 0 is the store tab and index 1 is the gift tab.
 * SetDefaultSelectTab picks the tab from how the gift store was entered, shows it and dispatches
 * the index. The click handlers only dispatch Event_Store_Tab_Change with their index and do not
 * switch pages themselves.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Payment;
using ObdaVel.Public;
using ObdaVel.Lobby;

/// <summary>
/// 商店顶部TabBar选项
/// </summary>
public class StoreTabBar : EventView {
    
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher         m_globalDispatcher { get; set; }
    [Inject]
    public IGiftStoreModel          m_storeModel { get; set; }

    public CommonShowPages m_pages;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 重置顶部TabBar选中状态
    /// </summary>
    public void Reset()
    {
        if (null != m_pages)
        {
            // Shows tab 0 without dispatching a tab change.
            m_pages.ShowDefaultTab(0);
        }
    }

    public void SetDefaultSelectTab()
    {
        EntryGiftStoreStatus entry = m_storeModel.GetGiftStoreEntry();
        // Any entry other than the store system opens the gift tab.
        if (entry != EntryGiftStoreStatus.Entry_StoreSystem)
        {
            m_pages.ShowDefaultTab(1);
            m_globalDispatcher.Dispatch(StoreEvent.Event_Store_Tab_Change, 1);
        }
        else
        {
            m_pages.ShowDefaultTab(0);
            m_globalDispatcher.Dispatch(StoreEvent.Event_Store_Tab_Change, 0);
        }
    }

    /// <summary>
    /// 点击商店Tab按钮
    /// </summary>
    public void OnClickStoreTab()
    {
        // A null m_pages blocks the dispatch here, even though the method does not use it.
        if (null == m_pages)
        {
            return;
        }
        m_globalDispatcher.Dispatch(StoreEvent.Event_Store_Tab_Change, 0);
    }

    /// <summary>
    /// 点击礼包Tab按钮
    /// </summary>
    public void OnClickGiftStoreTab()
    {
        if (null == m_pages)
        {
            return;
        }
        m_globalDispatcher.Dispatch(StoreEvent.Event_Store_Tab_Change, 1);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
