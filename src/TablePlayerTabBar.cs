/*
 * A tab bar view that selects the first tab of its page set when it starts; OnEnter can be called
 * again to reset the selection.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using ObdaVel.Main;
public class TablePlayerTabBar : EventView {


    public CommonShowPages m_pages ;

#region strangeIOC
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }
#endregion

    protected override void Start()
    {
        base.Start();

        OnEnter();
    }

    public void OnEnter()
    {
        SetDefaultSelectTab() ;
    }

    public void SetDefaultSelectTab()
    {
        // Does nothing when m_pages is not assigned.
        if (this.m_pages != null) 
        {
            this.m_pages.ShowDefaultTab (0);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
