/*
 * Shows the reward-success popup for an exchange. It loads the prefab, registers its
 * RewardSuccessView with the context, and then passes in the reward data dispatched by
 * DiamondWinnerNetMsgProxy.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.DiamondWinner;
using UnityEngine;

public class Reward_Success_Command : EventCommand
{
    public Reward_Success_Command()
    {
    }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context
    {
        get;
        set;
    }

    public override void Execute()
    {
        // Any payload that is not a DianmondWinnerRewardData arrives in Refresh as null.
        DianmondWinnerRewardData data = evt.data as DianmondWinnerRewardData;

        GameObject rewardSuccessView = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Reward_NormalSuccess_Name,
                                                                                        PrefabName.Diamond_Winner_Path,
                                                                                        ResourceType.Dynamic,
                                                                                        true);

        // The view is registered with the context before Refresh, so its injection and mediation
        // are set up by the time it draws the data.
        m_context.AddView(rewardSuccessView.GetComponent<RewardSuccessView>());
        rewardSuccessView.GetComponent<RewardSuccessView>().Refresh(data);
    }

   
}
