/*
 * Links the activity center view to its model and HTTP service, and keeps the scene badges up to
 * date. OnRegister subscribes to events from the context dispatcher and from the view's own
 * dispatcher, and OnRemove unsubscribes them. When the view opens, it shows tips and a loading
 * indicator and requests activity data. The view is filled only after both the enter animation and
 * the data reply have arrived. Hide-new requests go out only for activities flagged new, and the
 * reply clears that flag. Closing resets the gate flags, scans all tasks for claimable awards and
 * publishes the badge state for the current scene.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using Gaple;
using ObdaVel;
using ObdaVel.DCenter;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.Lobby;

/// <summary>
/// The injection framework sets the view, model and scene status before OnRegister runs, so the
/// listener setup can already use m_view.
/// </summary>
public class ActivityCenterMediator : EventMediator
{
    [Inject]
    public ActivityCenterView m_view { get; set; }

    [Inject]
    public IActivityCenterModel m_model { get; set; }

    [Inject]
    public ISceneStatus m_sceneStatus { get; set; }

    /// <summary>
    /// The view is filled only after both the enter animation and the data reply have arrived,
    /// whichever comes first. Both flags are reset on close.
    /// </summary>
    private bool m_bEnterAnimFinish;
    private bool m_bDataRep;

    public override void OnRegister()
    {
        base.OnRegister();

        // The same method with toAdd false runs in OnRemove, so each listener added here is
        // removed with the same handler.
        this._UpdateListener(true);
    }

    public override void OnRemove()
    {
        base.OnRemove();

        this._UpdateListener(false);
        // Leaving the screen also recomputes the badges, the same as the explicit check request.
        this._ClosedView();
    }

    private void _UpdateListener(bool toAdd)
    {
        // The first six listeners are on the context-wide dispatcher, and the last four are on the
        // view's own dispatcher, which carries the UI's requests.
        dispatcher.UpdateListener(toAdd, ActivityCenterEvent.Event_Set_Select_Tab, this._SetSelectTab);
        dispatcher.UpdateListener(toAdd, ActivityCenterEvent.Event_Response_Activity_List, this._OnActivityListResp);
        dispatcher.UpdateListener(toAdd, ActivityCenterEvent.Event_Refresh_View, this._OnActivityDataRep);
        dispatcher.UpdateListener(toAdd, ActivityCenterEvent.Event_Refresh_Task_Item, this._UpdateTaskItem);
        dispatcher.UpdateListener(toAdd, ActivityCenterEvent.Event_Close_View, this._CloseView);
        dispatcher.UpdateListener(toAdd, ActivityCenterEvent.Event_Response_Activity_Hide_New, this._OnHideNew);

        m_view.dispatcher.UpdateListener(toAdd, ActivityCenterEvent.CMD_Request_Hide_New, this._RequestHideNew);
        m_view.dispatcher.UpdateListener(toAdd, ActivityCenterEvent.CMD_Opened_View, this._OpenedView);
        // A badge check request from the view takes the same path as OnRemove, so it also clears
        // both gate flags and hides the tips.
        m_view.dispatcher.UpdateListener(toAdd, ActivityCenterEvent.CMD_Check_Red_Point, this._ClosedView);
        m_view.dispatcher.UpdateListener(toAdd, m_view.EnterAnimFinishEvent, this._EnterAnimFinish);
    }

    private void CloseView()
    {
        m_view.PlayCloseAnim();
    }

    private void _RequestHideNew(IEvent evt)
    {
        if (evt == null)
        {
            TFDebugLog.Error("evt = null");
            return;
        }

        if (evt.data == null)
        {
            TFDebugLog.Error("evt.data = null");
            return;
        }

        // The payload is unboxed as an int activity id, and any other payload type throws here.
        int activityId = (int)evt.data;
        ActivityCenterData data = m_model.GetActivityDataById(activityId);

        // Throws if the id is not in the model, because the lookup returns null.
        if (data.act_isNew)
        {
            // The local act_isNew flag is not touched here; it is cleared only in _OnHideNew.
            Singleton<ActivityCenterHttpService>.Instance.RequestHideNew(activityId);
        }
    }

    private void _OnHideNew(IEvent evt)
    {
        if (evt == null)
        {
            TFDebugLog.Error("evt = null");
            return;
        }

        if (evt.data == null)
        {
            TFDebugLog.Error("evt.data = null");
            return;
        }

        int activityId = (int)evt.data;

        // A negative id is ignored. An unknown non-negative id will throw on the null lookup
        // below.
        if (activityId < 0)
            return;

        ActivityCenterData data = m_model.GetActivityDataById(activityId);

        // Once act_isNew and act_Tag are cleared and written back, a second reply for the same id
        // skips the update but still refreshes the tab.
        if (data.act_isNew)
        {
            data.act_isNew = false;
            data.act_Tag = 0;
            m_model.UpdateActivityData(data);
        }

        m_view.RefreshLeftTabItem(activityId, data);
    }

    private void _OpenedView(IEvent payload)
    {
        // The tips and loading indicator are shown before the request goes out; the list response
        // or the refresh event hides the loading indicator again.
        this.dispatcher.Dispatch(MyPostingTipsEvent.Show_Tips);
        m_view.ShowDataLoading();
        Singleton<ActivityCenterHttpService>.Instance.RequestActivityData();
    }

    private void _CloseView(IEvent payload)
    {
        m_view.PlayCloseAnim();
    }

    private void _SetSelectTab(IEvent evt)
    {
        if (evt == null || evt.data == null)
        {
            TFDebugLog.Error("_SetSelectTab|param is null");
            return;
        }

        var id = (int)evt.data;
        m_view.SetSelectTab(id);
    }

    private void _EnterAnimFinish()
    {
        m_bEnterAnimFinish = true;
        this._RefreshView();
    }

    private void _OnActivityListResp(IEvent evt)
    {
        m_view.HideDataLoading();
    }

    private void _OnActivityDataRep()
    {
        m_bDataRep = true;
        m_view.HideDataLoading();

        _RefreshView();
    }

    private void _RefreshView()
    {
        // Example: if data arrives first, _OnActivityDataRep sets m_bDataRep and returns here, and
        // the later _EnterAnimFinish call passes the gate and fills the view. Once both flags are
        // set, every further refresh event refills the view.
        if (m_bEnterAnimFinish == false || m_bDataRep == false)
            return;

        // The data arrived, so the pending request countdown timer is dropped.
        TimerManager.Instance.UnRegister("ActivityRequestDataCountDown");

        List<ActivityCenterData> tmpDatas = m_model.GetAllActivityData();
        m_view.RefreshView(tmpDatas);
    }

    private void _UpdateTaskItem(IEvent payload)
    {
        // The payload must be an object array holding the event id, then the task.
        object[] tmpData = payload.data as object[];
        var actId = (int)tmpData[0];
        var data = tmpData[1] as ActivityTaskData;

        m_view.UpdateTaskItem(actId, data);
    }

    private void _ClosedView()
    {
        m_bEnterAnimFinish = false;
        m_bDataRep = false;

        // Resetting the flags first makes a reopened view wait again for both the animation and a
        // fresh data reply.
        bool tmpBool = _CheckRedPoint();
        _UpdateSceneRedPoint(tmpBool);

        // This hides the tips shown in _OpenedView.
        this.dispatcher.Dispatch(MyPostingTipsEvent.Hide_Tips);
    }

    private void _UpdateSceneRedPoint(bool bIsShow)
    {
        // This static flag is set in every scene. Badge events are sent only in the lobby and at
        // the table.
        ChestItemData.isActivityAwardReady = bIsShow;

        // In any scene other than the lobby or the table, only the static flag changes.
        if (m_sceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
        {
            UserCommonMsgNotifyType eType = UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE;

            RedPointData pointData = new RedPointData();
            pointData.bShow = bIsShow;
            pointData.eType = (int)eType;
            this.dispatcher.Dispatch(LobbyEvent.CMD_UPDATE_RED_POINT, pointData);
            this.dispatcher.Dispatch(ChestEvent.EVENT_AVTIVITY_CENTER_REDPOINT_STATE, bIsShow);
        }
        else if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE)
        {
            this.dispatcher.Dispatch(ChestEvent.EVENT_AVTIVITY_CENTER_REDPOINT_STATE, bIsShow);
        }
    }

    private bool _CheckRedPoint()
    {
        List<ActivityCenterData> tmpDatas = m_model.GetAllActivityData();
        if (tmpDatas == null)
        {
            // A null list counts as nothing claimable, but unlike an empty list it returns before
            // any badge is removed.
            return false;
        }

        bool tmpIsHasHadAward = false;
        for (int i = 0; i < tmpDatas.Count; i++)
        {
            ActivityCenterData data = tmpDatas[i];
            List<ActivityTaskData> taskDatas = data.act_taskDatas;
            if (taskDatas != null)
            {
                for (int j = 0; j < taskDatas.Count; j++)
                {
                    var isaward = taskDatas[j].isaward;
                    // The scan does not stop at the first match, and the result is true if any
                    // task of any activity has HaveAward.
                    if (isaward == (int)ActivityTaskData.ActivityIsAward.HaveAward)
                    {
                        tmpIsHasHadAward = true;
                    }
                }
            }
        }

        // Badges are removed only when no task is claimable. When a task is claimable they are
        // left as they are, and visibility goes out through the returned value.
        if (tmpIsHasHadAward == false)
        {
            Singleton<RedPointHelper>.Instance.RemoveRedPoint(UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE);
            Singleton<RedPointHelper>.Instance.RemoveRedPoint(UserCommonMsgNotifyType.USER_NEW_ACTIVITY_AWARD);
            Singleton<RedPointHelper>.Instance.RemoveRedPoint(UserCommonMsgNotifyType.USER_HAS_NEW_ACTIVITY);
        }

        return tmpIsHasHadAward;
    }
}
