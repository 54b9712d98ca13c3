/*
 * Connects UserInfoView to events: registering subscribes handlers for user-info, coin-record and
 * worn-gift events on the local dispatcher and for the chips-change command on the cross-context
 * dispatcher, and removal unsubscribes the same set. Each handler pulls data from its event,
 * CoinsRecords or the gift model and hands it to the view.
 */
using GG_HallCmd;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System;
using ObdaVel.Main;
using UnityEngine;

/// <summary>
/// 玩家中心面板，层叠界面，不需要主动打开或消除，只需要通过点击按钮开启对应ID的层叠界面即可，层叠界面生成的时候需要向UserInfoView获取当前用户数据
/// </summary>
public class UserInfoMediator : EventMediator
{
    [Inject]
    public UserInfoView m_view { get; set; }

    [Inject]
    public IUserGiftsModel m_gift_model { get; set; }

    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossDispatcher { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        updateListener(true);
    }

    public override void OnRemove()
    {
        base.OnRemove();
        updateListener(false);
    }

    /// <summary>
    /// One method serves both directions, so adding and removing cover the same listeners.
    /// </summary>
    private void updateListener(bool toAdd)
    {
        dispatcher.UpdateListener(toAdd, PersonalCenterEvent.EVENT_USER_INFO_UPDATED, updateUserInfo);
        dispatcher.UpdateListener(toAdd, PersonalCenterEvent.EVENT_USER_USER_COIN_UPDATED, updateCoinsRecord);
        dispatcher.UpdateListener(toAdd, GiftStoreEvent.Event_Refresh_My_Gift_View, updateShowUserGift);

        //刷新自己当前游戏币
        m_crossDispatcher.UpdateListener(toAdd, GG_HallCmd.GG_EnumHallCmd.GG_CMD_PLAYER_CHIPS_CHANGE, _OnPlayerChipsChanged);
    }

    private void updateUserInfo(IEvent evt)
    {
        ObdaVel.Personal.UserBaseInfo userInfo = evt.data as ObdaVel.Personal.UserBaseInfo;
        // Payloads that are not UserBaseInfo are ignored.
        if (userInfo == null) return;
        // The data is copied into the view before it redraws.
        m_view.UpdateBaseDate(userInfo);
        m_view.ShowTheDate();
    }

    private void updateCoinsRecord()
    {
        // Nothing is rebuilt unless CoinsRecords.isUpdate is set.
        if (CoinsRecords.isUpdate)
        {
            Transform recordParent = m_view.CoinRecordTemplate.transform.parent;
            // Starting at 1 keeps child 0 and removes earlier record copies; Destroy waits until
            // the frame ends, so childCount stays steady during the loop.
            for (int i = 1; i < recordParent.childCount; i++)
            {
                UnityEngine.Object.Destroy(recordParent.GetChild(i).gameObject);
            }
            m_view.ShowCoinsRecords();
        }
    }

    private void updateShowUserGift()
    {
        ObdaVel.BagSystem.GiftBaseInfo data = m_gift_model.GetUsingGiftData();
        m_view.SetGiftImg(data);
    }

    private void _OnPlayerChipsChanged()
    {
        m_view.UpdateMyselfChips();
    }
}
