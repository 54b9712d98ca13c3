/*
 * Selects tab 0 of the assigned CommonShowPages once Start has run the base EventView setup;
 * OnEnter and SetDefaultSelectTab can be called again to reset it, and a missing m_pages makes
 * them do nothing.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

public class PersonCenterTabBar : EventView
{

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }

    public CommonShowPages m_pages;

    protected override void Start()
    {
        base.Start();
        OnEnter();
    }

    public void OnEnter()
    {
        SetDefaultSelectTab();
    }

    public void SetDefaultSelectTab()
    {
        if (m_pages != null)
        {
            m_pages.ShowDefaultTab(0);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

}
