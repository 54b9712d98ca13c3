/*
 * Listens on the global dispatcher for show-tips, hide-tips and active-player events. Show and
 * hide only set a flag, while the active-player handler maps the position id to a user id through
 * the table model. It shows a middle tip when that user is the local player, a panel is on the
 * panel stack and the current scene has an active dynamic object. Init and Destroy must be called
 * in pairs so the listeners do not outlive the controller.
 */
using Gaple;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Table.Rummy;
using Gaple.Table;
using strange.extensions.context.api;

public class MyPostingTipsContorller : IMyPostingTipsContorller 
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }

    [Inject]
    public ITableModel m_tableModel { get; set; }

    [Inject]
    public IUserBaseInfoModel m_userModel { get; set; }

    bool m_bIsShow = false;

    public MyPostingTipsContorller()
    {
        
    }

    public void Init()
    {
        // Removing before adding keeps a repeated Init from leaving the handlers registered twice.
        _UpdateListener(false);
        _UpdateListener(true);
    }

    public void Destroy()
    {
        _UpdateListener(false);
    }

    void _UpdateListener(bool toAdd)
    {
        m_globalDispatcher.UpdateListener(toAdd, MyPostingTipsEvent.Show_Tips, _ShowTips );
        m_globalDispatcher.UpdateListener(toAdd, MyPostingTipsEvent.Hide_Tips, _HideTips );
        m_globalDispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVTNT_ACTIVITE_PLAYER, _activityPlayer);
    }

    void _activityPlayer(IEvent evt)
    {
        if( evt.data == null)
            return;
        object[] data = evt.data as object[];
        // The event data must be an object array with the position id as an int at index 0; the id
        // is mapped from position to seat and then to user.
        int posId = (int)data[0];
        int userId = m_tableModel.GetUserIdBySeatId(m_tableModel.GetSeatIdByPosId(posId));

        UnityEngine.Transform curScene = LoadResourcePrefabHelper.Instance().GetCurScenceDynamicObj();
        if(null == curScene)
            return;

        bool show = false;
        // The scan stops at the first active child, since one active object is enough to allow the
        // tip.
        for (int i = 0; i < curScene.childCount; ++i)
        {
            if (curScene.GetChild(i).gameObject.activeSelf)
            {
                show = true;
                break;
            }
        }

        if(userId == m_userModel.GetUserId() && 
            PanelStackSingleton.Instance != null && 
            PanelStackSingleton.Instance.stackPanel.Count > 0 && show)
        {
            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.IsMinePost"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
        }
    }

    void _ShowTips()
    {
        m_bIsShow = true;
    }

    void _HideTips()
    {
        m_bIsShow = false;
    }
}
