/*
 * Runs the in-table novice guide. It listens for EVEVT_SHOW_TABLE_GUIDANCE only if, at register
 * time, the environment model holds at least one guide record. ProGuide takes a stGuideEventData.
 * It drops the event while a tip window is active (except for seat, award and out-card steps) or
 * while the table is trusteed. Otherwise it either runs the oldest deferred callback, or, for an
 * unfinished step, opens a 5-second window, shows that step's tip or effect, marks the step
 * finished and reports it over HTTP. Each tip is spawned from a prefab and placed at the anchor
 * TableGuideMgrView returns for its step.
 */
using Gaple;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;
using ObdaVel.Http;
using ObdaVel.Main;
using ObdaVel.Table.Rummy;
using UnityEngine;

public class TableGuideMgrMediator : EventMediator
{
    [Inject]
    public TableGuideMgrView m_view { get; set; }

    [Inject]
    public IMainEnviromentModel mainEnviromentModel { get; set; }

    [Inject]
    public Gaple.Table.ITableState tableState { get; set; }

    /// <summary>
    /// A first-in, first-out queue: WaitForNextTime appends to it, and each isDoWaitForFree event
    /// takes at most one entry from the front.
    /// </summary>
    public List<Callback> waitForGuideCallbacks = new List<Callback>();

    public List<Callback> sequenCallbacks = new List<Callback>();

    /// <summary>
    /// In seconds; used both as the tip's display time and as the length of the busy window in
    /// WaitForGuideEnd.
    /// </summary>
    public const float k_TipsAliveTime = 5;

    /// <summary>
    /// True while a WaitForGuideEnd window is open. OnSeatPos clears it early.
    /// </summary>
    private bool m_IsInGuide;

    public override void OnRegister()
    {
        base.OnRegister();
        if (mainEnviromentModel.cSGuideData != null
            && mainEnviromentModel.cSGuideData.CSGuideOnes != null 
            && mainEnviromentModel.cSGuideData.CSGuideOnes.Count > 0)
        {
            UpdateListener(true);
        }
    }

    public override void OnRemove()
    {
        base.OnRemove();
        // Removing a listener that was never added (when there are no guide records) is harmless
        // for the dispatcher.
        UpdateListener(false);
    }

    void UpdateListener(bool toAdd)
    {
        dispatcher.UpdateListener(toAdd, MainEvent.EVEVT_SHOW_TABLE_GUIDANCE, ProGuide);
    }

    void OnShowText(IEvent ev)
    {
        TableGuideView.stShowGuide cfg = ev.data as TableGuideView.stShowGuide;
        GameObject go = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.TableGuiderName, PrefabName.TableGuiderPath, ResourceType.Dynamic, true);
        TableGuideView guide = go.GetComponent<TableGuideView>();
        guide.ShowGuideText(cfg);
    }

    /// <summary>
    /// For example, during a window a GetCard event returns true and is dropped, while an OutCard
    /// event goes on.
    /// </summary>
    bool IsNeedWaitEnd(GuideEventType guideEventType)
    {
        return m_IsInGuide && (guideEventType != GuideEventType.SeatPos
            && guideEventType != GuideEventType.GetAward
            && guideEventType != GuideEventType.OutCard);
    }

    public void ProGuide(IEvent evt)
    {
        stGuideEventData data = evt.data as stGuideEventData;

		if (IsNeedWaitEnd (data.eventType) || tableState.IsTrusteed) {
			return;
		}

        // These events skip IsNeedGuide and SetNotNeedGuide. They only run the front queued
        // callback and open a new window for it.
        if (data.isDoWaitForFree)
        {
            var clbs = waitForGuideCallbacks;
            if (clbs.Count > 0)
            {
                Callback cb = clbs[0];
                if (cb != null)
                {
                    StartCoroutine(WaitForGuideEnd(k_TipsAliveTime));
                    cb();
                    clbs.RemoveAt(0);
                }
            }
            return;
        }
        if (!IsNeedGuide(data.eventType))
        {
            return;
        }
        // The window opens before the switch, so an OutCard event that returns early below still
        // leaves m_IsInGuide set for 5 seconds.
        StartCoroutine(WaitForGuideEnd(k_TipsAliveTime));
        // The callback runs once and is then cleared. OtherPlayerInfo keeps its callback so that
        // OnOtherPlayerInfo can run it later from the queue.
        if (data.callback != null && data.eventType != GuideEventType.OtherPlayerInfo)
        {
            data.callback();
            data.callback = null;
        }
        switch (data.eventType)
        {
            case GuideEventType.SeatPos:
                OnSeatPos(data);
                break;
            case GuideEventType.TableState:
                OnTableState(data);
                break;
            case GuideEventType.GetCard:
                OnGetCard(data);
                break;
            case GuideEventType.OutCard:
			//摸牌引导完成后才执行出牌引导
			if (IsGuideFinished(GuideEventType.GetCard) == false) {
				return;

			}
                OnOutCard(data);
                break;
            case GuideEventType.Declare:
                OnDeclare(data);
                break;
            case GuideEventType.BuildCard:
                OnBuildCard(data);
                break;
            // These two steps are only queued, but the SetNotNeedGuide below still marks them
            // finished now; their actions run only when an isDoWaitForFree event arrives.
            case GuideEventType.OtherPlayerInfo:
                // 这里需要等到出牌引导结束，再继续出牌完成之后的动作。
                WaitForNextTime(GuideEventType.OtherPlayerInfo, () =>
                {
                    OnOtherPlayerInfo(data);
                });
                break;
            case GuideEventType.GetAward:
                WaitForNextTime(GuideEventType.GetAward, delegate 
                {
                    OnGetAward(data);
                });
                break;
        }
        // Marks every record of this type as finished and sends one finish request.
        SetNotNeedGuide(data.eventType);
    }

    /// <summary>
    /// A step with no record counts as finished, so OutCard is not blocked when there is no GetCard
    /// record. IsNeedGuide treats a missing record the other way, as not needed.
    /// </summary>
    bool IsGuideFinished(GuideEventType guideEventType)
    {
        List<stCSGuideOne> result = mainEnviromentModel.cSGuideData.CSGuideOnes;
        for (int i = 0; i < result.Count; i++)
        {
            if (result[i].eventType == guideEventType)
            {
                return result[i].isFinished;
            }
        }
        return true;
    }

    void AddToSequen(Callback callback)
    {
        sequenCallbacks.Add(callback);
    }

    /// <summary>
    /// Appends to the queue in arrival order. The type argument has no effect on order or matching.
    /// </summary>
    void WaitForNextTime(GuideEventType guideEventType, Callback callback)
    {
        waitForGuideCallbacks.Add(callback);
    }

    void OnGetAward(stGuideEventData data)
    {
        ShowTips( new TableGuideView.stShowGuide 
        {
            guideEventType = GuideEventType.GetAward,
            textType = TableGuideView.TextType.Left,
            pos = new Vector3(-520, 0, 0),
            timespan = k_TipsAliveTime,
            text = Language.Instance.getStringWithKey("UserGuide.GetAward"),
        });
    }

    void OnOtherPlayerInfo(stGuideEventData data)
    {
        if (data.callback != null)
        {
            data.callback();
        }
    }

    void OnBuildCard(stGuideEventData data)
    {
        ShowTips(new TableGuideView.stShowGuide
        {
            guideEventType = GuideEventType.BuildCard,
            textType = TableGuideView.TextType.Left,
            pos = new Vector3(-520, -150, 0),
            timespan = k_TipsAliveTime,
            text = Language.Instance.getStringWithKey("UserGuide.BuildCard"),
        });
    }

    void OnDeclare(stGuideEventData data)
    {
        ShowTips(new TableGuideView.stShowGuide
        {
             guideEventType = GuideEventType.Declare,
            textType = TableGuideView.TextType.Bottom,
            pos = new Vector3(300, -150, 0),
            timespan = k_TipsAliveTime,
            text = Language.Instance.getStringWithKey("UserGuide.Declare"),
        });
    }

    void OnTableState(stGuideEventData data)
    {
		
    }

    void OnGetCard(stGuideEventData data)
    {
        ShowTips(new TableGuideView.stShowGuide
        {
             guideEventType = GuideEventType.GetCard,
            textType = TableGuideView.TextType.Bottom,
            pos = new Vector3(0, 200, 0),
            timespan = k_TipsAliveTime,
            text = Language.Instance.getStringWithKey("UserGuide.GetCard")
        });
    }

    void OnGetCardFromPool(stGuideEventData data)
    {
        ShowTips(new TableGuideView.stShowGuide
        {
            textType = TableGuideView.TextType.Bottom,
            pos = new Vector3(0, 200, 0),
            timespan = k_TipsAliveTime,
            text = Language.Instance.getStringWithKey("UserGuide.GetCardFromPool")
        });
    }

    void OnOutCard(stGuideEventData data)
    {
        ShowTips(new TableGuideView.stShowGuide
        {
            guideEventType = GuideEventType.OutCard,
            textType = TableGuideView.TextType.Bottom,
            pos = new Vector3(300, -150, 0),
            timespan = k_TipsAliveTime,
            text = Language.Instance.getStringWithKey("UserGuide.DropCard"),
        });
        dispatcher.Dispatch(HandCardCtrlEvent.EVENT_SHOW_GUIDE_OUT_CARD_EFX,true);
    }

    /// <summary>
    /// Clears the busy flag at once, so later steps are not blocked by the window ProGuide just
    /// opened. That coroutine still sets the flag false again after 5 seconds.
    /// </summary>
    void OnSeatPos(stGuideEventData data)
    {
        dispatcher.Dispatch(SeatCtrlEvent.EVENT_PLAY_HEAD_GUIDE_ANIME);
        m_IsInGuide = false;
    }

    /// <summary>
    /// Returns false when there is no guide data or no record for the type, so such events do
    /// nothing.
    /// </summary>
    bool IsNeedGuide(GuideEventType guideEventType)
    {
        if (mainEnviromentModel.cSGuideData != null)
        {
            foreach (stCSGuideOne guideItem in mainEnviromentModel.cSGuideData.CSGuideOnes)
            {
				if (guideItem.eventType == guideEventType)
                {
                    return !guideItem.isFinished;
                }
            }
        }
        return false;
    }

    void SetNotNeedGuide(GuideEventType guideEventType)
    {
        List<stCSGuideOne> result = mainEnviromentModel.cSGuideData.CSGuideOnes;
        for (int i = 0; i < result.Count; i++)
        {
            if(result[i].eventType == guideEventType)
            {
                result[i].isFinished = true;
            }
        }
        SendGuideFinished(guideEventType);
    }

    /// <summary>
    /// Each call creates a new prefab instance and adds it to the scene. TableGuideView destroys it
    /// one second after the tip time. Moving it to the first sibling and then to the anchor's world
    /// position places it under its later siblings, at the step's anchor.
    /// </summary>
    void ShowTips(TableGuideView.stShowGuide data)
    {
        GameObject go = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.TableGuiderName, PrefabName.TableGuiderPath, ResourceType.Dynamic, true);
        LoadResourcePrefabHelper.Instance()._AddToScene(go, ResourceType.Dynamic, null);
        TableGuideView guide = go.GetComponent<TableGuideView>();
        guide.ShowGuideText(data);
        Transform parent = m_view.GetRoot(data.guideEventType);
        go.transform.SetAsFirstSibling();
        go.transform.position = parent.position;
    }

    /// <summary>
    /// Windows can overlap: with events at 0 s and 3 s, the first coroutine clears the flag at 5 s,
    /// two seconds before the second window ends.
    /// </summary>
    IEnumerator WaitForGuideEnd(float delay)
    {
        m_IsInGuide = true;
        yield return Yielders.GetWaitForSeconds(delay);
        m_IsInGuide = false;
    }

    void SendGuideFinished(GuideEventType guideEventType)
    {
        JsonData packet = new JsonData();
        // The step is sent as the enum's integer value.
        packet["step"] = (int)guideEventType;
        HttpClientHelper.Request("SendGuideFinish", "Userinfo", "noviceGuide", null, packet.ToJson());
    }
}
