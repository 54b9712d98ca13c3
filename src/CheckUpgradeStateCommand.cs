/*
 * When the stored upgrade state is set, this shows the level-up popup for the current user after a
 * one-second DOTween delay. The delayed callback first checks that the pending upgrade belongs to
 * the logged-in user. It then hides any CommonReward panel under the scene's dynamic root and
 * loads the upgrade prefab, registering its view with the context. Next it dispatches the upgrade
 * event with the data and the level-update event with the new level. Finally it copies the new
 * level and experience into the stored user info.
 */
using GG_GameMsg;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;
using ObdaVel.Main;
using ObdaVel.Personal;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Public;
using ObdaVel.social;
using UnityEngine;
using DG.Tweening;
public class CheckUpgradeStateCommand : EventCommand
{
    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }
    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossDispatcher { get; set; }
    public override void Execute()
    {
        bool GetUpgradeState = GlobalUserBaseInfo.GetInstance().GetUpgradeState();
        if (GetUpgradeState)
        {
            Sequence sequence = DOTween.Sequence();//动画入列 
            // The sequence is kept only in a local, so this command holds no handle to stop it
            // once queued.
            sequence.AppendInterval(1f).AppendCallback(_appearUpgradePop);
        }
    }
    private void _appearUpgradePop()
    {
        UpgradeData upgradeData = GlobalUserBaseInfo.GetInstance().GetUpgradeData();
        UserBaseInfo userInfo = GlobalUserBaseInfo.GetInstance().GetUserInfo();
        // Upgrade data left for a different user is ignored, so no popup appears and no user info
        // changes.
        if (upgradeData.userId != userInfo.userID)
        {
            return;
        }
        Transform moduleRoot = LoadResourcePrefabHelper.Instance().GetCurScenceDynamicObj();
        //关闭自动打开签到面板
        if (null != moduleRoot)
        {
            CommonReward commonReward = moduleRoot.GetComponentInChildren<CommonReward>();
            if (null != commonReward)
            {
                commonReward.gameObject.SetActive(false);
            }
        }
        GameObject upgradeObj = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.UpgradePop_Up_Name, PrefabName.UpgradePop_Up_Path, ResourceType.Dynamic);
        if (upgradeObj == null)
        {
            TFDebugLog.Error("LoadPrefab FeedbackCenter fail");
        }
        else
        {
            // The view is registered before the dispatch below, which UpgradeMediator handles by
            // calling PopUp on its view.
            m_context.AddView(upgradeObj.GetComponent<UpgradeView>());
        }
        // If the prefab failed to load, these events are still dispatched and the user info is
        // still updated.
        dispatcher.Dispatch(MainEvent.CMD_USER_LVL_UPGRADE, upgradeData);
        dispatcher.Dispatch(MainEvent.EVENT_UPDATE_UPGRADE_INFO, upgradeData.newLevel);
        userInfo.userLevel = upgradeData.newLevel;
        userInfo.userExp = upgradeData.currentExp;
        userInfo.userExpUpgrade = upgradeData.upgradeExp;
        // Level, experience and next-level experience are written back through SetUserInfo after
        // both events have gone out.
        GlobalUserBaseInfo.GetInstance().SetUserInfo(userInfo);
    }
}
